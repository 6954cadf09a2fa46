/*
 * Tracks whether one building can be upgraded and sends upgrade requests. Five reactive flags hold
 * the upgrade conditions. A subscription to the building's level reloads the current and next rank
 * entries and recomputes the flags, and currency subscriptions keep the last three current.
 * CheckUpgradable reports the first failing flag. RequestUpGrade either starts a normal upgrade
 * or, while some building is already upgrading, offers a speed-up of that building. OnDispose
 * drops every subscription.
 */
using System;
using System.Collections.Generic;
using UniRx;

/// <summary>
/// 建筑升级逻辑
/// </summary>
public class BuildingUpgradeBiz: CatBizBase
{
	/// <summary>
	/// Each field holds the caller's callback until the network reply arrives, and a newer request
	/// replaces it.
	/// </summary>
	System.Action upGradeCallBack;
	System.Action fastUpgradeCallBack;
	IMainCityData mainCityData;
	IMainCityNetWork mainCityNet;
	BuildingData m_BuildingData = null;
	RefBuildingInfo m_BuildingInfo = null;
	RefNormalBuildingRank m_RankInfo = null;
	RefNormalBuildingRank m_NextRankInfo = null;
	RefNormalBuildingRank m_MaxRankInfo = null;
	/// <summary>
	/// Each condition flag starts false and is recomputed by OnBuildingLevelChange or by a currency
	/// handler.
	/// </summary>
	ReactiveProperty<bool> m_UpGradeCondition01 = null;
	ReactiveProperty<bool> m_UpGradeCondition02 = null;
	ReactiveProperty<bool> m_UpGradeCondition03 = null;
	ReactiveProperty<bool> m_UpGradeCondition04 = null;
	ReactiveProperty<bool> m_UpGradeCondition05 = null;
	/// <summary>
	/// The currency subscriptions for the current rank are rebuilt on each level change.
	/// </summary>
	List<IDisposable> subscribe = new List<IDisposable> ();
	IDisposable levelSubscribe = null;

	/// <summary>
	/// 构造函数
	/// </summary>
	public BuildingUpgradeBiz (BuildingData _data)
	{
		buildingData = _data;
		mainCityData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData> ();
		mainCityNet = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityNetWork> ();
		buildingInfo = RefBuildingInfo.GetRefData (buildingData.buildingId);
		// Only the max-level entry is loaded here; the current and next entries come from the
		// level handler.
		int key = CatMathUtil.GetBuildingRankKey (buildingData.buildingId, buildingInfo.MaxLevel);
		maxRankInfo = RefNormalBuildingRank.GetRefData (key);
        
		// The flags must exist before the level subscription below. UniRx emits the current level
		// at once, and the handler writes into these flags.
		upGradeCondition01 = new ReactiveProperty<bool> (false);
		upGradeCondition02 = new ReactiveProperty<bool> (false);
		upGradeCondition03 = new ReactiveProperty<bool> (false);
		upGradeCondition04 = new ReactiveProperty<bool> (false);
		upGradeCondition05 = new ReactiveProperty<bool> (false);
        levelSubscribe = buildingData.level.Subscribe (OnBuildingLevelChange);
	}

	/// <summary>
	/// 升级所需数据
	/// </summary>
	public BuildingData buildingData {
		get { return m_BuildingData; }
		private set { m_BuildingData = value; }
	}

	/// <summary>
	/// 建筑配置表数据
	/// </summary>
	public RefBuildingInfo buildingInfo {
		get { return m_BuildingInfo; }
		private set { m_BuildingInfo = value; }
	}

	/// <summary>
	/// 建筑当前rank数据
	/// </summary>
	public RefNormalBuildingRank rankInfo {
		get { return m_RankInfo; }
		private set { m_RankInfo = value; }
	}

	/// <summary>
	/// 建筑下一级rank数据
	/// </summary>
	public RefNormalBuildingRank nextRankInfo {
		get { return m_NextRankInfo; }
		private set { m_NextRankInfo = value; }
	}

	/// <summary>
	/// 建筑满级rank数据
	/// </summary>
	public RefNormalBuildingRank maxRankInfo {
		get { return m_MaxRankInfo; }
		private set { m_MaxRankInfo = value; }
	}

	/// <summary>
	/// 升级条件1：玩家等级
	/// </summary>
	public ReactiveProperty<bool> upGradeCondition01 {
		get { return m_UpGradeCondition01; }
		private set { m_UpGradeCondition01 = value; }
	}

	/// <summary>
	/// 升级条件2：限制建筑等级
	/// </summary>
	public ReactiveProperty<bool> upGradeCondition02 {
		get { return m_UpGradeCondition02; }
		private set { m_UpGradeCondition02 = value; }
	}

	/// <summary>
	/// 升级条件3：金币
	/// </summary>
	public ReactiveProperty<bool> upGradeCondition03 {
		get { return m_UpGradeCondition03; }
		private set { m_UpGradeCondition03 = value; }
	}

