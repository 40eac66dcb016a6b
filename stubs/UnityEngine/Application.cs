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
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian,
        Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
        SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
        ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        // The URLs OpenURL was given, in order.
        public static readonly List<string> OpenedUrls = new List<string>();

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool runInBackground { get; set; }
        public static string version => "1.0";
        public static string identifier => "com.example.game";
        public static string productName => "Game";
        public static string unityVersion => "2018.4.0f1";
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string temporaryCachePath => Path.GetTempPath();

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

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public static class Screen
    {
        // A landscape full-HD phone.
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static float dpi => 400;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        public static Resolution[] resolutions => new[] { currentResolution };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) => SetResolution(width, height, fullscreen);
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        Shadowmap = 3,
        RGB565 = 4,
        ARGB4444 = 5,
        ARGB1555 = 6,
        Default = 7,
        DefaultHDR = 9
    }

    public static class SystemInfo
    {
        public static int systemMemorySize => 4096;
        public static int graphicsMemorySize => 1024;
        public static int graphicsShaderLevel => 50;
        public static int processorCount => Environment.ProcessorCount;
        public static string deviceModel => "Generic Android device";
        public static string deviceName => "Android";
        public static string deviceUniqueIdentifier => "0000000000000000";
        public static string operatingSystem => "Android OS 9";
        public static string graphicsDeviceName => "Generic GPU";
        public static bool supportsShadows => true;

        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static int level = 3;

        public static int GetQualityLevel() => level;

        public static void SetQualityLevel(int index) => level = index;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
    }

    public static class Handheld
    {
        public static bool activityIndicatorShown { get; private set; }

        public static void StartActivityIndicator() => activityIndicatorShown = true;

        public static void StopActivityIndicator() => activityIndicatorShown = false;

        public static void Vibrate()
        {
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;

        static void Write(string level, object message)
        {
            Console.Error.WriteLine(level + (message == null ? "Null" : message.ToString()));
        }

        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
        public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));
        public static void LogException(Exception exception) => Write("Exception: ", exception);
        public static void LogException(Exception exception, Object context) => Write("Exception: ", exception);

        public static void Assert(bool condition)
        {
            if (!condition)
                Write("Assertion failed", "");
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
                Write("Assertion failed: ", message);
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void Break()
        {
        }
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

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0);
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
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

    public struct LayerMask
    {
        static readonly List<string> layers = new List<string>
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", ""
        };

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };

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

        public static string LayerToName(int layer) => layer >= 0 && layer < layers.Count ? layers[layer] : "";

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0)
                    mask |= 1 << l;
            }
            return mask;
        }
    }
}
