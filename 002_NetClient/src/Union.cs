/// <summary>
/// 公会外交官
/// </summary>
public class Union : UnStableBuilding
{
    /// <summary>
    /// Gets all of its upgrade-condition tracking from UnStableBuilding.
    /// </summary>
    public Union(BuildingData _bData) : base(_bData) { }
}
