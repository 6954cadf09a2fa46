/// <summary>
/// 主线界面地区类型
/// </summary>
public enum MainStageAreaType
{
    /// <summary>
    /// Only two areas are defined.
    /// </summary>
    AirShip = 0,
    
    WorldMap = 1
}