	/// <summary>
	/// 升级条件4：钻石
	/// </summary>
	public ReactiveProperty<bool> upGradeCondition04 {
		get { return m_UpGradeCondition04; }
		private set { m_UpGradeCondition04 = value; }
	}

	/// <summary>
	/// 升级条件5：水晶
	/// </summary>
	public ReactiveProperty<bool> upGradeCondition05 {
		get { return m_UpGradeCondition05; }
		private set { m_UpGradeCondition05 = value; }
	}

	/// <summary>
	/// 建筑下一级等级
	/// </summary>
	public int NextLevel {
		// The value is clamped to 1..MaxLevel. Level 0 gives 1. With a MaxLevel of 10, level 10
		// gives 10, so nextRankInfo then equals rankInfo.
		get { return UnityEngine.Mathf.Clamp(buildingData.level.Value + 1, 1, buildingInfo.MaxLevel); }
	}

	/// <summary>
	/// 检查建筑是否可以升级
	/// </summary>
	public bool CheckUpgradable (out int _errorId)
	{
		bool ret = true;
		_errorId = 0;
		// The checks run in order, so only the first failing one is reported. With enough team
		// level and limit level but too little gold, the result is false with error id 3. When all
		// pass, the result is true with id 0.
		if (!upGradeCondition01.Value) {
			_errorId = 1;
			ret = false;
		} else if (!upGradeCondition02.Value) {
			_errorId = 2;
			ret = false;
		} else if (!upGradeCondition03.Value) {
			_errorId = 3;
			ret = false;
		} else if (!upGradeCondition04.Value) {
			_errorId = 4;
			ret = false;
		} else if (!upGradeCondition05.Value) {
			_errorId = 5;
			ret = false;
		}

		return ret;
	}

	/// <summary>
	/// 建筑升级
	/// </summary>
	public void RequestUpGrade (System.Action _callBack)
	{
        BuildingData data = null;
		// While any building is upgrading, the request becomes a speed-up offer for that building,
		// whose id may differ from this one. In that branch _callBack is not stored.
		if (mainCityData.TryGetUpgradingBuilding (out data)) {
			RefBuildingInfo info = RefBuildingInfo.GetRefData (data.buildingId);

            System.Action tempFastUpgradeCallBack = () => {
                GameMessage.TipsMessage(GameMessage.GetLang("BuildingUpgradeSucceedTip", new object[] { GameMessage.GetLang(info.Name), data.level.Value }), 200);
            };

            int dia = CalCulateFastUpGradeCost (data.buildingId);
            // A zero cost shows the free wording and passes no cost lists to the confirm box.
            // Otherwise, diamonds are listed with that amount.
            bool _free = dia == 0;
            string costConfirmStr;
            if (_free) {
                costConfirmStr = GameMessage.GetLang ("BuildingFastUpGradeFreeTip", new object[] {
                    GameMessage.GetLang (info.Name),
                });
            } else {
                costConfirmStr = GameMessage.GetLang ("BuildingFastUpGradeTip", new object[] {
                    GameMessage.GetLang (info.Name),
                });
            }
            GameMessage.CostConfirmCancelBox (
                            costConfirmStr,
                            () =>
                            {                      // cancel
                            },
                            () =>
                            {                      // confirm
                                RequestFastUpGrade(data.buildingId, tempFastUpgradeCallBack);
                            },
                            _free ? null : new List<int> { (int)RoleAttributeType.diamond },
                            _free ? null : new List<int> { dia });
        } else {
			// In this branch the callback is kept, and it runs from OnBuildingUpgradeCallBack once
			// the network layer calls back.
			upGradeCallBack = _callBack;
			mainCityNet.RequestBuildingUpgrade ((ushort)buildingData.buildingId, OnBuildingUpgradeCallBack);
		}
	}

	/// <summary>
	/// 建筑快速升级
	/// </summary>
	public void RequestFastUpGrade (int _buildingId, System.Action _callBack)
	{
		fastUpgradeCallBack = _callBack;
		mainCityNet.RequestFastBuildingUpgrade ((ushort)_buildingId, FastUpgradeCallBack);
	}

	/// <summary>
	/// 计算快速升级的花费
	/// </summary>
	public int CalCulateFastUpGradeCost (int _buildingId)
	{
		// The cost in diamonds is set in bands of remaining seconds; these examples use factor 1.
		// A time of 300 s or less is free. 1200 s gives floor(3 + 15/3.1) = 7. 7200 s gives 20 +
		// 10 = 30. 172800 s gives 250 + 130 = 380. The bands meet near 20 at one hour and at 250
		// at one day.
		int cost = 0;
		float factor = RefGeneral.GetFloatValue ("BuildingUpgradeCostFactor", 1f);
		// The id is cast to BuildingType for the lookup, and the cost uses that building's stored
		// remaining seconds.
		int secs = mainCityData.GetBuildingData ((BuildingType)_buildingId).upGradeRemainTime.Value;

		if (secs <= 5*60) {
			cost = 0;
		} else if (secs <= 60 * 60) {
			cost = UnityEngine.Mathf.FloorToInt ((3 + (secs / 60f - 5) / 3.1f) * factor);
		} else if (secs <= 3600 * 24) {
			cost = UnityEngine.Mathf.FloorToInt ((20 + (secs / 3600f - 1) * 10) * factor);
		} else {
			cost = UnityEngine.Mathf.FloorToInt ((250 + (secs / (3600f * 24) - 1) * 130) * factor);
		}

		return cost;
	}

