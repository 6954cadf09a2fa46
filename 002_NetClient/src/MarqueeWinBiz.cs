/// <summary>
/// Backs a marquee with chat data: GetSysChat takes the next system chat, and ContinueShow reports
/// whether any remain.
/// </summary>
public class MarqueeWinBiz : CatBizBase
{
    IChatData iChatData;

    public MarqueeWinBiz(IChatData _iChatData)
    {
        this.iChatData = _iChatData;
    }

    public ChatData GetSysChat()
    {
        return this.iChatData.GetNextSysChat();
    }

    public bool ContinueShow()
    {
        return this.iChatData.GetSysList().Count > 0;
    }
}
