// Stands in for the Unity engine's objects, life cycle, frames, scenes and input: a plain stand-in, not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SocialPlatforms.GameCenter;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// As in the engine, a destroyed object equals null.
        /// </summary>
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Dead(a) && Dead(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        static bool Dead(Object o) => o is null || o.m_destroyed;
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj)
        {
            if (obj is not null)
            {
                Engine.s_destroy.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).m_keep = true;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => Engine.Clone(original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Engine.Clone(original, parent, true, position, rotation);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true, m_keep, m_prefab;

        public GameObject(string name)
        {
            this.name = name;
            m_components.Add(new Transform { m_gameObject = this });
            Engine.s_objects.Add(this);
        }

        public Transform transform => (Transform)m_components[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => m_activeSelf && !m_prefab && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        internal bool InPrefab => m_prefab || transform.parent is not null && transform.parent.gameObject.InPrefab;

        public void SetActive(bool value)
        {
            // Unlike the engine, no OnEnable or OnDisable is sent when the object turns on or off.
            // Only the first activation has an effect here, through Awake.
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (!was)
            {
                Engine.Awaken(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            T component = Activator.CreateInstance<T>();
            component.m_gameObject = this;
            m_components.Add(component);
            Engine.Awaken(this);
            return component;
        }

        public T GetComponent<T>() => m_components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;
        public override string name { get => m_gameObject.name; set => m_gameObject.name = value; }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
    }

    /// <summary>
    /// Local position and rotation compose through the parents; there is no scale.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get => m_parent; set => SetParent(value); }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 pos = position;
            Quaternion rot = rotation;
            m_parent?.m_children.Remove(this);
            m_parent = parent;
            parent?.m_children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            if (!was)
            {
                Engine.Awaken(gameObject);
            }
        }

        public Vector3 position
        {
            get => m_parent is null ? localPosition : m_parent.position + m_parent.rotation * localPosition;
            set => localPosition = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position);
        }

        public Quaternion rotation
        {
            get => m_parent is null ? localRotation : m_parent.rotation * localRotation;
            set => localRotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();
    }

    public class MonoBehaviour : Component
    {
        internal bool m_awoken, m_started;

        /// <summary>
        /// Runs the routine at once up to its first yield; the frames resume it.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { m_owner = this, m_routine = routine };
            Engine.Run(c);
            if (!c.m_done)
            {
                Engine.s_routines.Add(c);
            }
            return c;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal object m_wait;
        internal int m_frame;
        internal bool m_done;
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> m_predicate;

        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Input
    {
        internal static bool s_tapped;

        /// <summary>
        /// Only a tap made with Engine.Tap counts, and only for button 0 and the one frame that
        /// reads it. Touches never occur, where the engine reports real ones.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && s_tapped;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
    }

    public struct Touch
    {
        public TouchPhase phase;
        public int fingerId;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    /// <summary>
    /// The host's side of the engine: scenes and prefabs built in code, frames, taps.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Object> s_destroy = new List<Object>();
        internal static readonly List<Coroutine> s_routines = new List<Coroutine>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> s_prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        static bool s_tap;
        static int s_building;
        internal static string s_load;

        public static string PlayerPrefsPath = "player.prefs.json";
        public static string RemoteSettingsPath = "remote-settings.json";

        /// <summary>
        /// Every live object outside the prefabs.
        /// </summary>
        public static List<GameObject> Objects => s_objects.Where(g => !g.InPrefab).ToList();

        public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }
        public static void RegisterPrefab(string path, Func<GameObject> build) { s_prefabBuilders[path] = build; }
        public static void Tap() { s_tap = true; }

        public static void Frame(float dt)
        {
            // The scaled step has no cap here, unlike the engine, which limits deltaTime to its
            // maximum step.
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            // Here this is the sum of the dt values passed to Frame, not the wall clock the engine
            // reads.
            Time.realtimeSinceStartup += dt;
            Time.frameCount++;
            Input.s_tapped = s_tap;
            s_tap = false;

            Physics.Step(Time.deltaTime);
            List<MonoBehaviour> behaviours = Active<MonoBehaviour>();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.m_started && Live(b)))
            {
                b.m_started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b.m_started && Live(b)))
            {
                // Only Start and Update are sent here. FixedUpdate and LateUpdate, which the
                // engine also calls each frame, never run.
                Call(b, "Update");
            }
            Resume(false);
            Resume(true);

            while (s_destroy.Count > 0)
            {
                Object o = s_destroy[0];
                s_destroy.RemoveAt(0);
                Kill(o);
            }
            if (s_load != null)
            {
                string scene = s_load;
                s_load = null;
                Load(scene);
            }
            Input.s_tapped = false;
        }

        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                Kill(go);
            }
            s_scenes.Clear();
            s_prefabBuilders.Clear();
            s_prefabs.Clear();
            s_routines.Clear();
            s_destroy.Clear();
            s_load = null;
            s_tap = Input.s_tapped = false;
            Time.deltaTime = Time.time = Time.realtimeSinceStartup = Time.frameCount = 0;
            Time.timeScale = 1;
            PlayerPrefs.s_prefs = null;
            RemoteSettings.Reset();
            Social.Active = new GameCenterPlatform();
            Debug.unityLogger.filterLogType = LogType.Log;
        }

        internal static List<T> Active<T>() => s_objects.Where(g => g.activeInHierarchy).SelectMany(g => g.m_components.OfType<T>()).ToList();

        static bool Live(MonoBehaviour b) => !b.m_destroyed && b.gameObject.activeInHierarchy;

        /// <summary>
        /// Sends a message to a script: an exception is logged and the frame goes on, as in the engine.
        /// </summary>
        internal static void Call(MonoBehaviour b, string name, params object[] args)
        {
            if (!s_methods.TryGetValue((b.GetType(), name), out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
                }
                s_methods[(b.GetType(), name)] = m;
            }
            try
            {
                // A Start declared to return IEnumerator is only called here, so its body never
                // runs. The engine runs it as a coroutine.
                m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Awake for every script below the object that is active and not yet awake; held back while a
        /// builder runs, so a scene's fields are set first, as when the engine loads a scene.
        /// </summary>
        internal static void Awaken(GameObject go)
        {
            if (s_building > 0 || !go.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour b in go.m_components.OfType<MonoBehaviour>().ToArray())
            {
                if (!b.m_awoken && go.activeInHierarchy)
                {
                    b.m_awoken = true;
                    Call(b, "Awake");
                }
            }
            foreach (Transform child in go.transform)
            {
                Awaken(child.gameObject);
            }
        }

        /// <summary>
        /// After the updates: routines that wait for a later frame or a condition; then, at the frame's
        /// end, those that wait for the end of the frame.
        /// </summary>
        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in s_routines.ToArray())
            {
                if (!Live(c.m_owner))
                {
                    c.m_done = true;
                }
                else if (c.m_wait is WaitForEndOfFrame == endOfFrame && (c.m_wait is WaitUntil w ? w.m_predicate() : endOfFrame || c.m_frame < Time.frameCount))
                {
                    // A yielded Coroutine or nested IEnumerator only waits for the next frame
                    // here. The engine waits until that routine has finished. Yielded objects
                    // other than WaitUntil and WaitForEndOfFrame are treated the same way.
                    Run(c);
                }
            }
            s_routines.RemoveAll(c => c.m_done);
        }

        internal static void Run(Coroutine c)
        {
            try
            {
                if (c.m_routine.MoveNext())
                {
                    c.m_wait = c.m_routine.Current;
                    c.m_frame = Time.frameCount;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            c.m_done = true;
        }

        static void Kill(Object o)
        {
            if (o.m_destroyed)
            {
                return;
            }
            o.m_destroyed = true;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform)
                {
                    Kill(child.gameObject);
                }
                go.transform.parent?.m_children.Remove(go.transform);
                s_objects.Remove(go);
                go.m_components.ForEach(c => c.m_destroyed = true);
            }
            else
            {
                ((Component)o).gameObject.m_components.Remove((Component)o);
            }
        }

        static void Build(Action build)
        {
            s_building++;
            try
            {
                build();
            }
            finally
            {
                s_building--;
            }
        }

        static void Load(string scene)
        {
            if (!s_scenes.TryGetValue(scene, out Action build))
            {
                Debug.LogError("Scene '" + scene + "' couldn't be loaded: it is not registered.");
                return;
            }
            foreach (GameObject go in s_objects.Where(g => g.transform.parent is null && !g.m_keep && !g.m_prefab).ToArray())
            {
                Kill(go);
            }
            Build(build);
            foreach (GameObject go in s_objects.Where(g => g.transform.parent is null).ToArray())
            {
                Awaken(go);
            }
        }

        /// <summary>
        /// The prefab registered at the path, built once and kept out of the scene; null when none is.
        /// </summary>
        internal static GameObject Prefab(string path)
        {
            if (!s_prefabs.TryGetValue(path, out GameObject go) && s_prefabBuilders.TryGetValue(path, out Func<GameObject> build))
            {
                Build(() => go = build());
                go.m_prefab = true;
                s_prefabs[path] = go;
            }
            return go;
        }

        internal static T Clone<T>(T original, Transform parent, bool worldPositionStays, Vector3? position = null, Quaternion? rotation = null) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            Transform t = copy.transform;
            bool world = position.HasValue || worldPositionStays || parent is null;
            t.localPosition = position ?? (world ? source.transform.position : source.transform.localPosition);
            t.localRotation = rotation ?? (world ? source.transform.rotation : source.transform.localRotation);
            t.SetParent(parent, world);
            Awaken(copy);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name) { m_activeSelf = source.m_activeSelf };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            foreach (Component c in source.m_components.Skip(1))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.m_gameObject = go;
                go.m_components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform)
            {
                Copy(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        /// <summary>
        /// Copies what the engine serializes: a script's public fields, all of an engine part's state.
        /// References into the cloned hierarchy, also inside lists and arrays, point at the clone's parts.
        /// </summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A private script field marked SerializeField is not copied here, while a
                    // public one marked NonSerialized is. The engine does the reverse in both
                    // cases.
                    if ((engine || f.IsPublic) && !f.IsInitOnly)
                    {
                        f.SetValue(to, Remap(f.GetValue(from), map));
                    }
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object n) ? n : o;
            }
            if (value is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++)
                {
                    copy.SetValue(Remap(a.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Loads at the end of the current frame, or of the next one when no frame is running.
        /// </summary>
        public static void LoadScene(string sceneName) { Engine.s_load = sceneName; }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// There is no UI raycast here: a tap is never over the UI.
    /// </summary>
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;
    }
}
