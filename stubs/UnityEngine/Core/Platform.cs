// Stand-in for the Unity engine: the device side (Screen, SleepTimeout, ScreenOrientation, Input
// with no input, Touch/TouchPhase/KeyCode, QualitySettings, Caching, Handheld, Network,
// ThreadPriority, SystemInfo: this machine's id). Screen size is a settable default; there is no keyboard, mouse or touch.
using System;
using System.Net;
using System.Net.Sockets;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 96f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public sealed class SystemInfo
    {
        // A stable id of this machine and user (Unity hashes the device's hardware ids).
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (System.Security.Cryptography.SHA1 sha = System.Security.Cryptography.SHA1.Create())
                {
                    byte[] hash = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                    return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
                }
            }
        }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3,
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    // Unity's key numbers (the keys the game names).
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103,
        Q = 113, R = 114, S = 115, T = 116, U = 117, W = 119, Y = 121,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F12 = 293,
    }

    // No input device: nothing is pressed or touched.
    public static class Input
    {
        public static Vector3 mousePosition => Vector3.zero;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static bool anyKey => false;

        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static float GetAxis(string axisName) => 0f;
    }

    public sealed class QualitySettings
    {
        // The game's quality levels (its project settings: QualityLevel Low, Med, High).
        public static string[] names => new[] { "Low", "Med", "High" };

        // The current level (a project starts on the highest); kept, nothing renders.
        private static int s_Level = 2;

        public static int GetQualityLevel() => s_Level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            if (index < 0) index = 0;
            if (index >= names.Length) index = names.Length - 1;
            s_Level = index;
        }
    }

    public sealed class Caching
    {
        public static bool ready => true;
    }

    public enum FullScreenMovieControlMode
    {
        Full = 0,
        Minimal = 1,
        CancelOnInput = 2,
        Hidden = 3,
    }

    public enum FullScreenMovieScalingMode
    {
        None = 0,
        AspectFit = 1,
        AspectFill = 2,
        Fill = 3,
    }

    public sealed class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Debug.Log("Handheld.PlayFullScreenMovie: " + path + " (not played)");
            return true;
        }

    }

    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4,
    }

    // Unity 4 networking: only the local player's address.
    public sealed class Network
    {
        public static NetworkPlayer player => new NetworkPlayer(LocalAddress());

        private static string LocalAddress()
        {
            try
            {
                foreach (IPAddress address in Dns.GetHostAddresses(Dns.GetHostName()))
                    if (address.AddressFamily == AddressFamily.InterNetwork) return address.ToString();
            }
            catch (SocketException)
            {
            }
            return "127.0.0.1";
        }
    }

    public struct NetworkPlayer
    {
        private readonly string m_Ip;
        internal NetworkPlayer(string ip) { m_Ip = ip; }
        public string ipAddress => m_Ip;
        public override string ToString() => m_Ip;
    }
}
