/// <summary>
/// Names of the windows the floating island view opens and closes, as UIWindowController takes
/// them (the prefab is "Win_" + name less "Win").
/// </summary>
public static class GameWindowType
{
    public const string MainWin = "MainWin";
    public const string ResourceWin = "ResourceWin";
    public const string FloatIslandInfoWin = "FloatIslandInfoWin";
    public const string FloatIslandUpgradeWin = "FloatIslandUpgradeWin";
    public const string BuildingStationWin = "BuildingStationWin";
    public const string UGCBuildingTrapWin = "UGCBuildingTrapWin";
    public const string UGCBuildingCardWin = "UGCBuildingCardWin";
    public const string UGCUpgradeWin = "UGCUpgradeWin";
}
