/// <summary>
/// 阵营布置里的一个位置
/// The RefPositionForUGC position, what may stand there, the building
/// placed (0 = empty) and, for a barrack, the hero stationed in it (0 = none).
/// </summary>
public class CampUnitData
{
    public int mPosId;
    public BuildType mBuildType;
    public int mBuildingId;
    public int mStationHeroId;
}
