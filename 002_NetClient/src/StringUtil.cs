using System.Globalization;

/// <summary>
/// String helpers: joining parts into one string and the name checks. The blocked
/// word check (StringUtil.Words.cs) and the chat texts (StringUtil.Chat.cs) are in their own files
/// because they need the language tables and the chat data.
/// </summary>
public static partial class StringUtil
{
    /// <summary>
    /// Concatenates the parts' ToString() values; null parts add nothing. Safe on any thread and
    /// inside a part's own ToString().
    /// </summary>
    public static string StringBuild(params object[] _parts)
    {
        if (_parts == null)
        {
            return string.Empty;
        }
        return string.Concat(_parts);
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
