// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.Application, Screen,
// SleepTimeout, SystemInfo and Caching. Host settings (plain static setters): Application.dataPath
// (default: the repository's Assets/ folder, found upward from the working directory),
// persistentDataPath (default: a folder under the system temp dir), platform (default Android),
// internetReachability, SystemInfo.deviceUniqueIdentifier, Screen.width/height (default 960x640).
// Application.quitRequested tells the host that Quit was called. RegisterLogCallback hands what Debug logs to
// one handler (the KGF debug overlay's stand-in registers one).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string s_DataPath;
        static string s_PersistentDataPath;

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool quitRequested { get; internal set; }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        public static bool isEditor
        {
            get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; }
        }

        public static string dataPath
        {
            get
            {
                if (s_DataPath == null)
                {
                    string dir = Directory.GetCurrentDirectory();
                    while (dir != null && !Directory.Exists(Path.Combine(dir, "Assets")))
                        dir = Path.GetDirectoryName(dir);
                    s_DataPath = Path.Combine(dir ?? Directory.GetCurrentDirectory(), "Assets");
                }
                return s_DataPath;
            }
            set { s_DataPath = value; }
        }

        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                    s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-persistent");
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
            set { s_PersistentDataPath = value; }
        }

        public static void LoadLevel(string name)
        {
            Engine.RequestLevel(name);
        }

        public static void LoadLevel(int index)
        {
            string[] names = Engine.LevelNames;
            Engine.RequestLevel(index >= 0 && index < names.Length ? names[index] : index.ToString(CultureInfo.InvariantCulture));
        }

        public static void OpenURL(string url)
        {
            Debug.Log("[engine] Application.OpenURL " + url);
        }

        public static void Quit()
        {
            Debug.Log("[engine] Application.Quit");
            quitRequested = true;
        }

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback s_LogCallback;

        // As Unity 4: one handler, replaced by the next call; null removes it.
        public static void RegisterLogCallback(LogCallback handler)
        {
            s_LogCallback = handler;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 960;
        public static int height { get; set; } = 640;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = "standin-device-0001";
        public static string deviceModel { get; set; } = "Stand-in Device";
        public static string operatingSystem { get; set; } = "Android OS 4.4.2 / API-19";
    }

    // The download cache: LoadFromCacheOrDownload keeps nothing, so nothing is ever cached.
    public static class Caching
    {
        public static long maximumAvailableDiskSpace { get; set; } = 4L * 1024 * 1024 * 1024;

        public static bool IsVersionCached(string url, int version)
        {
            return false;
        }

        public static bool CleanCache()
        {
            return true;
        }
    }
}
