/*
 * Wraps the tower model from PersistentMgr for the tower window: most properties and requests pass
 * straight to ITowerModel, while the class keeps the current progress tier as a ReactiveProperty
 * plus a static copy. The static OpenTowerWin requests tower data, preloads the tower effects once
 * per run and, on success, opens the tower window with a new TowerBiz, reporting the outcome
 * through a stored one-shot callback. Star reward claims are serialized through a pending star
 * count that clears on success or after reconnect. Reconnecting also re-requests tower data and
 * refreshes the current tier.
 */
using UniRx;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 虎牢关逻辑
/// </summary>
public class TowerBiz : CatBizBase
{
    /// <summary>
    /// Resolved once in the constructor; the properties read it on each access, so they reflect the
    /// model at call time.
    /// </summary>
    ITowerModel towerModel;

    //所有路线的数据
    public TowerTierInfo[] TowerTierInfos
    {
        get
        {
            return towerModel.GetTowerTierInfos();
        }
    }

    public int maxTowerLayer
    {
        get
        {
            return towerModel.GetMaxProgressTier();
        }
    }

    //当前层数信息
    TowerTierInfo currentTowerInfo;

    //当前通关层数
    public ReactiveProperty<ushort> CurrentProgressTowerId;

    /// <summary>
    /// 虎牢关重置次数
    /// </summary>
    public int TowerResetTimes
    {
        get
        {
            return towerModel.GetResetCount();
        }
    }

    /// <summary>
    /// 满星奖励的记录
    /// </summary>
    public List<TowerResulInfo> TowerResulInfoList
    {
        get
        {
            return towerModel.GetTowerResulInfoList();
        }
    }

    #region 挑战战斗覆盖
    /// <summary>
    /// Effect names shared by all instances and preloaded by PreLoadTowerEffect.
    /// </summary>
    public static string passEffect = "E_UI_Tower_1";
    public static string passEffectSelect = "E_UI_Tower_2";
    public static string unPassEffect = "E_UI_Tower_3";
    public static string unPassEffectSelect = "E_UI_Tower_4";
    /// <summary>
    /// Static copy written by SetCurrentTier, shared across instances.
    /// </summary>
    public static int CurrentTowerId;
    #endregion

    public TowerBiz()
    {
        towerModel = PersistentMgr.Instance.GetInterface<ITowerModel>();
        // Starts at 0, below the valid range 1 to RefTower.Tiers, until SetCurrentTier sets it.
        CurrentProgressTowerId = new ReactiveProperty<ushort>(0);
    }

    public BattleTeamBiz GetBattleTeam()
    {
        int _battleTeamId = DungeonTeamIds.Get(EDungeonType.Tower, EDungeonTeamType.Attacker);
        return BattleTeamMgr.Instance.GetBattleTeamBiz(_battleTeamId);
    }

    public bool CheckSweepable()
    {
        TowerTierInfo[] _tempInfos = towerModel.GetTowerTierInfos();
        // Skips the first and last entries and sets the model's sweep flag true at the first tier
        // whose historystar exceeds star (e.g. 3 over 0); otherwise writes false, so each call
        // refreshes the flag.
        for (int i = 1; i < _tempInfos.Length - 1; i++)
        {
            if (_tempInfos[i].historystar > _tempInfos[i].star)
            {
                towerModel.TowerSweepFlag.Value = true;
                return true;
            }
        }
        towerModel.TowerSweepFlag.Value = false;
        return false;
    }

    public void ResetChallenge(Action<bool> _callBack)
    {
        towerModel.TowerRequireReset(_callBack);
    }

    public void TowerSweep(Action<bool> _callBack)
    {
        towerModel.TowerRequireSweep(_callBack);
    }

    public void RefreshInfo(bool _ok = true)
    {
        // Only a successful request updates the tier, but SetShowFightTower(true) runs either way;
        // this is also the callback used after reconnect.
        if (_ok)
        {
            int _tid = towerModel.GetFightTowerId();
            SetCurrentTier(_tid);
        }
        towerModel.SetShowFightTower(true);
    }

    /// <summary>
    /// 根据层数id获取层数信息
    /// </summary>
    public TowerTierInfo GetTowerTierInfo(ushort _towerId)
    {
        // Accepts ids 0 to RefTower.Tiers, capped at 255, and indexes the array by id, so it needs
        // an entry for every id up to Tiers; returns null out of range or when there is no array.
        if (_towerId < 0 || _towerId > RefTower.Tiers || _towerId > byte.MaxValue)
        {
            return null;
        }

        TowerTierInfo _info = null;
        TowerTierInfo[] _infos = towerModel.GetTowerTierInfos();

        if (_infos != null)
            _info = _infos[_towerId];

        return _info;
    }

    /// <summary>
    /// 获取总挂星数
    /// </summary>
    public ushort GetTotalStars()
    {
        return towerModel.TotalStars;
    }

    /// <summary>
    /// 设置当前层数
    /// </summary>
    public void SetCurrentTier(int _towerId)
    {
        // Ids outside 1 to RefTower.Tiers are ignored; setting Value notifies subscribers when the
        // tier changes.
        if (_towerId > 0 && _towerId <= RefTower.Tiers)
        {
            CurrentProgressTowerId.Value = (ushort)_towerId;
            TowerBiz.CurrentTowerId = _towerId;
        }
    }

    /// <summary>
    /// 请求挂星奖励数据
    /// </summary>
    public void TowerQueryStarRewards(Action<bool> _callBack)
    {
        // Combined delegate: the internal handler runs first, then the caller's; a null caller
        // leaves only the internal one.
        Action<bool> _innerCallBack = RequestStarRewardCallBack;
        _innerCallBack += _callBack;
        towerModel.TowerQueryStarRewards(_innerCallBack);
    }

