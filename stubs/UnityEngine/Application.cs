// Stand-in for Unity's engine: Application (paths and platform set by the host, log callbacks, OpenURL recorded).
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Unity's paths, platform and version are read-only values supplied by the engine, while
        /// here they are settable and start from these fixed values.
        /// </summary>
        public static string dataPath { get; set; } = Path.GetFullPath("Assets");
        public static string streamingAssetsPath { get; set; } = Path.GetFullPath("Assets/StreamingAssets");
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string version { get; set; } = "1.0";
        public static int targetFrameRate { get; set; } = -1;

        // Stand-in only: every URL the game asked the device to open.
        public static readonly List<string> OpenedURLs = new List<string>();

        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
            System.Console.WriteLine("[Application.OpenURL] " + url);
        }

        static readonly object s_Lock = new object();

        internal static void Report(string condition, string stackTrace, LogType type)
        {
            LogCallback handlers;
            lock (s_Lock) handlers = logMessageReceived;
            handlers?.Invoke(condition, stackTrace, type);
        }

        internal static void Reset()
        {
            logMessageReceived = null;
            OpenedURLs.Clear();
            targetFrameRate = -1;
            platform = RuntimePlatform.Android;
        }
    }
}
