// Stand-in for Unity's Time, Random, Debug, Application, Screen and WWW (engine not available here).
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)Host.now; } }
        /// <summary>
        /// Fixed at one 60th of a second, as Host.Step moves time in whole frames, where Unity
        /// measures each real frame.
        /// </summary>
        public static float deltaTime { get { return Host.FrameTime; } }
        public static float unscaledDeltaTime { get { return Host.FrameTime; } }
        public static float fixedDeltaTime { get { return Host.FrameTime; } }
        public static float timeSinceLevelLoad { get { return (float)(Host.now - Host.levelLoadTime); } }
        public static int frameCount { get { return Host.frame; } }
    }

    public static class Random
    {
        private static System.Random rng = new System.Random();

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        // Float bounds are both included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // The upper bound is excluded (unless equal to the lower one).
        public static int Range(int min, int max)
        {
            if (max > min)
            {
                return rng.Next(min, max);
            }
            if (max == min)
            {
                return min;
            }
            return rng.Next(max + 1, min + 1);
        }

        public static float value { get { return (float)rng.Next(0, 16777217) / 16777216f; } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Host.Print("[log] " + (message == null ? "Null" : message.ToString()));
        }

        public static void LogWarning(object message)
        {
            Log(message);
        }

        /// <summary>
        /// Printed with the same [log] prefix as Log, where Unity logs errors at error level.
        /// </summary>
        public static void LogError(object message)
        {
            Log(message);
        }

    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public static class Application
    {
        /// <summary>
        /// Settable here and starts as Android, while Unity's Application.platform is read-only.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string version { get { return "1.0"; } }
        public static string identifier { get { return "com.daycare.game"; } }
        public static bool isEditor { get { return false; } }
        public static void OpenURL(string url)
        {
            Host.Print("[url] " + url);
        }

        public static void Quit()
        {
            Host.SendToAll("OnApplicationQuit");
            Host.Print("[quit]");
        }
    }

    public static class Screen
    {
        public static int width { get { return Host.Portrait ? 1080 : 1920; } }
        public static int height { get { return Host.Portrait ? 1920 : 1080; } }
    }

    public class WWW
    {
        public static string EscapeURL(string s)
        {
            return System.Net.WebUtility.UrlEncode(s);
        }
    }
}
