/// <summary>
/// 军事学院
/// </summary>
public class WarCollege : UnStableBuilding
{
    /// <summary>
    /// Gets all of its upgrade-condition tracking from UnStableBuilding.
    /// </summary>
    public WarCollege(BuildingData _data) : base(_data) { }
}
