// Stand-in for the Unity engine (UnityEngine.Screen, SystemInfo, QualitySettings, PlayerPrefs and the platform enums):
// plain C# replacement; the device's values are set by the host or a test.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class Screen
    {
        /// <summary>
        /// These can be set directly here so a host can fake the device. In Unity, width, height,
        /// dpi and resolutions are read-only and follow the display.
        /// </summary>
        public static int width { get; set; }
        public static int height { get; set; }
        public static float dpi { get; set; }
        public static bool fullScreen { get; set; }
        public static Resolution[] resolutions { get; set; }

        public static Resolution currentResolution
        {
            // The refresh rate here is always 60. Unity reports the display's actual rate.
            get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
        }

        static Screen()
        {
            ResetForHost();
        }

        // Back to the defaults: a 1280x720 screen at 160 dpi that supports only that mode.
        public static void ResetForHost()
        {
            width = 1280;
            height = 720;
            dpi = 160f;
            fullScreen = true;
            resolutions = new Resolution[] { currentResolution };
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The new size takes effect at once here. In Unity the switch happens only when the
            // current frame finishes.
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public sealed class SystemInfo
    {
        public static int systemMemorySize { get; set; }
        public static int graphicsMemorySize { get; set; }
        public static string graphicsDeviceName { get; set; }
        public static string graphicsDeviceVendor { get; set; }
        public static string graphicsDeviceVersion { get; set; }
        public static int graphicsShaderLevel { get; set; }

        static SystemInfo()
        {
            ResetForHost();
        }

        public static void ResetForHost()
        {
            // These are fixed values here that can also be set. Unity reads them from the hardware
            // and makes them read-only.
            systemMemorySize = 2048;
            graphicsMemorySize = 512;
            graphicsDeviceName = "Stand-in GPU";
            graphicsDeviceVendor = "Stand-in";
            graphicsDeviceVersion = "OpenGL ES 3.0";
            graphicsShaderLevel = 30;
        }
    }

    public sealed class QualitySettings
    {
        private static readonly string[] _names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        private static int _level = _names.Length - 1;

        public static int GetQualityLevel()
        {
            return _level;
        }

        public static void SetQualityLevel(int index)
        {
            _level = Mathf.Clamp(index, 0, _names.Length - 1);
        }

        public static void ResetForHost()
        {
            _level = _names.Length - 1;
        }
    }

    // Kept in memory; Save() writes them to PlayerPrefs.txt under Application.persistentDataPath when that is set.
    public sealed class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }

        public static void DeleteAll()
        {
            ints.Clear();
        }

        private static string FilePath()
        {
            string dir = Application.persistentDataPath;
            return string.IsNullOrEmpty(dir) ? null : Path.Combine(dir, FileName);
        }

        // One "key<TAB>value" line per entry.
        public static void Save()
        {
            string path = FilePath();
            if (path == null)
                return;
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, int> kv in ints)
                sb.Append(kv.Key).Append('\t').Append(kv.Value.ToString(CultureInfo.InvariantCulture)).Append('\n');
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, sb.ToString());
        }

        // Host: replaces what is in memory with what the last Save() wrote (nothing when there is no file).
        public static void LoadFromDisk()
        {
            ints.Clear();
            string path = FilePath();
            if (path == null || !File.Exists(path))
                return;
            foreach (string line in File.ReadAllLines(path))
            {
                int tab = line.LastIndexOf('\t');
                int value;
                if (tab > 0 && int.TryParse(line.Substring(tab + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                    ints[line.Substring(0, tab)] = value;
            }
        }

        // Host: forgets everything in memory, leaves the file alone.
        public static void ResetForHost()
        {
            ints.Clear();
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Russian = 30,
        Spanish = 34,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
    }

    public enum KeyCode
    {
        Escape = 27,
        End = 279,
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
    }
}
