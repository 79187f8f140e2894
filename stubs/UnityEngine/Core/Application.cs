// Stand-in for Unity's Application (UnityEngine.CoreModule): paths from settings, quit recorded, URLs logged.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// platform is always LinuxPlayer and isPlaying is always true. Unlike Unity, Quit does not end
    /// the process: it only sets QuitRequested and sends OnApplicationQuit through EngineLoop.
    /// OpenURL only logs the URL.
    /// </summary>
    public enum RuntimePlatform
    {
        LinuxPlayer = 13
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static bool QuitRequested { get; internal set; }
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "WELVEREN");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                return (string.IsNullOrEmpty(path) ? AppContext.BaseDirectory : path).TrimEnd('/');
            }
        }

        public static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            EngineLoop.Quit();
        }

        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        internal static void Raise(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
    }
}
