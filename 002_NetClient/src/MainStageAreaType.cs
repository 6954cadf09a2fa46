/// <summary>
/// 主线界面地区类型
/// </summary>
public enum MainStageAreaType
{
    AirShip = 0,
    
    WorldMap = 1,

    /// <summary>
    /// No area yet, in battle, the chapter map and the UGC overlook: the current area is compared
    /// with them, and no area switch sets them.
    /// </summary>
    None = -1,
    Battle = 2,
    ChapterMap = 3,
    UGCOverLook = 4,
}
