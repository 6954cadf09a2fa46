/// <summary>
/// Building entry that also looks up its barrack reference row by building class and level when
/// constructed.
/// </summary>
public class BarrackData : EditableUGCBuilding
{
    public RefBarrackForUGC refBarrackForUGC;

    public BarrackData(BuildType buildType, int buildingClass, int num, int level)
        : base(buildType, buildingClass, num, level)
    {
        refBarrackForUGC = RefBarrackForUGC.GetRefBarrackForUGCByType(buildingClass, level);
    }
}
