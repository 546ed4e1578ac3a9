// Stand-in for the Unity engine: Time on the player's clock, Debug to the console and to
// Application.logMessageReceived, Application (Quit ends the loop, folders set by the player).
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        IPhonePlayer,
        Android,
        LinuxPlayer,
        tvOS
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);

        public static void LogWarning(object message) => Write(LogType.Warning, message);

        public static void LogError(object message) => Write(LogType.Error, message);

        /// <summary>Pauses the editor; a player ignores it.</summary>
        public static void Break()
        {
        }

        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        private static void Write(LogType type, object message, string stackTrace = null)
        {
            string text = message == null ? "Null" : message.ToString();
            (type == LogType.Log ? Console.Out : Console.Error).WriteLine(text);
            Application.Raise(text, stackTrace ?? string.Empty, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static event LogCallback logMessageReceivedThreaded;

        /// <summary>Set by Quit; the player ends its loop when it sees it.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>
        /// This stub uses the working directory and lets it be set; in Unity, persistentDataPath is
        /// read-only and points at a folder kept for each application on the device.
        /// </summary>
        public static string persistentDataPath { get; set; } = System.IO.Directory.GetCurrentDirectory();

        public static string dataPath { get; set; } = System.IO.Directory.GetCurrentDirectory();

        public static string streamingAssetsPath => System.IO.Path.Combine(dataPath, "StreamingAssets");

        public static bool isEditor => false;

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static string version { get; set; } = "1.0";

        public static string identifier { get; set; } = string.Empty;

        /// <summary>
        /// The default is 30 in this stub; Unity's default is -1, which leaves the rate to the
        /// platform.
        /// </summary>
        public static int targetFrameRate { get; set; } = 30;

        public static bool runInBackground { get; set; }

        public static SystemLanguage systemLanguage => SystemLanguage.English;

        public static void Quit()
        {
            // Only the flag is set here; Unity shuts the player down, and ignores the call in the
            // editor.
            QuitRequested = true;
        }

        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        /// <summary>This player has no advertising id: returns false and never calls back, as on an unsupported platform.</summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            return false;
        }

        public static void OpenURL(string url)
        {
            // This stub only logs the address; Unity opens it with the system's handler, such as a
            // browser.
            Debug.Log("OpenURL " + url);
        }

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }
    }

    public enum SystemLanguage
    {
        English = 10
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = Environment.MachineName;
        public static string deviceModel => "StandIn";
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        public static int graphicsMemorySize => 0;
    }
}
