/// <summary>
/// The client events a guide step can wait for; the guide manager is told of them through
/// MsgSender.ClientMsgCallBackHandler with the event's argument (for WinOpen, the window's name).
/// </summary>
public enum GuideConditionType
{
    /// <summary> 窗口打开 </summary>
    WinOpen
}
