// Stand-in for the Unity engine (rendering/animation/audio/physics part): fonts.
// No font file is read; a glyph's advance is worked out from the character: wide (CJK, full-width,
// Hangul) characters take the whole font size, control characters nothing, the rest half of it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3,
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8,
    }

    public struct CharacterInfo
    {
        /// <summary>The advance of the glyph in pixels.</summary>
        public float width;
    }

    public class Font : Object
    {
        private readonly HashSet<(char, int, FontStyle)> m_Requested = new HashSet<(char, int, FontStyle)>();

        // For blank placeholders made by the asset stand-in.
        internal Font() { }

        /// <summary>Makes the glyphs of the text available to GetCharacterInfo at that size and style.</summary>
        public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal)
        {
            foreach (char c in characters) m_Requested.Add((c, size, style));
        }

        /// <summary>
        /// False (and an empty info) when the glyph was not requested at that size first, as in Unity.
        /// </summary>
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal)
        {
            info = default(CharacterInfo);
            if (!m_Requested.Contains((ch, size, style))) return false;
            info.width = Advance(ch, size);
            return true;
        }

        private static float Advance(char c, int size)
        {
            if (char.IsControl(c)) return 0f;
            bool wide = (c >= '\u1100' && c <= '\u115F') || (c >= '\u2E80' && c <= '\uA4CF') || (c >= '\uAC00' && c <= '\uD7A3')
                || (c >= '\uF900' && c <= '\uFAFF') || (c >= '\uFE30' && c <= '\uFE4F') || (c >= '\uFF00' && c <= '\uFF60') || (c >= '\uFFE0' && c <= '\uFFE6');
            return wide ? size : Mathf.Round(size * 0.5f);
        }
    }
}