	/// <summary>
	/// Diamonds to finish an upgrade with _secs seconds left, by the rule above: free within five
	/// minutes, then a rate per minute, per hour and per day.
	/// </summary>
	public static int CalcFastUpgradeCost (int _secs)
	{
		// This uses the same bands and factor as CalCulateFastUpGradeCost, but on given seconds,
		// so the two must change together. 5400 s gives floor(20 + 0.5 * 10) = 25.
		float factor = RefGeneral.GetFloatValue ("BuildingUpgradeCostFactor", 1f);
		if (_secs <= 5*60) {
			return 0;
		} else if (_secs <= 60 * 60) {
			return UnityEngine.Mathf.FloorToInt ((3 + (_secs / 60f - 5) / 3.1f) * factor);
		} else if (_secs <= 3600 * 24) {
			return UnityEngine.Mathf.FloorToInt ((20 + (_secs / 3600f - 1) * 10) * factor);
		}
		return UnityEngine.Mathf.FloorToInt ((250 + (_secs / (3600f * 24) - 1) * 130) * factor);
	}

	/// <summary>
	/// 升级回调
	/// </summary>
	void OnBuildingUpgradeCallBack ()
	{
		if (upGradeCallBack != null)
			upGradeCallBack ();
	}

	void FastUpgradeCallBack (int _buildingId, int _level)
	{
		// This broadcasts the same BuildingUpgradeComplete message that BuildingTimer sends when a
		// countdown ends, then runs the stored callback. _level is unused.
		MsgSender.SendMsg (SendType.BuildingUpgradeComplete, new object[]{ _buildingId});
		if (fastUpgradeCallBack != null)
			fastUpgradeCallBack ();
	}

	/// <summary>
	/// 监听建筑等级刷新
	/// </summary>
	void OnBuildingLevelChange (int _level)
	{
        int key = CatMathUtil.GetBuildingRankKey(buildingData.buildingId, buildingData.level.Value);
		rankInfo = RefNormalBuildingRank.GetRefData (key);
		int next_key = CatMathUtil.GetBuildingRankKey (buildingData.buildingId, NextLevel);
        
		nextRankInfo = RefNormalBuildingRank.GetRefData (next_key);

		// LimitBuildingId is cast to BuildingType. When no data exists for that building, the
		// limit level counts as 1.
		BuildingData limitBuildingData = mainCityData.GetBuildingData ((BuildingType)rankInfo.LimitBuildingId);
		int _limitBuildingLevel = limitBuildingData == null ? 1 : limitBuildingData.level.Value;

		// The old currency subscriptions are disposed first so that handlers do not pile up across
		// level changes. The new subscriptions fire at once with the current counts, which checks
		// them against the new rank's costs.
		UGUITool.DisposeSubscribeList (subscribe);

		// Conditions 1 and 2 are computed only here. They update on this building's level change,
		// not when the team level or the limiting building rises later.
		upGradeCondition01.Value = Singleton<CharacterMgr>.Instance.TeamLevel.Value >= rankInfo.TeamLevelNeed;
		upGradeCondition02.Value = _limitBuildingLevel >= rankInfo.LimitBuildingLevel;
		subscribe.Add (Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe ((int x) => {
			OnGlodCountChange (x);
		}));
		subscribe.Add (Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe ((int x) => {
			OnDiamondCountChange (x);
		}));
		subscribe.Add (Singleton<CurrencyMgr>.Instance.CrystalCount.Subscribe ((int x) => {
			OnCrystalCountChange (x);
		}));
	}

	/// <summary>
	/// 监听金币数量刷新
	/// </summary>
	void OnGlodCountChange (int _count)
	{
		// For example, 500 gold against a GoldCost of 800 sets condition 3 false. It turns true
		// once the count reaches 800.
		upGradeCondition03.Value = _count >= rankInfo.GoldCost;
    }

	/// <summary>
	/// 监听钻石数量刷新
	/// </summary>
	void OnDiamondCountChange (int _count)
	{
		upGradeCondition04.Value = _count >= rankInfo.DiamondCost;
    }

	/// <summary>
	/// 监听水晶数量刷新
	/// </summary>
	void OnCrystalCountChange (int _count)
	{
		upGradeCondition05.Value = _count >= rankInfo.CrystalCost;
    }

	/// <summary>
	/// 释放
	/// </summary>
	protected override void OnDispose ()
	{
		// After disposal, no flag updates again. The level subscription is set to null so that a
		// second dispose skips it.
		base.OnDispose ();
		if (levelSubscribe != null) {
			levelSubscribe.Dispose ();
			levelSubscribe = null;
		}
		UGUITool.DisposeSubscribeList (subscribe);
	}
}
