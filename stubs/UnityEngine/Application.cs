// Stand-in for UnityEngine.Application: scene loading, data paths and the platform facts the game asks for.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
    public enum SystemLanguage
    {
        Arabic = 1, Chinese = 6, Danish = 8, Dutch = 9, English = 10, French = 14, German = 15, Indonesian = 20,
        Italian = 21, Japanese = 22, Korean = 23, Polish = 27, Portuguese = 28, Russian = 30, Spanish = 34, Thai = 36,
        Turkish = 37, ChineseSimplified = 40, Unknown = 42
    }

    public static class Application
    {
        // No network here; a test may set another value.
        public static NetworkReachability internetReachability = NetworkReachability.NotReachable;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate = -1;
        public static ThreadPriority backgroundLoadingPriority = ThreadPriority.BelowNormal;

        public static string loadedLevelName { get { return Engine.activeScene; } }

        // GAME_DATA_PATH when set (tests give a fresh folder), else a folder under the user's home.
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dragracing");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // The project's Assets folder (Resources are read from it); a test may point it at another folder.
        public static string dataPath = Path.Combine(AppContext.BaseDirectory, "Assets");

        // Like Unity, the scene changes at the end of the frame.
        public static void LoadLevel(string name) { Engine.LoadAsync(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadAsync(name); }

        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }
}
