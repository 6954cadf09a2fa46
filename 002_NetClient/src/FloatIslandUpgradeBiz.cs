/*
 * Tracks whether a floating-island building may be upgraded and sends upgrade or fast-upgrade
 * requests. Each level change reloads the rank data for the current and next levels and
 * recalculates five conditions: team level, level of a required building, gold, diamond and
 * crystal. The currency conditions follow live subscriptions. RequestUpGrade checks the conditions
 * in that order, sends the player to a paid fast upgrade if another building is already upgrading,
 * and otherwise calls the network interface, whose reply runs the stored callback.
 * DisposeSubscribe ends every subscription.
 */
using System;
using UnityEngine;
using UniRx;
using System.Collections.Generic;
public class FloatIslandUpgradeBiz : CatBizBase
{
    IMainCityData iMainCityData;
    IMainCityNetWork iMainCityNet;

    /// <summary>
    /// Hold the latest caller's callback; a newer request replaces an older one before the reply
    /// arrives.
    /// </summary>
    System.Action upgradeCallBack;
    System.Action fastUpgradeCallBack;
    int fastUpgradeCostRef;

    IDisposable levelSubscribe;
    List<IDisposable> conditionSubscribe;

    BuildingData bData;
    public BuildingData BData { get { return bData; } }

    RefBuildingInfo buildingInfo;
    public RefBuildingInfo BuildingInfo { get { return buildingInfo; } }

    RefNormalBuildingRank buildingRankInfo;
    public RefNormalBuildingRank BuildingRankInfo { get { return buildingRankInfo; } }


    private RefFloatIslandRank floatIsLandRankInfoNow;
    public RefFloatIslandRank FloatIsLandRankInfoNow { get { return floatIsLandRankInfoNow; } }

    public RefProductBuildingRank ProduceRankInfo { get; private set; }

    private RefFloatIslandRank floatIsLandRankInfoNext;
    public RefFloatIslandRank FloatIsLandRankInfoNext { get { return floatIsLandRankInfoNext; } }

    public RefProductBuildingRank NextProduceRankInfo { get; private set; }

    /// <summary>
    /// Stops at MaxLevel: level 4 of 5 gives 5, and level 5 also gives 5.
    /// </summary>
    public int NextLevel { get { return Mathf.Clamp( bData.Level.Value + 1, 0, buildingInfo.MaxLevel); } }

    /// <summary>
    /// In order: team level, required building level, gold, diamond, crystal; all start false until
    /// OnLevelChange sets them.
    /// </summary>
    public ReactiveProperty<bool> Condition01 { get; private set; }
    public ReactiveProperty<bool> Condition02 { get; private set; }
    public ReactiveProperty<bool> Condition03 { get; private set; }
    public ReactiveProperty<bool> Condition04 { get; private set; }
    public ReactiveProperty<bool> Condition05 { get; private set; }

    public FloatIslandUpgradeBiz(BuildingData _bData)
    {
        bData = _bData;
        iMainCityData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
        iMainCityNet = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityNetWork>();

        buildingInfo = RefBuildingInfo.GetRefData(bData.BuildingId);

        conditionSubscribe = new List<IDisposable>();

        Condition01 = new ReactiveProperty<bool>(false);
        Condition02 = new ReactiveProperty<bool>(false);
        Condition03 = new ReactiveProperty<bool>(false);
        Condition04 = new ReactiveProperty<bool>(false);
        Condition05 = new ReactiveProperty<bool>(false);

        // The rank info and conditions are filled only by OnLevelChange, so they are valid once
        // Level has published a value.
        levelSubscribe = BData.Level.Subscribe((x) => { OnLevelChange(x); });
    }

    public void DisposeSubscribe()
    {
        levelSubscribe.Dispose();
        UGUITool.DisposeSubscribeList(conditionSubscribe);
    }

