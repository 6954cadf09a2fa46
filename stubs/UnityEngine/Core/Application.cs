// Stand-in for the Unity engine (UnityEngine.Application, RuntimePlatform, NetworkReachability):
// data folders under Engine.DataRoot, the running platform, level loading and Quit (which stops
// the engine loop). OpenURL only logs.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2,
    }

    public static class Application
    {
        private static int s_TargetFrameRate = -1;

        public static bool isPlaying => true;
        public static bool isEditor => false;

        public static RuntimePlatform platform
        {
            get
            {
                // Only the three desktop player values come back, never an editor, iPhone or
                // Android value as Unity would give on those.
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>
        /// This is fixed at a local-area connection, unlike Unity, which reports the device's
        /// current network state, so NotReachable never shows here.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string dataPath => Folder("Data");
        public static string streamingAssetsPath => Folder(Path.Combine("Data", "StreamingAssets"));
        public static string persistentDataPath => Folder("Persistent");
        public static string temporaryCachePath => Folder("Cache");

        private static string Folder(string sub)
        {
            string path = Path.Combine(Engine.DataRoot, sub);
            Directory.CreateDirectory(path);
            return path.Replace('\\', '/');
        }

        public static int targetFrameRate
        {
            get => s_TargetFrameRate;
            set => s_TargetFrameRate = value;
        }

        public static bool runInBackground { get; set; }

        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url + " (not opened)");

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.Quit();
        }

        public static string loadedLevelName => SceneLoader.LoadedName;

        public static void LoadLevel(string name) => SceneLoader.Request(name, false);
        public static void LoadLevel(int index) => SceneLoader.Request(SceneLoader.NameOf(index), false);
        public static void LoadLevelAdditive(string name) => SceneLoader.Request(name, true);
        public static AsyncOperation LoadLevelAsync(string levelName) => SceneLoader.RequestAsync(levelName, false);
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) => SceneLoader.RequestAsync(levelName, true);
    }
}
