/// <summary>
/// 主城建筑驻防状态
/// None and Vacant are one state, a free station (no hero stationed, its mode can be switched):
/// BuildingStationBiz names it None, the building data and the windows Vacant. Stationing: heroes
/// stationed, timer running; HadSettled: the timer ran out; Award: the garrison reward is ready to
/// collect.
/// </summary>
public enum BuildingStationState
{
    None = 0,
    Vacant = None,
    Stationing,
    HadSettled,
    Award,
}
