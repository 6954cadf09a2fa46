/// <summary>
/// A trap kind the player owns for the camp editor, with its config row for its class and level
/// (the trap counterpart of BarrackData).
/// </summary>
public class TrapData : EditableUGCBuilding
{
    public RefTrapForUGC refTrapForUGC;

    public TrapData(BuildType buildType, int buildingClass, int num, int level)
        : base(buildType, buildingClass, num, level)
    {
        refTrapForUGC = RefTrapForUGC.GetRefTrapForUGCByType(buildingClass, level);
    }
}