    private void RequestStarRewardCallBack(bool _ok)
    {
        if (_ok)
        {
            //request the tower star data OK.
        }
    }

    public StarRewardInfo GetRewardInfoByIndex(int _index)
    {
        return towerModel.GetRewardInfoByIndex(_index);
    }

    public void TowerQueryGainStarReward(ushort _starNum, Action<bool> _callBack)
    {
        // While a claim is pending, new claims are logged and dropped without calling _callBack.
        if (requestPaddingStarNum != 0)
        {
            CatDebugger.LogError("正在领取...");
            return;
        }
        // Cleared only by a successful reply or by OnAfterReconnected, so after a failed claim
        // further claims are refused until reconnect; a _starNum of 0 does not block later claims.
        requestPaddingStarNum = _starNum;
        ITowerModel _model = PersistentMgr.Instance.GetInterface<ITowerModel>();
        Action<bool> _innerCallBack = GainStarRewardCallBack;
        _innerCallBack += _callBack;
        _model.TowerQueryGainStarReward(_starNum, _innerCallBack);
    }
    int requestPaddingStarNum;

    private void GainStarRewardCallBack(bool _ok)
    {
        if (_ok)
        {
            requestPaddingStarNum = 0;
        }
    }

    /// <summary>
    /// Static, so the preload runs at most once per process.
    /// </summary>
    static bool effectsPreloaded = false;
    static Action<bool> requestTowerInfoOkCallBack;

    public static void OpenTowerWin(Action<bool> _requestTowerInfoOkCallBack = null)
    {

        // A second call before the reply replaces this, so only the latest caller gets a result.
        requestTowerInfoOkCallBack = _requestTowerInfoOkCallBack;
        ITowerModel _model = PersistentMgr.Instance.GetInterface<ITowerModel>();
        _model.RequestTowerInfo(RequestTowerInfoOk);
        if (!effectsPreloaded)
        {
            // Static code has no MonoBehaviour, so CoDelegator hosts the coroutine; the flag is
            // set right after starting it.
            CoDelegator.Instance.StartCoroutine(PreLoadTowerEffect());
            effectsPreloaded = true;
        }
    }

    /// <summary>
    /// Loads one effect per frame to spread the work.
    /// </summary>
    static IEnumerator PreLoadTowerEffect()
    {
        LocalAssetMgr.Instance.PreLoadEffectCtrl(unPassEffectSelect, 1);
        yield return null;
        LocalAssetMgr.Instance.PreLoadEffectCtrl(passEffect, 5);
        yield return null;
        LocalAssetMgr.Instance.PreLoadEffectCtrl(passEffectSelect, 1);
        yield return null;
        LocalAssetMgr.Instance.PreLoadEffectCtrl(unPassEffect, 1);
        yield return null;
    }

    static void RequestTowerInfoOk(bool _ok)
    {
        if (_ok)
        {
            TowerBiz _biz = new TowerBiz();
            // On success the caller hears back only after the window has opened and all other
            // windows are closed; the callback is cleared so it runs once.
            UIWindowController.Instance.OpenWindow(TowerWin.towerWinName, _biz, (win) =>
            {
                UIWindowController.Instance.CloseAllOtherWindow(TowerWin.towerWinName);
                if (requestTowerInfoOkCallBack != null)
                {
                    requestTowerInfoOkCallBack(true);
                    requestTowerInfoOkCallBack = null;
                }
            });
        }
        else
        {
            if (requestTowerInfoOkCallBack != null)
            {
                requestTowerInfoOkCallBack(false);
                requestTowerInfoOkCallBack = null;
            }
        }
    }
    /// <summary>
    /// 是否解锁本功能
    /// </summary>
    public static bool TowerUnlock()
    {
        // Compares the team level with TeamLevelNeed of the function-open record with id 35.
        return CharacterMgr.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(35).TeamLevelNeed;
    }

    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
        // Clearing the pending count lets star claims resume after reconnect.
        requestPaddingStarNum = 0;
        towerModel.RequestTowerInfo(RefreshInfo);
    }

    /// <summary>
    /// 检查塔层红点显示逻辑
    /// </summary>
    public bool CheckRedPoint()
    {
        // Requires the current stage to be a MainStage; otherwise the cast gives null and the next
        // line throws. Returns true if either the sweep or the star-reward red point is set.
        MainStage _stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        var _sweepState = _stage.TowerRedPoint.TowerRedPointSweep.Value;
        var _starsRewardState = _stage.TowerRedPoint.TowerRedPointStarsReward.Value;
        return _sweepState ? true : _starsRewardState;
    }
}
/// <summary>
/// 层数信息
/// </summary>
public class TowerTierInfo
{
    public ushort id;
    public ushort star;
    /// <summary>
    /// Compared with star in CheckSweepable; a higher historystar makes the tower sweepable.
    /// </summary>
    public ushort historystar;
    public bool inLock;
    public RefTower refTower;
}

/// <summary>
/// 满星奖励的记录
/// </summary>
public struct TowerResulInfo
{
    public int id;
    public int star;
    public NetClient.GainItemBatch item;

    public TowerResulInfo(int _id, int _star, NetClient.GainItemBatch _item)
    {
        id = _id;
        star = _star;
        item = _item;
    }
}

public class StarRewardInfo
{
    public int starNum;
    public bool gained;
    public RefTowerStarReward refTowerStarReward;
}
