/// <summary>
/// Window names for the activity windows; ToString() gives the name UIWindowController takes.
/// </summary>
public enum WindowID
{
    ActivityGiftWeekWin,
}
