// Stands in for the Unity engine's UI, images, animation, audio and particles: a plain stand-in, not the engine.
namespace UnityEngine
{
    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public int width { get; }
        public int height { get; }
    }

    /// <summary>
    /// A blank sprite.
    /// </summary>
    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    public class MeshRenderer : Component
    {
    }

    /// <summary>
    /// There is no animation here.
    /// </summary>
    public class Animator : Component
    {
        public void SetBool(string name, bool value) { }
        public void SetTrigger(string name) { }
    }

    /// <summary>
    /// There are no audio files here, so a clip has no length.
    /// </summary>
    public class AudioClip : Object
    {
    }

    /// <summary>
    /// A looping source plays its clip until stopped; any other ends at once, its clip having no length.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        bool m_playing, m_paused;

        public bool isPlaying => m_playing && !m_paused && loop;

        public void Play()
        {
            m_playing = clip is not null;
            m_paused = false;
        }

        public void Stop() { m_playing = false; }
        public void Pause() { m_paused = true; }
        public void UnPause() { m_paused = false; }
    }

    /// <summary>
    /// There are no particles here.
    /// </summary>
    public class ParticleSystem : Component
    {
        public MainModule main => new MainModule();

        public struct MainModule
        {
            public MinMaxGradient startColor { set { } }
        }

        public struct MinMaxGradient
        {
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient();
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }
}
