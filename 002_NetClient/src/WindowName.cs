/// <summary>
/// Window names for the building subjects; ToString() gives the name UIWindowController takes.
/// </summary>
public enum WindowName
{
    MainWin,
    ResourceWin,
    ActivityWin,
    GeneralRankWin,
    GeneralShopWin,
    UGCRecordListWin,
}
