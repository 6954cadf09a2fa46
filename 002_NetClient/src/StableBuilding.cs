/// <summary>
/// 主城固定建筑
/// </summary>
public class StableBuilding : BuildingBase
{
    /// <summary>
    /// Adds nothing to BuildingBase.
    /// </summary>
    public StableBuilding(BuildingData _data) : base(_data)
    {

    }
}
