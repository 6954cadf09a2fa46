/// <summary>
/// 主城建筑驻防状态
/// None: the building cannot take a garrison; Vacant: no hero stationed;
/// Stationing: heroes stationed, timer running; HadSettled: the timer ran out; Award: the
/// garrison reward is ready to collect.
/// </summary>
public enum BuildingStationState
{
    None = 0,
    Vacant,
    Stationing,
    HadSettled,
    Award,
}
