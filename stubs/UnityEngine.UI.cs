// Stands in for the Unity engine's UI, images, animation, audio and particles: a plain stand-in, not the engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public int width { get; }
        public int height { get; }
    }

    /// <summary>
    /// A blank sprite: it only knows its texture.
    /// </summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public class MeshRenderer : Component
    {
    }

    /// <summary>
    /// Keeps the parameters it is given; there is no animation here.
    /// </summary>
    public class Animator : Component
    {
        readonly Dictionary<string, object> m_parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) { m_parameters[name] = value; }
        public void SetTrigger(string name) { m_parameters[name] = true; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, float seconds) => new AudioClip { name = name, length = seconds };
    }

    /// <summary>
    /// A source plays its clip for the clip's length in game time; a looping one plays until stopped.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        bool m_playing, m_paused;
        float m_end, m_left;

        public bool isPlaying => m_playing && !m_paused && (loop || Time.time < m_end);

        public void Play()
        {
            m_playing = clip is not null;
            m_paused = false;
            m_end = Time.time + (clip is null ? 0 : clip.length);
        }

        public void Stop() { m_playing = false; }

        public void Pause()
        {
            m_paused = true;
            m_left = m_end - Time.time;
        }

        public void UnPause()
        {
            if (m_paused)
            {
                m_end = Time.time + m_left;
            }
            m_paused = false;
        }
    }

    public class ParticleSystem : Component
    {
        MinMaxGradient m_startColor;

        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem m_system;

            internal MainModule(ParticleSystem system) { m_system = system; }

            public MinMaxGradient startColor { get => m_system.m_startColor; set => m_system.m_startColor = value; }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient { color = color };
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
