// Stand-in for the Unity engine (UnityEngine): Time, Screen, Input, Debug, PlayerPrefs, Application, Handheld,
// Resources, TextAsset, the inspector and start-up attributes, and small enums.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public sealed class Time
    {
        public static float deltaTime => Engine.deltaTime;
        public static float time => (float)Engine.time;
        public static float realtimeSinceStartup => (float)Engine.unscaledTime;
        public static int frameCount => Engine.frameCount;

        public static float timeScale
        {
            get => Engine.timeScale;
            set => Engine.timeScale = Math.Max(0f, value);
        }
    }

    public sealed class Screen
    {
        /// <summary>
        /// These are a fixed portrait size and density in this stub, whatever the host's display
        /// is. Unity reports the real screen.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static float dpi => 480f;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public sealed class Input
    {
        private static Touch[] current = new Touch[0];

        public static Touch[] touches
        {
            get => (Touch[])current.Clone();
            internal set => current = value;
        }

    }

    public sealed class Debug
    {
        public static void Log(object message) => Write(message);
        /// <summary>
        /// In this stub this goes to standard output just like Log, with no error level or stack
        /// trace. Unity records it as an error in its console.
        /// </summary>
        public static void LogError(object message) => Write(message);

        private static void Write(object message)
        {
            string text = message == null ? "Null" : message.ToString();
            // Line breaks are escaped so that each message stays on one output line. Unity's
            // console keeps them as line breaks.
            Console.WriteLine(text.Replace("\r\n", "\\n").Replace("\n", "\\n"));
        }
    }

    // Kept in memory for the run.
    public class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        French = 14,
        German = 15,
        Japanese = 22,
        Korean = 23,
        Unknown = 42
    }

    public class Application
    {
        private static string m_PersistentDataPath;

        /// <summary>
        /// This stub only logs the address. Unity hands it to the operating system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "ja": return SystemLanguage.Japanese;
                    case "en": return SystemLanguage.English;
                    case "zh": return SystemLanguage.Chinese;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "ko": return SystemLanguage.Korean;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        public static string persistentDataPath
        {
            get
            {
                if (m_PersistentDataPath == null)
                {
                    // This is a folder under the system temp path, created on first read. Unity
                    // gives a per-application folder chosen by the platform.
                    m_PersistentDataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn", "persistentDataPath");
                    Directory.CreateDirectory(m_PersistentDataPath);
                }
                return m_PersistentDataPath;
            }
        }
    }

    public class Handheld
    {
        /// <summary>
        /// Both only log in this stub. On a handheld device Unity shows or hides the system's
        /// activity indicator.
        /// </summary>
        public static void StartActivityIndicator() => Debug.Log("Handheld.StartActivityIndicator");
        public static void StopActivityIndicator() => Debug.Log("Handheld.StopActivityIndicator");
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;

        internal TextAsset(byte[] data) { this.data = data; }

        public byte[] bytes => (byte[])data.Clone();

        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(data);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
    }

    // Files under <output>/Resources load as TextAssets; other objects are those the scene start registered.
    public static class Resources
    {
        private static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        private static readonly Dictionary<string, TextAsset> files = new Dictionary<string, TextAsset>();

        // Stand-in only: makes obj loadable at path, as if it were an asset under a Resources folder.
        public static void Register(string path, Object obj) => registered[path] = obj;

        public static Object Load(string path) => Load<Object>(path);

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)))
            {
                TextAsset asset = LoadFile(path);
                if (asset != null)
                {
                    return (T)(Object)asset;
                }
            }
            return registered.TryGetValue(path, out Object obj) && obj is T found && found != null ? found : null;
        }

        private static TextAsset LoadFile(string path)
        {
            if (!files.TryGetValue(path, out TextAsset asset))
            {
                string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
                string match = Directory.Exists(dir)
                    ? Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                        .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == file && Path.GetExtension(f) != ".meta")
                    : null;
                if (match == null)
                {
                    return null;
                }
                asset = new TextAsset(File.ReadAllBytes(match)) { name = file };
                files[path] = asset;
            }
            return asset;
        }
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute
    {
        public readonly float height;

        public SpaceAttribute() : this(8f) { }
        public SpaceAttribute(float height) { this.height = height; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
    }
}
