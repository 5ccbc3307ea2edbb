// Stand-in for Unity's engine: Debug, Input, Application, SystemInfo, Resources, TextAsset and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);

        private static void Write(string prefix, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            EngineHost.LogWriter.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0:0.00}] {1}{2}", Time.time, prefix, text));
        }
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        A = 97,
        J = 106,
        K = 107,
        W = 119,
        RightShift = 303,
        LeftShift = 304,
        LeftControl = 306,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_pressed = new HashSet<KeyCode>(); // held for one frame only
        private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        private static readonly bool[] s_mouseHeld = new bool[3];
        private static readonly bool[] s_mouseDown = new bool[3];
        private static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKey(KeyCode key) => s_held.Contains(key) || s_pressed.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);
        public static bool GetKeyDown(string name) => GetKeyDown(KeyFromName(name));
        public static bool GetMouseButton(int button) => s_mouseHeld[button];
        public static bool GetMouseButtonDown(int button) => s_mouseDown[button];

        /// <summary>
        /// An axis never set through SetAxis reads as 0 here, whereas Unity throws
        /// ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float v;
            return s_axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        // Unity's key names: "a".."z", "0".."9", "space", "left shift", ...
        private static KeyCode KeyFromName(string name)
        {
            string n = name.ToLowerInvariant();
            if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z')
            {
                return KeyCode.A + (n[0] - 'a');
            }
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9')
            {
                return KeyCode.Alpha0 + (n[0] - '0');
            }
            // Only single letters, digits and these names are mapped. Unity also accepts other key
            // names such as "tab" or "up", which throw ArgumentException here.
            switch (n)
            {
                case "space": return KeyCode.Space;
                case "return": return KeyCode.Return;
                case "escape": return KeyCode.Escape;
                case "left shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
                case "left ctrl": return KeyCode.LeftControl;
                case "mouse 0": return KeyCode.Mouse0;
                case "mouse 1": return KeyCode.Mouse1;
                case "mouse 2": return KeyCode.Mouse2;
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        // ---- Host side ----

        // Holds or releases a key; a newly held key is also "down" for the next frame.
        public static void SetKey(KeyCode key, bool held)
        {
            if (held && s_held.Add(key))
            {
                s_down.Add(key);
            }
            else if (!held)
            {
                s_held.Remove(key);
            }
        }

        // Down for the next frame and held during it.
        public static void PressKey(KeyCode key)
        {
            s_pressed.Add(key);
            s_down.Add(key);
        }

        public static void SetMouseButton(int button, bool held)
        {
            if (held && !s_mouseHeld[button])
            {
                s_mouseDown[button] = true;
            }
            s_mouseHeld[button] = held;
        }

        public static void SetAxis(string axisName, float value) => s_axes[axisName] = value;

        internal static void EndFrame()
        {
            s_down.Clear();
            s_pressed.Clear();
            Array.Clear(s_mouseDown, 0, s_mouseDown.Length);
        }

        internal static void Clear()
        {
            EndFrame();
            s_held.Clear();
            Array.Clear(s_mouseHeld, 0, s_mouseHeld.Length);
            s_axes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public enum RuntimePlatform
    {
        WindowsEditor = 7,
        Android = 11
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        ChineseSimplified = 40,
        ChineseTraditional = 41
    }

    public static class Application
    {
        private static string s_persistentDataPath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "vrgame");

        /// <summary>
        /// Gives the program's base directory. Unity gives the project's Assets folder in the
        /// editor, or the player's data folder.
        /// </summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        /// <summary>
        /// Settable here, unlike Unity's read-only property. The default path ignores company and
        /// product names.
        /// </summary>
        public static string persistentDataPath { get => s_persistentDataPath; set => s_persistentDataPath = value; }

        /// <summary>
        /// Always Android here, whatever the host. Unity reports the platform the program is
        /// actually running on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;

        // From LANG: "zh..." gives ChineseSimplified, anything else English.
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                return lang.StartsWith("zh", StringComparison.Ordinal) ? SystemLanguage.ChineseSimplified : SystemLanguage.English;
            }
        }

        /// <summary>
        /// A fixed value here. Unity returns the application's own bundle identifier.
        /// </summary>
        public static string identifier => "com.example.vrgame";

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Always true here, even where Unity would report false in edit mode.
        /// </summary>
        public static bool isPlaying => true;
        public static void Quit() => EngineHost.QuitRequested = true;
    }

    public static class SystemInfo
    {
        // Stable on one machine: SHA1 of /etc/machine-id (or the machine name).
        public static string deviceUniqueIdentifier
        {
            get
            {
                string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(seed));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    public class TextAsset : Object
    {
        private readonly string m_text;

        internal TextAsset(string name, string text)
        {
            this.name = name;
            m_text = text;
            m_isAsset = true;
        }

        public string text => m_text;
    }

    public static class Resources
    {
        // A TextAsset from <dataPath>/Resources/<path>.txt, else the prefab registered under path.
        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                // Only .txt files are found. Unity's Resources also loads text assets with other
                // extensions such as .json, .bytes or .xml.
                string file = Path.Combine(Application.dataPath, "Resources", path + ".txt");
                if (File.Exists(file))
                {
                    return new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllText(file));
                }
            }
            if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
            {
                return EngineHost.FindPrefab(path);
            }
            return null;
        }

        /// <summary>
        /// Unloads nothing and is finished at once. Unity's unload runs asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { m_done = true };
    }

    // Kept in <persistentDataPath>/PlayerPrefs.json, written on every change.
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_values;
        private static string s_loadedFrom;
        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null || s_loadedFrom != Application.persistentDataPath)
                {
                    s_loadedFrom = Application.persistentDataPath;
                    s_values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return s_values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key) => GetString(key, "");

        private static string GetString(string key, string defaultValue)
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        /// <summary>
        /// Private here, while Unity's PlayerPrefs.Save is public. Only string values are
        /// supported, with no GetInt or GetFloat.
        /// </summary>
        private static void Save()
        {
            Dictionary<string, string> values = Values;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
    }
}
