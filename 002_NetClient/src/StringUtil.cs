using System.Globalization;
using System.Text;

/// <summary>
/// String helpers: building strings without temporary copies and the name checks. The blocked
/// word check (StringUtil.Words.cs) and the chat texts (StringUtil.Chat.cs) are in their own files
/// because they need the language tables and the chat data.
/// </summary>
public static partial class StringUtil
{
    /// <summary>
    /// Reused by StringBuild; only the main thread builds strings with it.
    /// </summary>
    static StringBuilder builder = new StringBuilder(256);

    /// <summary>
    /// Concatenates the parts' ToString() values; null parts add nothing.
    /// </summary>
    public static string StringBuild(params object[] _parts)
    {
        builder.Length = 0;
        if (_parts != null)
        {
            for (int i = 0; i < _parts.Length; i++)
            {
                if (_parts[i] != null)
                {
                    builder.Append(_parts[i]);
                }
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Whether a name holds a character names may not have. Letters and digits of any script,
    /// their combining marks, spaces and '_' are allowed; punctuation, symbols, emoji and control
    /// characters are not.
    /// </summary>
    public static bool IsInvalidCharacter(string _text)
    {
        if (string.IsNullOrEmpty(_text))
        {
            return false;
        }
        for (int i = 0; i < _text.Length; i++)
        {
            char c = _text[i];
            if (char.IsLetterOrDigit(c) || c == ' ' || c == '_')
            {
                continue;
            }
            UnicodeCategory category = char.GetUnicodeCategory(c);
            if (category == UnicodeCategory.NonSpacingMark || category == UnicodeCategory.SpacingCombiningMark)
            {
                continue;
            }
            return true;
        }
        return false;
    }
}
