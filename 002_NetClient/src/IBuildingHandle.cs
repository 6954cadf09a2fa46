/// <summary>
/// Lets a handler run one action against a given BuildingBase.
/// </summary>
public interface IBuildingHandle
{
    void Execute(BuildingBase _building);
}
