/// <summary>
/// Window names for the equipment windows; ToString() gives the name UIWindowController takes.
/// </summary>
public enum WinNames
{
    HeroEquipWin,
    EquipRefineWin,
    ItemAcquiringWayWin,
}
