// Stand-in for Unity's platform classes (the engine does not run here): Application (an Android
// device whose persistentDataPath is Engine.DataFolder; OpenURL is recorded, Quit sets
// Engine.QuitRequested), Screen, SystemInfo, QualitySettings, Handheld, Debug (to the console's
// error stream), PlayerPrefs (a file in the data folder) and LayerMask.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Portuguese = 28,
        Spanish = 34,
        Unknown = 42
    }

    public static class Application
    {
        // The URLs OpenURL was given, in order.
        public static readonly List<string> OpenedUrls = new List<string>();

        // Settable here so a test can stand for another device.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(Engine.DataFolder);
                return Engine.DataFolder;
            }
        }

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Debug.Log("OpenURL " + url);
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }

        internal static void Clear()
        {
            OpenedUrls.Clear();
            platform = RuntimePlatform.Android;
            systemLanguage = SystemLanguage.English;
            targetFrameRate = -1;
            Screen.SetResolution(1920, 1080, true);
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            QualitySettings.antiAliasing = 0;
            QualitySettings.SetQualityLevel(3);
            Handheld.StopActivityIndicator();
        }
    }

    public static class SleepTimeout
    {
        public const int SystemSetting = -2;
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        // A landscape full-HD phone.
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Default = 7
    }

    public static class SystemInfo
    {
        public static int systemMemorySize => 4096;
        public static int graphicsMemorySize => 1024;
        public static int graphicsShaderLevel => 50;

        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
        internal static int level = 3;

        public static void SetQualityLevel(int index) => level = index;
    }

    public static class Handheld
    {
        public static bool activityIndicatorShown { get; private set; }

        public static void StartActivityIndicator() => activityIndicatorShown = true;

        public static void StopActivityIndicator() => activityIndicatorShown = false;
    }

    public static class Debug
    {
        static void Write(string level, object message)
        {
            Console.Error.WriteLine(level + (message == null ? "Null" : message.ToString()));
        }

        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
    }

    // Stored as "key<TAB>type<TAB>value" lines in <DataFolder>/PlayerPrefs.txt.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(Engine.DataFolder, "PlayerPrefs.txt");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null && loadedFrom == FilePath)
                    return values;
                values = new Dictionary<string, object>();
                loadedFrom = FilePath;
                if (File.Exists(loadedFrom))
                    foreach (string line in File.ReadAllLines(loadedFrom))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length < 3)
                            continue;
                        string v = Uri.UnescapeDataString(p[2]);
                        values[Uri.UnescapeDataString(p[0])] = p[1] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                            : p[1] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                return values;
            }
        }

        internal static void Clear()
        {
            values = null;
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var kv in Values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + type + "\t" + Uri.EscapeDataString(v));
            }
            Directory.CreateDirectory(Engine.DataFolder);
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class LayerMask
    {
        static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };

        // Built-in layers keep Unity's numbers; other names get the next free user layer.
        public static int NameToLayer(string layerName)
        {
            lock (layers)
            {
                int i = layers.IndexOf(layerName);
                if (i >= 0)
                    return i;
                if (layers.Count >= 32)
                    return -1;
                layers.Add(layerName);
                return layers.Count - 1;
            }
        }
    }
}
