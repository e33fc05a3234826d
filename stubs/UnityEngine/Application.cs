// Stand-in for Unity's Application, Screen, Debug and related small types (UnityEngine); not the engine.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

    public enum SystemLanguage { English, French, German, Russian, Spanish, Unknown }

    public static class Application
    {
        public static string productName => "PenguinKingdom";
        /// <summary>
        /// platform is always Android and systemLanguage always English here, while Unity reports
        /// the device the game actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static SystemLanguage systemLanguage => SystemLanguage.English;

        // GAME_DATA_DIR when set, else ~/.penguin-kingdom; created if missing.
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".penguin-kingdom");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// Quit only sets the flag that EngineHost.Run checks, whereas Unity closes the player.
        /// </summary>
        public static void Quit() => EngineHost.QuitRequested = true;
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + (message?.ToString() ?? "Null"));
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + (message?.ToString() ?? "Null"));
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