    /// <summary>
    /// Shows the tip for the first failing condition and returns false. It returns true only when
    /// the upgrade request is actually sent.
    /// </summary>
    public bool RequestUpGrade(System.Action _callBack)
    {
        upgradeCallBack = _callBack;

        if (Condition01.Value == false)
        {
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("BuildingUpgradeComeShortOfTeamLevel"), buildingRankInfo.TeamLevelNeed), 200f, 1f);
            return false;
        }

        if (Condition02.Value == false)
        {
            RefBuildingInfo buildingInfo = RefBuildingInfo.GetRefData(buildingRankInfo.LimitBuildingId);
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("BuildingUpgradeComeShortOfBuildingLevel"), GameMessage.GetLang(buildingInfo.Name), buildingRankInfo.LimitBuildingLevel), 200f, 1f);
            return false;
        }

        if (Condition03.Value == false)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BuildingUpgradeComeShortOfGlod"), 200f, 1f);
            return false;
        }

        if (Condition04.Value == false)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BuildingUpgradeComeShortOfDiamond"), 200f, 1f);
            return false;
        }

        if (Condition05.Value == false)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BuildingUpgradeComeShortOfCrystal"), 200f, 1f);
            return false;
        }


        // Only one building may upgrade at a time; the first one found upgrading is offered for a
        // fast finish instead.
        List<BuildingData> all = iMainCityData.GetAllBuildingData();

        BuildingData upgradingBuilding = null;
        for (int i = 0; i < all.Count; i++)
        {
            if (all[i].IsUpgrading.Value == true)
            {
                upgradingBuilding = all[i];
                break;
            }
        }

        if (upgradingBuilding != null)
        {
            

            RequestFastUpGrade(upgradingBuilding.BuildingId, () =>
            {
                RefBuildingInfo buildingInfo = RefBuildingInfo.GetRefData(upgradingBuilding.BuildingId);
                GameMessage.TipsMessage(string.Format(GameMessage.GetLang("BuildingUpgradeSucceedTip"), GameMessage.GetLang(buildingInfo.Name), upgradingBuilding.Level.Value), 200f, 1f);
            });

            // Returns false even though the fast-upgrade dialog was shown, because this building's
            // upgrade was not sent.
            return false;
        }

        iMainCityNet.RequestBuildingUpgrade((ushort)bData.BuildingId, OnUpgradeCallBack);
        return true;
    }

    /// <summary>
    /// Opens a confirm box priced from the remaining time; one button does nothing and the other
    /// runs FastUpGrade. It always returns 0.
    /// </summary>
    public int RequestFastUpGrade(int _buildingId, System.Action _callBack)
    {
        fastUpgradeCallBack = _callBack;

        int cost = CalCulFastUpGradeCost(_buildingId);

        RefBuildingInfo buildingInfo = RefBuildingInfo.GetRefData(_buildingId);

        string content = string.Empty;
        // A cost of zero switches to the free-finish wording.
        if (cost == 0)
        {
            content = string.Format(GameMessage.GetLang("BuildingFastUpGradeFreeTip"),GameMessage.GetLang(buildingInfo.Name));
        } else
        {
            content = string.Format(GameMessage.GetLang("BuildingFastUpGradeTip"), CalCulFastUpGradeCost(_buildingId), GameMessage.GetLang(buildingInfo.Name));
        }
       
        GameMessage.ConfirmCancelBox(content, GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), () => { }, () => { FastUpGrade(_buildingId); }, string.Empty, false);
        return 0;
    }

    public bool FastUpGrade(int _buildingId)
    {

        fastUpgradeCostRef = CalCulFastUpGradeCost(_buildingId);
        // Compares diamonds against the cost worked out again at confirm time, so the remaining
        // time at that moment sets the price.
        if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond) < fastUpgradeCostRef)
        {
            //Diamond not enough
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("CurrencyNotEnough"), ItemType.Diamond), 200f, 1f);
            return false;
        }

        iMainCityNet.RequestFastBuildingUpgrade((ushort)_buildingId, OnFastUpgradeCallBack);

        return true;
    }


    public int CalCulFastUpGradeCost(int _buildingId)
    {
        // The remaining time is cut to an int before BuildingUpgradeBiz turns it into a diamond
        // cost.
        int time = (int)(iMainCityData.GetBuildingData((BuildingType)_buildingId).UpgradeRemainTime.Value);

        int cost = BuildingUpgradeBiz.CalcFastUpgradeCost(time);

        return cost;
    }

    /// <summary>
    /// Icons for traps unlocked at the next island level, in table order, looked up through the ME
    /// UGC item.
    /// </summary>
    public List<string> QueryUnLockTrapIon()
    {
        List<string> trapIconList = new List<string>();

        IUGCMapInterface iUGCMap = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>();
        BoUGCItem boUGCItem = iUGCMap.GetBoUGCItem(BoUGCItemType.ME);
       
        int trapId = 0;
        for (int i = 0; i < floatIsLandRankInfoNext.TrapUnLockList.Count; i++)
        {
            trapId = floatIsLandRankInfoNext.TrapUnLockList[i];
            trapIconList.Add(boUGCItem.GetTrapById(trapId).GetRefData().trapIcon);
        }


        return trapIconList;
    }

    /// <summary>
    /// Like the trap query, but for the monster cards unlocked at the next level.
    /// </summary>
    public List<string> QueryUnLockMonsterCardIcon()
    {
        List<string> cardIconList = new List<string>();

        IUGCMapInterface iUGCMap = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>();
        BoUGCItem boUGCItem = iUGCMap.GetBoUGCItem(BoUGCItemType.ME);

        int cardId = 0;
        for (int i = 0; i < floatIsLandRankInfoNext.CardUnLockList.Count; i++)
        {
            cardId = floatIsLandRankInfoNext.CardUnLockList[i];
            cardIconList.Add(boUGCItem.GetCardById(cardId).GetRefData().cardIcon);
        }

        return cardIconList;
    }

    /// <summary>
    /// Like the trap query, but for the global skills unlocked at the next level.
    /// </summary>
    public List<string> QueryUnLockGlobalSkillIcon()
    {
        List<string> skillIconList = new List<string>();

        IUGCMapInterface iUGCMap = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>();
        BoUGCItem boUGCItem = iUGCMap.GetBoUGCItem(BoUGCItemType.ME);

        int cardId = 0;
        for (int i = 0; i < floatIsLandRankInfoNext.GlobalSkillUnLockList.Count; i++)
        {
            cardId = floatIsLandRankInfoNext.GlobalSkillUnLockList[i];
            skillIconList.Add(boUGCItem.GetGlobalSkillById(cardId).GetRefData().Icon);
        }

        return skillIconList;
    }


    void OnUpgradeCallBack()
    {
        if (upgradeCallBack != null)
        {
            upgradeCallBack();
        }
    }

    /// <summary>
    /// Runs the caller's callback first, then broadcasts BuildingUpgradeComplete with the building
    /// id.
    /// </summary>
    void OnFastUpgradeCallBack(int _buildingId, int _level)
    {
        if (fastUpgradeCallBack != null)
        {
            fastUpgradeCallBack();
        }

        MsgSender.SendMsg(SendType.BuildingUpgradeComplete, _buildingId);
    }

    /// <summary>
    /// Reloads rank data for the current level and NextLevel. At max level both lookups use the
    /// same level.
    /// </summary>
    void OnLevelChange(int _level)
    {

        int buildingId = CatMathUtil.GetBuildingRankKey(bData.BuildingId, bData.Level.Value);
        buildingRankInfo = RefNormalBuildingRank.GetRefData(buildingId);
        ProduceRankInfo = RefProductBuildingRank.GetRefData(buildingId);

        buildingId = CatMathUtil.GetBuildingRankKey(bData.BuildingId, NextLevel);
        NextProduceRankInfo = RefProductBuildingRank.GetRefData(buildingId);

        floatIsLandRankInfoNow = RefFloatIslandRank.GetRefData(_level);
        floatIsLandRankInfoNext = RefFloatIslandRank.GetRefData(NextLevel);

        BuildingData limitBuildingData = iMainCityData.GetBuildingData((BuildingType)buildingRankInfo.LimitBuildingId);

        // If the required building is missing, level 1 is assumed, so a requirement of 1 passes
        // and 2 fails.
        int cLevel = 1;
        if (limitBuildingData != null)
        {
            cLevel = limitBuildingData.Level.Value;
        }

        // Old currency subscriptions are disposed first so handlers don't pile up with each level
        // change.
        UGUITool.DisposeSubscribeList(conditionSubscribe);

        Condition01.Value = Singleton<CharacterMgr>.Instance.TeamLevel.Value >= buildingRankInfo.TeamLevelNeed ? true : false;
        Condition02.Value = cLevel >= buildingRankInfo.LimitBuildingLevel ? true : false;

        // The currency handlers compare against buildingRankInfo, which is already updated above,
        // so the thresholds match the new level.
        conditionSubscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe((x) => { OnGlodCountChange(x); }));
        conditionSubscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe((x) => { OnDiamondCountChange(x); }));
        conditionSubscribe.Add(Singleton<CurrencyMgr>.Instance.CrystalCount.Subscribe((x) => { OnCrystalCountChange(x); }));

    }

    void OnGlodCountChange(int _count)
    {
        Condition03.Value = _count >= buildingRankInfo.GoldCost;
    }

    void OnDiamondCountChange(int _count)
    {
        Condition04.Value = _count >= buildingRankInfo.DiamondCost;
    }

    void OnCrystalCountChange(int _count)
    {
        Condition05.Value = _count >= buildingRankInfo.CrystalCost;
    }

}
