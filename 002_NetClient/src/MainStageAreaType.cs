/// <summary>
/// 主线界面地区类型
/// </summary>
public enum MainStageAreaType
{
    /// <summary>
    /// Only two areas are defined.
    /// </summary>
    AirShip = 0,
    
    WorldMap = 1,

    /// <summary>
    /// Named by WorldMapBiz (no area yet), WorldCameraController (in battle) and
    /// CrossFadeExample (chapter map, UGC overlook); no area switch sets them, so tests against
    /// them stay false.
    /// </summary>
    None = -1,
    Battle = 2,
    ChapterMap = 3,
    UGCOverLook = 4,
}
