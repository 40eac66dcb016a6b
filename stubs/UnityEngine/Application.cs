// Stand-in for Unity's platform classes (the engine does not run here): Application (an Android
// device whose persistentDataPath is Engine.DataFolder; OpenURL is recorded, Quit sets
// Engine.QuitRequested), Screen, SystemInfo, QualitySettings, Handheld, Debug (to the console's
// error stream) and LayerMask.
using System;
using System.Collections.Generic;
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
        Spanish = 34
    }

    public static class Application
    {
        // The URLs OpenURL was given, in order.
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>
        /// Always Android here, unlike Unity, which reports the platform the player actually runs
        /// on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>
        /// Always English here, whereas Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;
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
            // This only sets a flag for the host to read; Unity's Quit closes the running player.
            Engine.QuitRequested = true;
        }

        internal static void Clear()
        {
            OpenedUrls.Clear();
            targetFrameRate = -1;
            Screen.SetResolution(1920, 1080, true);
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            QualitySettings.antiAliasing = 0;
            QualitySettings.SetQualityLevel(3);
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
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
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

        /// <summary>
        /// Every format counts as supported here, whereas Unity answers for the device's graphics
        /// hardware.
        /// </summary>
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
        public static void StartActivityIndicator()
        {
        }

        public static void StopActivityIndicator()
        {
        }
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
                // Unity returns -1 for any name not defined among the project's layers; this stub
                // returns -1 only once 32 layers are taken.
                if (layers.Count >= 32)
                    return -1;
                layers.Add(layerName);
                return layers.Count - 1;
            }
        }
    }
}
