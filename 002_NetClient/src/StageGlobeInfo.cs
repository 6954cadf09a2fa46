/// <summary>
/// The stage-wide settings of the net battle being played.
/// </summary>
public class StageGlobeInfo
{
    public static readonly StageGlobeInfo instance = new StageGlobeInfo();

    public StageGlobeParam getGlobeParam()
    {
        return new StageGlobeParam(Singleton<NetBattleMgr>.Instance.GetRefNetBattleSeting());
    }
}
