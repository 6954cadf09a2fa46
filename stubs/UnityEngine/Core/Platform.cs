// Stand-in for the Unity engine: the device side (Screen, SleepTimeout, ScreenOrientation, Input,
// Touch/TouchPhase/KeyCode, QualitySettings, Caching, Handheld, Network, ThreadPriority,
// SystemInfo: this machine's id). Screen size is a settable default; there is no keyboard or mouse,
// and the one touch is a finger the start puts on the screen (Engine.PressFinger, MoveFinger,
// LiftFinger), which Input reports as Unity does for one finger on a touch screen.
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

    // One finger on a touch screen, put there by the start (Engine.PressFinger/MoveFinger/LiftFinger),
    // and a key it presses for one frame (Engine.PressKey: GetKeyDown names it on that frame). A
    // change shows from the next frame on (and to pointer events sent before it): the press frame
    // reports TouchPhase.Began and the mouse button down, a frame after a move Moved, others
    // Stationary; the frame after the lift reports the touch Ended and the mouse button up,
    // and then no touch. The mouse position is the finger's (its last place once lifted), and
    // anyKey and the mouse button hold while the finger is down.
    public static class Input
    {
        private static bool s_Down;
        private static Vector2 s_Position;
        private static int s_PressFrame = -1;
        private static int s_MoveFrame = -1;
        private static int s_LiftFrame = -1;
        private static KeyCode s_Key;
        private static int s_KeyFrame = -1;

        public static Vector3 mousePosition => s_Position;
        public static int touchCount => s_Down || Time.frameCount <= s_LiftFrame ? 1 : 0;
        public static Touch[] touches => touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) };
        public static bool anyKey => s_Down;

        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0) throw new ArgumentException("Index out of bounds.");
            TouchPhase phase = !s_Down ? TouchPhase.Ended
                : Time.frameCount <= s_PressFrame ? TouchPhase.Began
                : Time.frameCount <= s_MoveFrame ? TouchPhase.Moved
                : TouchPhase.Stationary;
            return new Touch { fingerId = 0, position = s_Position, phase = phase };
        }

        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => key == s_Key && Time.frameCount == s_KeyFrame;
        public static bool GetMouseButton(int button) => button == 0 && s_Down;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_Down && Time.frameCount <= s_PressFrame;
        public static bool GetMouseButtonUp(int button) => button == 0 && !s_Down && Time.frameCount <= s_LiftFrame;
        public static float GetAxis(string axisName) => 0f;

        internal static void Press(Vector2 position)
        {
            s_Down = true;
            s_Position = position;
            s_PressFrame = Time.frameCount + 1;
            s_LiftFrame = -1;
        }

        internal static void Move(Vector2 position)
        {
            if (!s_Down) throw new InvalidOperationException("No finger is on the screen.");
            if (position == s_Position) return;
            s_Position = position;
            s_MoveFrame = Time.frameCount + 1;
        }

        internal static void Lift()
        {
            if (!s_Down) return;
            s_Down = false;
            s_LiftFrame = Time.frameCount + 1;
        }

        internal static void PressKey(KeyCode key)
        {
            s_Key = key;
            s_KeyFrame = Time.frameCount + 1;
        }

        internal static void Reset()
        {
            s_Down = false;
            s_Key = KeyCode.None;
            s_KeyFrame = -1;
            s_Position = Vector2.zero;
            s_PressFrame = s_MoveFrame = s_LiftFrame = -1;
        }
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
