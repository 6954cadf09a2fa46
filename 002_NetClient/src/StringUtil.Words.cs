using System.Collections.Generic;

public static partial class StringUtil
{
    /// <summary>
    /// Blocked words of the current language, trimmed and lower case; null until the first check
    /// after a (re)load of the language tables.
    /// </summary>
    static List<string> blockedWords = null;

    /// <summary>
    /// Called when the language tables load again, so the next check reads the new list.
    /// </summary>
    public static void ResetBlockedWord()
    {
        blockedWords = null;
    }

    /// <summary>
    /// Whether the text contains any blocked word of the current language, ignoring case.
    /// </summary>
    public static bool IsInBlockedWords(string _text)
    {
        if (string.IsNullOrEmpty(_text))
        {
            return false;
        }
        if (blockedWords == null)
        {
            blockedWords = new List<string>();
            List<string> source = Singleton<RefDataMgr>.Instance.blockedWordsList;
            for (int i = 0; i < source.Count; i++)
            {
                string word = source[i] == null ? string.Empty : source[i].Trim().ToLowerInvariant();
                if (word.Length > 0)
                {
                    blockedWords.Add(word);
                }
            }
        }
        string lowerText = _text.ToLowerInvariant();
        for (int i = 0; i < blockedWords.Count; i++)
        {
            if (lowerText.Contains(blockedWords[i]))
            {
                return true;
            }
        }
        return false;
    }
}
