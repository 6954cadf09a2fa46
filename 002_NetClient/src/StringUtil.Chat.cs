public static partial class StringUtil
{
    /// <summary>
    /// Separator of the parts of a voice message's text, as the voice SDK bridge uses it.
    /// </summary>
    const string VoiceSplit = ";__;";
    const string VoiceFlag = "YouMi";

    /// <summary>
    /// The channel label and the speaker's name put before a chat line. The label's language key
    /// is "Chat" and the channel: GuildChat reads "ChatGuild", WorldChat "ChatWorld".
    /// </summary>
    public static string GetChatPrefix(ChatType _type, string _playerName)
    {
        string channel = _type.ToString();
        if (channel.EndsWith("Chat"))
        {
            channel = channel.Substring(0, channel.Length - "Chat".Length);
        }
        return StringBuild(GameMessage.GetLang(StringBuild("Chat", channel)), _playerName);
    }

    /// <summary>
    /// The chat text that carries a recorded voice message: its length in seconds, the voice
    /// file's id and the recognised text.
    /// </summary>
    public static string ChatConvertYouMi(string _time, string _contentInfo, string _interpretTxt)
    {
        return StringBuild(VoiceFlag, VoiceSplit, _time, VoiceSplit, _contentInfo, VoiceSplit, _interpretTxt);
    }

    /// <summary>
    /// Guild chat has only a text field, so a voice message arrives as the text ChatConvertYouMi
    /// made: it marks the chat as voice and fills its voice info. The text itself is returned
    /// unchanged.
    /// </summary>
    public static string ChatGuildDecode(string _content, ChatData _chat)
    {
        if (string.IsNullOrEmpty(_content) || !_content.StartsWith(VoiceFlag + VoiceSplit))
        {
            return _content;
        }
        string[] parts = _content.Split(new string[] { VoiceSplit }, System.StringSplitOptions.None);
        int time = 0;
        if (parts.Length < 4 || !int.TryParse(parts[1], out time))
        {
            return _content;
        }
        _chat.specialType = ChatSpecialType.Voice;
        _chat.voiceInfo.time = time;
        _chat.voiceInfo.contentInfo = parts[2];
        // The recognised text may itself hold the separator; everything after the id is text.
        _chat.voiceInfo.interpretTxt = string.Join(VoiceSplit, parts, 3, parts.Length - 3);
        return _content;
    }
}
