// Stand-in for the Unity runtime services the game calls: Resources (text assets read from the
// shipped Resources folder; other assets are missing art unless the host registers them),
// PlayerPrefs (a file under persistentDataPath), Application, Screen and Debug (the console).
// UnityEngine.Serialization and UnityEngine.Assertions are only imported by the game: each holds
// one internal type, as a namespace reaches another assembly only through a type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] Types;

        public RequireComponent(Type type) => Types = new[] { type };
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute() { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;
        public string text { get; }
    }

    public static class Resources
    {
        /// <summary>The shipped Resources folder, beside the built assembly unless the host points elsewhere.</summary>
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        private static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

        /// <summary>
        /// Host side: an engine asset (a prefab or sprite the host built) that Load returns for the
        /// path, or the component of the asked type on it; it is gone once the object is destroyed.
        /// </summary>
        public static void Register(string path, Object asset) => Assets[path] = asset;

        public static Object Load(string path, Type type)
        {
            if (Assets.TryGetValue(path, out var asset) && asset != null)
                return type.IsInstanceOfType(asset) ? asset : (asset as GameObject)?.GetComponent(type);
            if (!typeof(TextAsset).IsAssignableFrom(type) && type != typeof(Object))
                return null; // sprites, prefabs, clips: engine assets, missing here
            foreach (var ext in new[] { ".json", ".txt", ".bytes", ".csv" })
            {
                var file = Path.Combine(Root, path + ext);
                if (File.Exists(file))
                    return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        /// <summary>The host's assets in the folder at path (and below it) that are, or carry, a T.</summary>
        public static T[] LoadAll<T>(string path) where T : Object =>
            Assets.Where(a => a.Key.StartsWith(path.TrimEnd('/') + "/") && a.Value != null)
                .Select(a => (T)Load(a.Key, typeof(T))).Where(a => a != null).ToArray();
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;
        private static string _loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null || _loadedFrom != FilePath)
                {
                    _loadedFrom = FilePath;
                    _values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, object>();
                }
                return _values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? Convert.ToInt32(v) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? Convert.ToString(v) : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        private static string _persistentDataPath;

        /// <summary>From the setting PERSISTENT_DATA_PATH, else a folder beside the built assembly; a host may set it.</summary>
        public static string persistentDataPath
        {
            get => _persistentDataPath ?? Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
                ?? Path.Combine(AppContext.BaseDirectory, "PersistentData");
            set => _persistentDataPath = value;
        }

        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.example.boutique";
        public static bool isEditor => false;
        public static bool runInBackground { get; set; }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);
    }
}

namespace UnityEngine.Serialization { internal static class Imported { } }
namespace UnityEngine.Assertions { internal static class Imported { } }
