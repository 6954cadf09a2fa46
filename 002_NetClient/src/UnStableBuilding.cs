/*
 * Tracks whether a leveled building may be upgraded and publishes the result as the upgradable
 * flag and the red-point state. Each time the building's level changes, OnBuildingLevelChange
 * drops its previous subscriptions. It then subscribes to the upgrading flag, the team level and
 * three currency counts, plus a prerequisite building's level when the rank data names one. Each
 * handler updates one stored condition and then calls CheckUpgradable, which combines them all.
 */
using UniRx;
using System;
using System.Collections.Generic;
/// <summary>
/// 有切换等级状态的建筑。
/// </summary>
public class UnStableBuilding : BuildingBase
{
    /// <summary>
    /// One flag per requirement of the current rank. Each flag is rewritten by its own handler, and
    /// CheckUpgradable reads them together.
    /// </summary>
    private bool conditionTeamLv = false;
    private bool conditionLimitBuildingLv = false;
    private bool conditionGold = false;
    private bool conditionDiamond = false;
    private bool conditionCrystal = false;

    /// <summary>
    /// Rank data for the building's current level. It is reloaded on each level change below the
    /// maximum and is read by every condition handler.
    /// </summary>
    protected RefNormalBuildingRank buildingRankInfo;

    /// <summary>
    /// Subscriptions for the current level. They are disposed and rebuilt on every level change, so
    /// handlers from an earlier rank stop firing.
    /// </summary>
    private List<IDisposable> subscribe = new List<IDisposable>();

    /// <summary>
    /// 是否允许升级
    /// </summary>
    public ReactiveProperty<bool> upgradable { get; private set; }

    /// <summary>
    /// 是否允许驻扎。 
    /// </summary>
    public ReactiveProperty<bool> stationable { get; private set; }

    public UnStableBuilding(BuildingData _data) :
        base(_data)
    {
        upgradable = new ReactiveProperty<bool>(false);
        stationable = new ReactiveProperty<bool>(false);
        _data.level.Subscribe(x => OnBuildingLevelChange(x));
    }

    ~UnStableBuilding()
    {
    }

    public override void OpenFunctionList()
    {
        base.OpenFunctionList();
    }

    protected virtual void OnBuildingLevelChange(int _level)
    {
        UGUITool.DisposeSubscribeList(subscribe);
        if (_level >= buildingInfo.MaxLevel)//达到最大等级
        {
            // At max level there is no next rank to check, so all conditions are cleared and
            // upgradable becomes false.
            conditionTeamLv = conditionLimitBuildingLv = conditionGold = conditionDiamond = conditionCrystal = false;
            CheckUpgradable();
        }
        else
        {
            int rankkey = CatMathUtil.GetBuildingRankKey(buildingData.buildingId, _level);
            buildingRankInfo = RefNormalBuildingRank.GetRefData(rankkey);
            // A UniRx ReactiveProperty sends its current value to a new subscriber at once, so
            // each condition is filled in here instead of waiting for the next change.
            subscribe.Add(buildingData.isUpgrading.Subscribe(x => OnUpgradingStateChange(x)));
            subscribe.Add(Singleton<CharacterMgr>.Instance.TeamLevel.Subscribe(x => OnTeamLevelChange(x)));
            subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe(x => OnGlodChange(x)));
            subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x => OnDiamondChange(x)));
            subscribe.Add(Singleton<CurrencyMgr>.Instance.CrystalCount.Subscribe(x => OnCrystalChange(x)));

            // A LimitBuildingId of zero or less means no prerequisite building;
            // conditionLimitBuildingLv is then treated as met.
            if (buildingRankInfo.LimitBuildingId > 0)
            {
                BuildingData limitedBuildingData = mainCityModel.GetBuildingData((BuildingType)buildingRankInfo.LimitBuildingId);
                subscribe.Add(limitedBuildingData.level.Subscribe(x => OnLimitedBuildingLevelChange(x)));
            }
            else
            {
                conditionLimitBuildingLv = true;
                CheckUpgradable();
            }
        }
    }

    private void OnUpgradingStateChange(bool _isUpgrading)
    {
        CheckUpgradable();
    }

    private void OnTeamLevelChange(int _level)
    {
        conditionTeamLv = _level >= buildingRankInfo.TeamLevelNeed;
        CheckUpgradable();
    }

    private void OnLimitedBuildingLevelChange(int _level)
    {
        conditionLimitBuildingLv = _level >= buildingRankInfo.LimitBuildingLevel;
        CheckUpgradable();
    }

    private void OnGlodChange(int _count)
    {
        conditionGold = _count >= buildingRankInfo.GoldCost;
        CheckUpgradable();
    }

    private void OnDiamondChange(int _count)
    {
        conditionDiamond = _count >= buildingRankInfo.DiamondCost;
        CheckUpgradable();
    }

    private void OnCrystalChange(int _count)
    {
        conditionCrystal = _count >= buildingRankInfo.CrystalCost;
        CheckUpgradable();
    }

    /// <summary>
    /// 检查是否达到升级条件。
    /// </summary>
    private void CheckUpgradable()
    {
        bool maxLevel = buildingData.level.Value >= buildingInfo.MaxLevel;
        bool conditionResource = conditionGold && conditionDiamond && conditionCrystal;

        // Any blocking state forces false: upgrading, max level, or an unmet team or prerequisite
        // level. Otherwise all three currencies must cover the cost. Example: GoldCost 500 with
        // 400 gold leaves conditionGold false, so upgradable is false.
        upgradable.Value = buildingData.isUpgrading.Value || maxLevel || !conditionTeamLv || !conditionLimitBuildingLv ? false : conditionResource;

        // The red point shows only for an unlocked building that can upgrade now.
        redpointState.Value = isUnLocked && upgradable.Value;
    }
}
