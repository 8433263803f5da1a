// Stand-in for the Unity engine (UnityEngine.Time, Application, Resources, Input, Gyroscope, Debug): plain C# replacement;
// the host sets the device's values and the input through EngineHost.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Time
    {
        public static float deltaTime { get { return Engine.DeltaTime; } }
        public static float time { get { return (float)Engine.time; } }
        public static float timeSinceLevelLoad { get { return (float)Engine.levelTime; } }
        public static int frameCount { get { return Engine.frameCount; } }
    }

    public enum UserAuthorization
    {
        Microphone = 2
    }

    public sealed class Application
    {
        private static readonly List<UserAuthorization> granted = new List<UserAuthorization>();

        public static RuntimePlatform platform { get; set; }
        public static bool isEditor { get; set; }
        public static SystemLanguage systemLanguage { get; set; }
        public static string persistentDataPath { get; set; }

        // True from LoadLevel until the load at the end of that frame (of the next frame for LoadLevelAsync).
        public static bool isLoadingLevel { get { return Engine.pendingLevel != null; } }

        public static void LoadLevel(string name)
        {
            Engine.pendingLevel = name;
            Engine.pendingFrames = 0;
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            Engine.pendingLevel = levelName;
            Engine.pendingFrames = 1;
            AsyncOperation operation = new AsyncOperation(false);
            Engine.pendingLoads.Add(operation);
            return operation;
        }

        // Recorded, never opened.
        public static void OpenURL(string url)
        {
            EngineHost.openedUrls.Add(url);
            EngineHost.Print("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            // This stub only sets EngineHost.quitRequested and prints a line, while Unity's Quit
            // closes the running player.
            EngineHost.quitRequested = true;
            EngineHost.Print("Application.Quit");
        }

        // Only iOS asks the user; elsewhere use is always authorized.
        public static bool HasUserAuthorization(UserAuthorization mode)
        {
            return platform != RuntimePlatform.IPhonePlayer || granted.Contains(mode);
        }

        // The user answers yes unless the host set EngineHost.userDeniesAuthorization.
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            if (!EngineHost.userDeniesAuthorization && !granted.Contains(mode))
                granted.Add(mode);
            return new AsyncOperation(true);
        }

        internal static void ResetForEngine()
        {
            platform = RuntimePlatform.LinuxPlayer;
            isEditor = false;
            systemLanguage = SystemLanguage.English;
            persistentDataPath = "";
            granted.Clear();
        }
    }

    public sealed class Resources
    {
        internal static readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();

        public static Object Load(string path)
        {
            foreach (KeyValuePair<string, Object> asset in assets)
                if (asset.Key == path)
                    return asset.Value;
            return null;
        }

        // Everything registered at path or below it ("" for all), in registration order.
        public static Object[] LoadAll(string path)
        {
            List<Object> found = new List<Object>();
            foreach (KeyValuePair<string, Object> asset in assets)
                if (path == "" || asset.Key == path || asset.Key.StartsWith(path + "/", StringComparison.Ordinal))
                    found.Add(asset.Value);
            return found.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // This stub unloads nothing and returns an operation that is already done, while Unity
            // frees the assets that nothing references any more.
            return new AsyncOperation(true);
        }
    }

    public sealed class Gyroscope
    {
        public Quaternion attitude { get; internal set; }

        internal Gyroscope()
        {
            // Attitude stays at identity unless code in this assembly sets it, while Unity reports
            // the device's orientation.
            attitude = Quaternion.identity;
        }
    }

    // Mouse button 0 is the one finger; the host sets it for the coming frames.
    public sealed class Input
    {
        internal static bool pointerDown;
        internal static Vector2 pointerPosition;
        internal static readonly List<KeyCode> pendingKeys = new List<KeyCode>();
        private static readonly List<KeyCode> keysDown = new List<KeyCode>();
        private static bool buttonHeld;
        private static bool buttonDown;
        private static bool buttonUp;
        private static Vector3 position;
        private static Gyroscope _gyro = new Gyroscope();

        public static Vector3 mousePosition { get { return position; } }
        public static Gyroscope gyro { get { return _gyro; } }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && buttonHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && buttonDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && buttonUp;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        // Start of a frame: Down/Up from the change since the last frame; pressed keys for this frame only.
        internal static void BeginFrame()
        {
            buttonDown = pointerDown && !buttonHeld;
            buttonUp = !pointerDown && buttonHeld;
            buttonHeld = pointerDown;
            position = new Vector3(pointerPosition.x, pointerPosition.y, 0f);
            keysDown.Clear();
            keysDown.AddRange(pendingKeys);
            pendingKeys.Clear();
        }

        internal static void ResetForEngine()
        {
            pointerDown = false;
            pointerPosition = Vector2.zero;
            pendingKeys.Clear();
            keysDown.Clear();
            buttonHeld = buttonDown = buttonUp = false;
            position = Vector3.zero;
            _gyro = new Gyroscope();
        }
    }

    // Each call prints one line through EngineHost.Print.
    public sealed class Debug
    {
        public static void Log(object message) { EngineHost.Print(Text(message)); }
        public static void LogWarning(object message) { EngineHost.Print("Warning: " + Text(message)); }
        public static void LogError(object message) { EngineHost.Print("Error: " + Text(message)); }
        /// <summary>
        /// This stub ignores the context object, while Unity ties the console message to it so the
        /// object can be picked out in the editor.
        /// </summary>
        public static void LogError(object message, Object context) { LogError(message); }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
