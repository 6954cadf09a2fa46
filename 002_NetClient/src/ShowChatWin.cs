/// <summary>
/// The chat show panel (the chat lines over the main and battle windows).
/// </summary>
public static class ShowChatWin
{
    /// <summary>
    /// Lines the chat show panel holds at most; NewChatWinListShow drops the oldest past it.
    /// </summary>
    public const int MAX_CHAT_SHOW_COUNT = 4;
}
