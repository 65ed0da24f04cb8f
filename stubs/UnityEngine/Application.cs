// Stand-in for Unity's Application (UnityEngine): version, platform, language and the persistent data folder.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        LinuxPlayer = 13
    }

    public enum SystemLanguage
    {
        English = 10
    }

    public enum LogType
    {
        Log = 3
    }

    public enum StackTraceLogType
    {
        None = 0,
        ScriptOnly = 1
    }

    public static class Application
    {
        /// <summary>"1.3", or the environment variable APPLICATION_VERSION when set.</summary>
        public static string version => Environment.GetEnvironmentVariable("APPLICATION_VERSION") ?? "1.3";

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static SystemLanguage systemLanguage => SystemLanguage.English;

        /// <summary>The folder in PERSISTENT_DATA_PATH, else ~/.local/share/AFKTrain.</summary>
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") is string path && path != ""
                ? path
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "AFKTrain");

        public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType)
        {
        }
    }
}
