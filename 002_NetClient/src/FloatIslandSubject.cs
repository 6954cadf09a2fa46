/*
 * Handles a tap on the floating island. If the player's own UGC base cannot be opened yet, it only
 * shows a tip. Otherwise it collects a pending resource when the island flags one. If none is
 * flagged, it queries fight records and opens the record list window once the query succeeds.
 */
using UnityEngine;
using UniRx;

public interface IFloatIsland
{
}

public class FloatIslandSubject : IBuildingHandle, IFloatIsland
{
    public void Execute(BuildingBase _building)
    {
        WorldMapModel worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();

        if (!worldMapModel.IsCanOpenMyselfUgcBase())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ugcBoatUnlockTip"), 200);
            return;
        }

        FloatIsland floatIsland = _building as FloatIsland;

        //有新资源
        if (floatIsland.newResource.Value)
        {
            UGCCultivateModel ugcCultivateModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();

            // Cloud iron is collected first, so a second receivable kind waits for another tap.
            if (ugcCultivateModel.cloudIronReceivable)
            {
                ugcCultivateModel.RequestCollectCastleProduce(null);
            }
            else if (ugcCultivateModel.resourceReceivable)
            {
                ugcCultivateModel.RequestCollectResource(null);
            }
        }
        //有新的战报
        else
        {
            // This branch runs whether or not newRecord is set, so a tap with nothing pending
            // still fetches the records.
            UGCWarModel ugcWarModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCWarModel>();
            ugcWarModel.RequestQueryFightRecords((bool _ok) =>
            {
                if (_ok)
                {
                    UGCRecordListBiz biz = new UGCRecordListBiz();
                    Singleton<UIWindowController>.Instance.OpenWindow(WindowName.UGCRecordListWin.ToString(), biz);
                }
            });
        }
        
    }
}
