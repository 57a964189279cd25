// Stands in for the Unity engine's services (log, app and device info, PlayerPrefs, remote settings, Resources, Social): a plain stand-in, not the engine.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine
{
    public enum LogType { Error, Warning, Log, Exception }

    public class Logger
    {
        public LogType filterLogType = LogType.Log;

        /// <summary>
        /// The engine's rule: exceptions always print, other types up to the filter's severity.
        /// </summary>
        internal void Log(LogType type, object message)
        {
            if (type == LogType.Exception || filterLogType != LogType.Exception && type <= filterLogType)
            {
                Console.Error.WriteLine(type + ": " + message);
            }
        }
    }

    public static class Debug
    {
        public static Logger unityLogger { get; } = new Logger();

        public static void Log(object message) { unityLogger.Log(LogType.Log, message); }
        public static void LogWarning(object message) { unityLogger.Log(LogType.Warning, message); }
        public static void LogError(object message) { unityLogger.Log(LogType.Error, message); }
        public static void LogException(Exception exception) { unityLogger.Log(LogType.Exception, exception); }
    }

    public static class Application
    {
        /// <summary>
        /// These are fixed values here; Unity returns the version and bundle identifier set in the
        /// build's player settings.
        /// </summary>
        public static string version => "1.0";
        public static string identifier => "com.example.game";
    }

    public static class SystemInfo
    {
        public static string deviceModel => RuntimeInformation.OSDescription;
        public static string deviceName => Environment.MachineName;
        /// <summary>
        /// The id is derived from the machine name, so machines sharing a name share an id; Unity
        /// reads a device identifier from the platform.
        /// </summary>
        public static string deviceUniqueIdentifier => Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();

        /// <summary>The stand-ins' ids, tokens and codes: a short hex hash of the text.</summary>
        internal static string Hash(string text) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text)), 0, 12).ToLowerInvariant();
    }

    static class JsonFile
    {
        internal static JObject Read(string path) => File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
        internal static T Get<T>(JObject values, string key, T defaultValue) => values.TryGetValue(key, out JToken v) ? v.ToObject<T>() : defaultValue;
    }

    /// <summary>
    /// Kept in one JSON file (Engine.PlayerPrefsPath), read on first use and written on each change.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static JObject s_prefs;

        static JObject Prefs => s_prefs ??= JsonFile.Read(Engine.PlayerPrefsPath);

        static void Set(string key, JToken value)
        {
            Prefs[key] = value;
            // Every set rewrites the whole file at once; Unity keeps changes in memory and writes
            // them on Save or when the application quits.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) => JsonFile.Get(Prefs, key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0) => JsonFile.Get(Prefs, key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => JsonFile.Get(Prefs, key, defaultValue);
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static void DeleteAll()
        {
            s_prefs = new JObject();
            Save();
        }

        public static void Save() { File.WriteAllText(Engine.PlayerPrefsPath, Prefs.ToString()); }
    }

    /// <summary>
    /// Remote config from a local JSON file (Engine.RemoteSettingsPath): its value when it has the key,
    /// else the default the caller passes.
    /// </summary>
    public static class RemoteSettings
    {
        static JObject s_values;

        public static event Action Updated;

        static JObject Values => s_values ??= JsonFile.Read(Engine.RemoteSettingsPath);

        public static void ForceUpdate()
        {
            // Reads the local file synchronously and raises Updated inside this call; Unity
            // fetches from its server and raises Updated later.
            s_values = JsonFile.Read(Engine.RemoteSettingsPath);
            Updated?.Invoke();
        }

        public static int GetInt(string key, int defaultValue = 0) => JsonFile.Get(Values, key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => JsonFile.Get(Values, key, defaultValue);

        internal static void Reset()
        {
            s_values = null;
            Updated = null;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }

    /// <summary>
    /// Text files and images under Resources/ beside the build output; prefabs from Engine.RegisterPrefab.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (typeof(T) == typeof(TextAsset))
            {
                string found = Array.Find(new[] { file + ".json", file + ".txt" }, File.Exists);
                return found == null ? null : new TextAsset(File.ReadAllText(found)) { name = Path.GetFileName(path) } as T;
            }
            if (typeof(T) == typeof(Sprite))
            {
                // Only the PNG's existence is checked, and the sprite gets just a name; Unity
                // loads the imported sprite with its texture.
                return File.Exists(file + ".png") ? new Sprite { name = Path.GetFileName(path) } as T : null;
            }
            GameObject prefab = Engine.Prefab(path);
            return prefab is null ? null : prefab as T ?? prefab.GetComponent<T>();
        }
    }

    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new GameCenterPlatform();
        public static ILocalUser localUser => Active.localUser;

        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { Active.LoadUsers(userIDs, callback); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public enum UserState { Online, Offline }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
        UserState state { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class UserProfile : IUserProfile
    {
        public string userName { get; set; }
        public string id { get; set; }
        public bool isFriend { get; set; }
        public UserState state { get; set; } = UserState.Offline;
        public Texture2D image { get; set; }
    }

    public class LocalUser : UserProfile, ILocalUser
    {
        public bool authenticated { get; set; }

        public virtual void Authenticate(Action<bool> callback) { callback(authenticated); }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    /// <summary>
    /// The default platform: no game service here, so sign-in answers false and no profiles load.
    /// </summary>
    public class GameCenterPlatform : ISocialPlatform
    {
        public ILocalUser localUser { get; } = new LocalUser();

        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { callback(new IUserProfile[0]); }
    }
}
