/*
 * Opens the melee lobby only after a successful scene query: OpenTabgledWarfareWin requests the
 * stats, then parses the schedule and opens TangledWarfareWin synchronously with a new biz. The
 * window later asks GetRankEnable whether its rank button may open the leaderboard.
 */
using UnityEngine;
using System;

public class TangledWarfareWinBiz : CatBizBase
{
    /// <summary>
    /// 开启TangledWarfareWin 前置调用
    /// </summary>
    public static void OpenTabgledWarfareWin(System.Action callBack = null)
    {
        TangledWarfareModel _model = Singleton<PersistentMgr>.Instance.GetInterface<TangledWarfareModel>();
        //拿数据
        _model.Send_FreePvPQueryScene((_ok) =>
        {
            // On a false reply the window is not opened and callBack is never invoked.
            if (_ok)
            {
                _model.InitConfig();
                TangledWarfareWinBiz _biz = new TangledWarfareWinBiz();
                TangledWarfareWin _win = Singleton<UIWindowController>.Instance.OpenWindowSync("TangledWarfareWin",_biz) as TangledWarfareWin;
                if (null != callBack)
                {
                    callBack();
                }
            }
        });
    }

    public bool IsTangledWarfareOpened()
    {
        return false;
    }

    public TangledWarfareWinBiz.E_RankStatu GetRankEnable()
    {
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        // A stage that is not a MainStage counts as a locked building, so outside it the result is
        // always BuildingLock.
        if (null == mainStage || false == mainStage.MainCityBiz.GetBuildingBiz(BuildingType.Rank).isUnLocked)
        {
            return TangledWarfareWinBiz.E_RankStatu.BuildingLock;
        }
        RefFunctionOpen _ref = RefFunctionOpen.GetRefData((int)(FunctionOpenType.f_FreePvP));
        // A team level equal to TeamLevelNeed passes.
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < _ref.TeamLevelNeed)
        {
            return TangledWarfareWinBiz.E_RankStatu.FuncClosed;
        }
        return TangledWarfareWinBiz.E_RankStatu.Ok;
    }

    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
    }

    protected override void OnDispose()
    {
        base.OnDispose();      
    }

    public enum E_RankStatu
    {
        /// <summary>
        /// 排行榜开启
        /// </summary>
        Ok,
        /// <summary>
        /// 排行榜建筑未解锁
        /// </summary>
        BuildingLock,
        FuncClosed,
    }

}
