// Stand-in for the engine's Application (UnityEngine): data paths, platform and quit request.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool quitRequested;

        public static string persistentDataPath
        {
            get
            {
                // Unlike Unity's per-platform folder, this path is GAME_DATA_DIR or a save folder
                // under the working directory, and it is created on each read.
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Directory.GetCurrentDirectory(), "save");
                }
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static string identifier
        {
            get { return "com.company.product"; }
        }

        public static string version
        {
            get { return "1.0"; }
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            // Unlike Unity, the process does not exit here; only this flag is set before
            // OnApplicationQuit goes to every behaviour.
            quitRequested = true;
            EngineLoop.BroadcastToAll(l => l.OnApplicationQuit, null);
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
}
