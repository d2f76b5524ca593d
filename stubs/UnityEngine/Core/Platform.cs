// Stand-in for the Unity engine: Time, Debug, Application, Screen, Input, SystemInfo. Values come from the
// .NET environment or from Engine's settings; no key, mouse or touch input exists unless a host presses a key.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Write("Log", message);
        public static void LogFormat(string format, params object[] args) => Write("Log", string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning", string.Format(format, args));
        public static void LogError(object message) => Write("Error", message);
        public static void LogErrorFormat(string format, params object[] args) => Write("Error", string.Format(format, args));
        public static void LogException(Exception exception) => Write("Exception", exception);

        static void Write(string level, object message)
        {
            string text = message?.ToString() ?? "Null";
            Console.WriteLine("[" + level + "] " + text);
            Engine.RaiseLog(level, text);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
    }

    public static class Application
    {
        // Folders under $APP_DATA_ROOT (default ./appdata), created on first use.
        static string Folder(string relative)
        {
            string root = Environment.GetEnvironmentVariable("APP_DATA_ROOT");
            string dir = Path.GetFullPath(Path.Combine(string.IsNullOrEmpty(root) ? Path.Combine(Directory.GetCurrentDirectory(), "appdata") : root, relative));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string persistentDataPath => Folder("persistent");
        public static string dataPath => Folder("Data");
        public static string streamingAssetsPath => Folder("Data/StreamingAssets");
        public static RuntimePlatform platform => Engine.Platform;
        public static bool isEditor => platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static string version => Engine.Version;
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit() => Engine.QuitRequested = true;
        /// <summary>
        /// The URL is only logged, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL (not opened): " + url);
    }

    public enum ScreenOrientation
    {
        Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width => Engine.ScreenWidth;
        public static int height => Engine.ScreenHeight;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Escape = 27, Space = 32, Alpha1 = 49, A = 97, C = 99, G = 103, I = 105, O = 111, P = 112, R = 114, S = 115,
        V = 118, X = 120, Delete = 127, RightArrow = 275, LeftArrow = 276
    }

    public static class Input
    {
        static readonly object s_Lock = new object();
        static HashSet<KeyCode> s_Next = new HashSet<KeyCode>(), s_Now = new HashSet<KeyCode>();

        internal static void Press(KeyCode key) { lock (s_Lock) s_Next.Add(key); }
        internal static void NextFrame() { lock (s_Lock) { s_Now = s_Next; s_Next = new HashSet<KeyCode>(); } }

        public static bool GetKey(KeyCode key) => s_Now.Contains(key);
        /// <summary>
        /// Because a pressed key lasts one frame, GetKeyDown and GetKey give the same answer here,
        /// unlike Unity, where GetKeyDown is true only on the frame the key goes down while GetKey
        /// stays true as long as it is held.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => s_Now.Contains(key);
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static Vector3 mousePosition => Vector3.zero;
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static float GetAxis(string axisName) => 0;
        public static DeviceOrientation deviceOrientation => DeviceOrientation.Unknown;
    }

    public static class SystemInfo
    {
        public static string deviceModel => Environment.MachineName;
        /// <summary>
        /// A fixed value, where Unity reports the limit of the device's graphics card.
        /// </summary>
        public static int maxTextureSize => 16384;
    }
}

namespace UnityEngine.Assertions
{
    // The scripts only import this namespace; no assertion is called.
    public static class Assert { }
}
