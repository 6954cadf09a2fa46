using System.Collections.Generic;

/// <summary>
/// 自建小地图逻辑
/// The actors the camp battle model has collected for the map, by side and kind.
/// </summary>
public class UGCMapBiz : CatBizBase
{
    private ICampBattleInterface mCampModel;

    public UGCMapBiz()
    {
        mCampModel = Singleton<PersistentMgr>.Instance.GetInterface<ICampBattleInterface>();
    }

    public Dictionary<UGCActorType, List<ActorInfo>> GetUGCMapActorInfoDict()
    {
        return mCampModel.GetUGCMapActorInfoDict();
    }

    public void ClearUGCMapActorInfoDict()
    {
        mCampModel.ClearUGCMapActorInfoDict();
    }
}
