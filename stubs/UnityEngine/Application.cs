// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.Application, Screen,
// SystemInfo, PlayerPrefs, Caching and Handheld. Host settings (plain static setters): Application.dataPath
// (default: the repository's Assets/ folder, found upward from the working directory),
// persistentDataPath (default: a folder under the system temp dir), platform (default Android),
// internetReachability, SystemInfo.deviceUniqueIdentifier, Screen.width/height (default 960x640).
// Application.quitRequested tells the host that Quit was called.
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
        internal static string s_LoadedLevelName = "";
        internal static int s_LoadedLevel;

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool quitRequested { get; private set; }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string unityVersion { get { return "4.6.0f3"; } }
        public static string productName { get; set; } = "Game";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static bool isPlaying { get { return true; } }
        public static bool isLoadingLevel { get { return false; } }

        public static bool isEditor
        {
            get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; }
        }

        public static bool isMobilePlatform
        {
            get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; }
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

        public static string temporaryCachePath
        {
            get
            {
                string p = Path.Combine(persistentDataPath, "cache");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static string loadedLevelName
        {
            get { return s_LoadedLevelName; }
        }

        public static int loadedLevel
        {
            get { return s_LoadedLevel; }
        }

        public static int levelCount
        {
            get { return Engine.LevelNames.Length; }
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
    }

    public static class Screen
    {
        public static int width { get; set; } = 960;
        public static int height { get; set; } = 640;
        public static float dpi { get; set; } = 160f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool fullScreen { get; set; } = true;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }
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
        public static string deviceName { get; set; } = "stand-in";
        public static string operatingSystem { get; set; } = "Android OS 4.4.2 / API-19";
        public static int systemMemorySize { get; set; } = 2048;
        public static int graphicsMemorySize { get; set; } = 512;
        public static string graphicsDeviceName { get; set; } = "Stand-in GPU";
        public static int processorCount { get; set; } = 4;
        public static bool supportsAccelerometer { get; set; } = true;
    }

    // Player preferences, kept in a dictionary and saved as lines "key\ttype\tvalue" in
    // persistentDataPath/playerprefs.txt.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null)
                    return s_Values;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split(new[] { '\t' }, 3);
                        if (p.Length < 3)
                            continue;
                        string v = Uri.UnescapeDataString(p[2]);
                        if (p[1] == "i")
                            s_Values[p[0]] = int.Parse(v, CultureInfo.InvariantCulture);
                        else if (p[1] == "f")
                            s_Values[p[0]] = float.Parse(v, CultureInfo.InvariantCulture);
                        else
                            s_Values[p[0]] = v;
                    }
                }
                return s_Values;
            }
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> kv in Values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                lines.Add(kv.Key + "\t" + type + "\t" + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
            }
            File.WriteAllLines(FilePath, lines);
        }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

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
    }

    // The download cache: LoadFromCacheOrDownload keeps nothing, so nothing is ever cached.
    public static class Caching
    {
        public static long maximumAvailableDiskSpace { get; set; } = 4L * 1024 * 1024 * 1024;
        public static long spaceOccupied { get { return 0; } }
        public static long spaceFree { get { return maximumAvailableDiskSpace; } }
        public static bool enabled { get; set; } = true;
        public static bool ready { get { return true; } }

        public static bool IsVersionCached(string url, int version)
        {
            return false;
        }

        public static bool CleanCache()
        {
            return true;
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
        }
    }
}
