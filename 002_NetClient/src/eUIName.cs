/// <summary>
/// Window names for the guild windows; ToString() gives the name UIWindowController takes.
/// </summary>
public enum eUIName
{
    AwardReceiveWin,
}
