/*
 * Models the tower challenge. Request methods take bool callbacks, while plain getters and
 * read-only properties expose state such as the daily reward, the reset count and the total stars.
 * TowerSweepFlag and TowerStarsRewardsFlag are UniRx ReactiveProperty values, so observers can
 * subscribe to their changes.
 */
using System;
using System.Collections.Generic;
using NetClient;
using UniRx;

public interface ITowerModel
{
    /// <summary> 锁妖塔正在挑战的塔的id </summary>
    /// <returns></returns>
    int GetFightTowerId();

    /// <summary> 设置是否显示正在挑战的锁妖塔 </summary>
    void SetShowFightTower(bool _isShow);

    bool GetShowFightTower();

    void RequestTowerInfo(Action<bool> _callBack);

    int GainDailyReward();

    int GetTomorrowRewardQuality();

    int GetMaxProgressTier();

    void VipRefreshReset(int _oldVipLevel, int _newVipLevel);

    int GetResetCount();

    /// <summary>
    /// The callback is optional and defaults to null, so a fight can be started without one.
    /// </summary>
    void TowerBeginFight(byte _towerId, Action<bool> _callBack = null);

    /// <summary>
    /// A win carries a byte star count plus battle data and a cheat-check list; a loss carries only
    /// battle data.
    /// </summary>
    void TowerFightWin(byte _stars, Action<bool> _callBack, List<PlayerBattleData> _battleData, List<FightDataCheatCheck> _cheatList);

    void TowerFightLose(Action<bool> _callBack, List<PlayerBattleData> _battleData);

    void TowerQueryStarRewards(Action<bool> _callBack);

    void TowerQueryGainStarReward(ushort _star, Action<bool> _callBack);

    void TowerRequireReset(Action<bool> _callBack);

    void TowerRequireSweep(Action<bool> _callBack);

    ReactiveProperty<bool> TowerSweepFlag { get; }

    ReactiveProperty<bool> TowerStarsRewardsFlag { get; }

    ushort TotalStars { get; }

    /// <summary> 获取当前挑战锁妖塔层级 </summary>
    int GetCurrentFightTowerId();

    /// <summary> 获取锁妖塔塔层基础信息 </summary>
    TowerTierInfo[] GetTowerTierInfos();

    /// <summary> 获取扫荡信息 </summary>
    List<TowerResulInfo> GetTowerResulInfoList();

    /// <summary> 根据_index获取星级奖励信息（按照进度条中星星的先后进行index排序） </summary>
    StarRewardInfo GetRewardInfoByIndex(int _index);

}
