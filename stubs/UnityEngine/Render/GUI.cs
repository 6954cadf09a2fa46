// Stand-in for the Unity engine (rendering/animation/audio/physics part): the immediate-mode GUI
// and gizmos. Nothing is drawn and there is no pointer or keyboard: buttons are never pressed,
// toggles, fields and sliders give back the value passed in, layout groups and labels do nothing.
// Styles and colours keep what is set.
namespace UnityEngine
{
    public enum ScaleMode
    {
        StretchToFill = 0,
        ScaleAndCrop = 1,
        ScaleToFit = 2,
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyle() { }

        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
    }

    public sealed class GUILayoutOption
    {
        internal readonly string m_Kind;
        internal readonly object m_Value;

        internal GUILayoutOption(string kind, object value)
        {
            m_Kind = kind;
            m_Value = value;
        }
    }

    /// <summary>The GUI event being handled. None is, so it is a blank one (no key).</summary>
    public sealed class Event
    {
        private static readonly Event s_Current = new Event();

        public Event() { }

        public static Event current => s_Current;

        public KeyCode keyCode { get; set; }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }

        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }

        public static bool Button(Rect position, string text) => false;

        public static bool Toggle(Rect position, bool value, string text) => value;

        public static string TextField(Rect position, string text) => text;

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) => value;

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption("Width", width);
        public static GUILayoutOption Height(float height) => new GUILayoutOption("Height", height);
        public static GUILayoutOption ExpandHeight(bool expand) => new GUILayoutOption("ExpandHeight", expand);

        public static void Label(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static string TextField(string text, params GUILayoutOption[] options) => text;
        public static string TextArea(string text, params GUILayoutOption[] options) => text;
        public static void Space(float pixels) { }

        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }

        /// <summary>
        /// The position comes back unchanged, because no input ever scrolls the view; Unity returns
        /// the position after applying the user's scrolling.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options)
            => scrollPosition;
        public static void EndScrollView() { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
