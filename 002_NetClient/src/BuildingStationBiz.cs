/*
 * Drives hero stationing at one building: picking heroes for its slots, choosing a Short, Medium
 * or Long mode that sets duration and reward multiplier, previewing rewards, and sending start and
 * claim requests through IMainCityNetWork. The constructor reads reference rows by rank key, seeds
 * the selection from the building's saved hero slots and computes the station time. Selection
 * edits raise StationHeroesCountChangeEvent and mode switches raise SwitchStationTimeEvent, so
 * views can refresh. Each network reply is forwarded to the callback stored for that request. The
 * static helpers scan every building to find heroes already occupied in Stationing or Award state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BuildingStationBiz : CatBizBase
{
	public delegate void  HeroStationHandler         ();
	/// <summary>
	/// One row of the candidate list: a hero, the building's primary attribute type and that hero's
	/// value for it, used as the sort key.
	/// </summary>
	public struct         StationCandidateInfo
	{
		public  int              heroId;
		public  PrimaryAttrType  type;
		public  int              primaryAttrValue;
	}
	/// <summary>
	/// Raised after SwitchStationType has recomputed stationTime, so handlers read the new time.
	/// </summary>
	public event          HeroStationHandler         SwitchStationTimeEvent;
	/// <summary>
	/// Raised on every change to the selection, including each half of the evict-then-add step when
	/// the slots are full.
	/// </summary>
	public event          HeroStationHandler         StationHeroesCountChangeEvent;
	

	/// <summary>
	/// Caller callbacks for the pending start and reward requests. A second request before the
	/// reply overwrites the stored callback, so only the latest caller is told the result.
	/// </summary>
	System.Action<bool> heroStationCallBack;
	System.Action<bool> getStationRewardCallBack;

	IMainCityData  mainCityData;
	IMainCityNetWork mainCityNet;

	/// <summary>
	/// Selected hero ids in pick order. Index 0 is the one evicted when slots are full, and
	/// positions 0 to 3 become hero01 to hero04 in the start request.
	/// </summary>
	List<int>                   selectedHeroList;
	/// <summary>
	/// Filled only by SortStationCandidate; empty until that is called.
	/// </summary>
	List<StationCandidateInfo>  sortedCandidatePool;

	public BuildingStationBiz   (BuildingData _data)
	{
		buildingData              = _data;

		mainCityData              = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
		mainCityNet               = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityNetWork>();

		buildingInfo              = RefBuildingInfo.GetRefData(     buildingData.buildingId);
		// The same rank key indexes both the normal and the product rank tables.
		int key                   = CatMathUtil.GetBuildingRankKey(buildingData.buildingId, buildingData.level.Value);
		rankInfo                  = RefNormalBuildingRank.GetRefData(key);
		productRankInfo           = RefProductBuildingRank.GetRefData(key);


		stationType               = buildingData.stationType;

		sortedCandidatePool       = new List<StationCandidateInfo>();
		selectedHeroList          = new List<int>();
		// While idle, the saved slots may name heroes who have since been stationed at another
		// building, so those are skipped. Once this building is Stationing or Award, its own
		// heroes appear in GetStationingHeroList, so that filter would drop them all; they are
		// kept as saved instead.
		if (buildingData.stationState == BuildingStationState.None)
		{
			List<int> stationingList = GetStationingHeroList();
			if (buildingData.hero01 != 0 && !stationingList.Contains(buildingData.hero01)) selectedHeroList.Add(buildingData.hero01);
			if (buildingData.hero02 != 0 && !stationingList.Contains(buildingData.hero02)) selectedHeroList.Add(buildingData.hero02);
			if (buildingData.hero03 != 0 && !stationingList.Contains(buildingData.hero03)) selectedHeroList.Add(buildingData.hero03);
			if (buildingData.hero04 != 0 && !stationingList.Contains(buildingData.hero04)) selectedHeroList.Add(buildingData.hero04);				
		}
		else
		{
			if (buildingData.hero01!=0) selectedHeroList.Add(buildingData.hero01);
			if (buildingData.hero02!=0) selectedHeroList.Add(buildingData.hero02);
			if (buildingData.hero03!=0) selectedHeroList.Add(buildingData.hero03);
			if (buildingData.hero04!=0) selectedHeroList.Add(buildingData.hero04);
		}

		// CalculateStationTime switches on the stationType property, so it must be assigned before
		// this call.
		stationTime               = CalculateStationTime(stationType);
	}

	public   BuildingData                       buildingData              { get; private set; }
	public   RefBuildingInfo                    buildingInfo              { get; private set; }
	public   RefNormalBuildingRank              rankInfo                  { get; private set; }
	public   RefProductBuildingRank             productRankInfo           { get; private set; }
	
	public   int                                hero01                    { get { return buildingData.hero01; } }
	public   int                                hero02                    { get { return buildingData.hero02; } }
	public   int                                hero03                    { get { return buildingData.hero03; } }
	public   int                                hero04                    { get { return buildingData.hero04; } }
	/// <summary>
	/// Number of heroes this building can hold at its current level.
	/// </summary>
	public   int                                stationSlotCount          { get { return rankInfo.HousingSpace; } }
	public   int                                selectedHeroCount         { get { return selectedHeroList != null ? selectedHeroList.Count : 0; } }
	public   StationType                        stationType               { get; private set; }
	public   float                              stationTime               { get; private set; }
	public   int                                stationReduceTime         { get { return buildingData.stationReduceTime; } }
	public   BuildingStationState               stationState              { get { return buildingData.stationState; } }
	/// <summary>
	/// Returns a copy, so callers cannot reorder or edit the stored pool.
	/// </summary>
	public   List<StationCandidateInfo>         SortedCandidatePool       { get { return new List<StationCandidateInfo>(sortedCandidatePool);} }

	/// <summary>
	/// A preview entry for one random reward rule. unLocked tells whether the building's pointLevel
	/// has reached unLockLevel.
	/// </summary>
	public   struct RandomRewardStruct
	{
		public int itemId;
		public int itemCount;
		public bool unLocked;
		public int unLockLevel;
		public RandomRewardStruct(int _id,int _count,bool _unLocked,int _unLockLevel)
		{
			this.itemId = _id;
			this.itemCount = _count;
			this.unLocked = _unLocked;
			this.unLockLevel = _unLockLevel;
		}
	}

	/// <summary>
	/// The mode can change only while the building is idle. In Stationing or Award it returns false
	/// and leaves the mode, the time and the event untouched.
	/// </summary>
	public bool                                 SwitchStationType               (StationType _type)
	{
		bool _result = true;
		if (buildingData.stationState == BuildingStationState.None)
		{
			stationType = _type;
			stationTime = CalculateStationTime(stationType);
			if (SwitchStationTimeEvent != null)
				SwitchStationTimeEvent();
			_result = true;
		}
		else
		{
			_result = false;
		}
		return _result;
	}
	/// <summary>
	/// Only checks that at least one hero is selected. _errorId is 1 when none is selected and 0
	/// otherwise.
	/// </summary>
	public bool                                 CheckStationable                (out int _errorId)
	{
		_errorId = 0;
		bool _result = false;
		if (selectedHeroList.Count == 0)
		{
			_errorId = 1;
			_result = false;
		}
		else
		{
			_result = true;
		}
		return _result;
	}
	public bool                                 IsHeroAlreadySelected           (int _heroId)
	{
		return selectedHeroList.Contains(_heroId);
	}
	/// <summary>
	/// A hero already selected is rejected with _errorId 2. When the count equals the slot count,
	/// the earliest pick is removed before the new hero is appended. For example, with 2 slots and
	/// [7, 9], adding 4 gives [9, 4].
	/// </summary>
	public bool                                 TryAddSelectedHero              (int _heroId,out int _errorId)
	{
		_errorId = 0;
		if (selectedHeroList.Contains(_heroId))
		{
			_errorId = 2;
			return false;
		}
		else
		{
			if (selectedHeroCount == stationSlotCount)
			{
				TryRemoveSelectedHero(selectedHeroList[0]);
				selectedHeroList.Add(_heroId);
				if (StationHeroesCountChangeEvent != null)
					StationHeroesCountChangeEvent();
				return true;
			}
			else
			{
				selectedHeroList.Add(_heroId);
				if (StationHeroesCountChangeEvent != null)
					StationHeroesCountChangeEvent();
				return true;
			}
		}
	}
	/// <summary>
	/// Returns false without raising the event when the hero is not selected.
	/// </summary>
	public bool                                 TryRemoveSelectedHero           (int _heroId)
	{
		if (selectedHeroCount > 0 && selectedHeroList.Contains(_heroId))
		{
			selectedHeroList.Remove(_heroId);
			if (StationHeroesCountChangeEvent != null)
				StationHeroesCountChangeEvent();
			return true;
		}
		else
			return false;
	}
	public List<int>                            QuerySelectedHeroList           ()
	{
		return new List<int>(selectedHeroList);
	}
	/// <summary>
	/// True when no slot is left, or when every activated hero is either stationed elsewhere or
	/// already selected. For example, 5 active, 2 stationed and 3 selected gives 5 &lt; 5 false, so
	/// the building is full.
	/// </summary>
	public bool                                 IsFullStation                   ()
	{
		int _slotCount                          = selectedHeroList.Count;
		
		int _activeHeroCount                    = HeroModule.BizHero.GetActivedHeroCount         ();
		int _stationHeroCount                   = GetStationingHeroList                          ().Count;

		bool _slotLeft                          = _slotCount                            <  stationSlotCount;
		bool _heroLeft                          = (_stationHeroCount + _slotCount)      <  _activeHeroCount;
		
		return !_slotLeft || !_heroLeft;
	}
	
	/// <summary>
	/// Unfilled positions are sent as 0, and only the first four selected heroes are sent. The
	/// reply goes through HeroStationCallBack to _callBack.
	/// </summary>
	public void                                 RequestStartStation             (System.Action<bool> _callBack)
	{
		heroStationCallBack                           = _callBack;
		
		int hero01                            = selectedHeroList.Count <= 0 ? 0 : selectedHeroList[0];
		int hero02                            = selectedHeroList.Count <= 1 ? 0 : selectedHeroList[1];
		int hero03                            = selectedHeroList.Count <= 2 ? 0 : selectedHeroList[2];
		int hero04                            = selectedHeroList.Count <= 3 ? 0 : selectedHeroList[3];
		
		mainCityNet.RequestBuildingStation                           (buildingData.buildingId,
		                                              hero01, 
		                                              hero02, 
		                                              hero03, 
		                                              hero04,
		                                              stationType,
		                                              HeroStationCallBack);
	}
	public void                                 RequestGetReward                (System.Action<bool> _callBack)
	{
		getStationRewardCallBack                = _callBack;
		mainCityNet.RequestGetStationReward(buildingData.buildingId, GetStationRewardCallBack);
	}
	/// <summary>
	/// Does nothing extra on success and passes the result on unchanged.
	/// </summary>
	private   void           HeroStationCallBack  (bool ok)
	{

		if (ok)
		{
		}

		if(heroStationCallBack!= null) heroStationCallBack(ok);
		
	}
	private   void           GetStationRewardCallBack (bool ok)
	{
		if (ok)
		{
		}
		
		if(getStationRewardCallBack != null) getStationRewardCallBack(ok);
	}
	
	/// <summary>
	/// Sums the selected heroes' building attribute and scales it by the mode's fix, then rounds.
	/// For example, a sum of 120 with a fix of 1.5 gives 180.
	/// </summary>
	public int                                  QueryTheoreticalPointReward     ()
	{
		int _point                     = 0;
		int _totalPrime                = QueryStationCandidatePrimeAttributeSum();
		float _rewardFix               = CalculateRewardFix(stationType);

		_point                         = Mathf.RoundToInt(_totalPrime * _rewardFix);

		return _point;
	}
	/// <summary>
	/// Caps the reward so the point total stays one below pointNeed of the attribute row at the
	/// rank's PointLevelLimit. For example, 180 theoretical with pointNeed 1000 and 900 points
	/// gives min(180, 99) = 99. When point is already at pointNeed - 1 or above, the result is zero
	/// or negative.
	/// </summary>
	public int                                  QueryActualPointReward          ()
	{
		int _point = QueryTheoreticalPointReward();
		RefBuildingAttribute attrNode = RefBuildingAttribute.GetRefdata(buildingData.buildingId,rankInfo.PointLevelLimit);
		_point = Mathf.Min(_point,attrNode.pointNeed - buildingData.point - 1);
		return _point;
	}
	/// <summary>
	/// The item comes from the product rank row. The count is the production column matching the
	/// number of selected heroes, times the mode fix and rounded. For example, production_2 = 50
	/// with a fix of 1.2 gives 60. Zero heroes, or a count outside 1 to 4, gives 0.
	/// </summary>
	public RewardStruct                         QueryCurrencyReward             ()
	{
		int _rewardId = productRankInfo.ItemId;
		int _rewardCount= 0;

		float _rewardFix = CalculateRewardFix(stationType);

		switch (selectedHeroList.Count)
		{
		case 0:	
			_rewardCount = 0;
			break;
		case 1:
			_rewardCount = Mathf.RoundToInt(productRankInfo.production_1 * _rewardFix);
			break;
		case 2:
			_rewardCount = Mathf.RoundToInt(productRankInfo.production_2 * _rewardFix);
			break;
		case 3:
			_rewardCount = Mathf.RoundToInt(productRankInfo.production_3 * _rewardFix);
			break;
		case 4:
			_rewardCount = Mathf.RoundToInt(productRankInfo.production_4 * _rewardFix);
			break;
		}
		
		return new RewardStruct(_rewardId,_rewardCount);
	}
	/// <summary>
	/// Uses only the first selected hero's shard item; 0 when nothing is selected.
	/// </summary>
	public int                                  QueryHeroShardReward            ()
	{
		int _itemId = 0;
		if (selectedHeroList.Count > 0)
		{
			_itemId = RefCardShard.GetItemIdFromHeroId(selectedHeroList[0]);
		}	
		return _itemId;
	}
	/// <summary>
	/// Lists every random reward rule for this building id, each flagged unlocked when its
	/// pointLevelLimit is at or below the building's pointLevel.
	/// </summary>
	public List<RandomRewardStruct>             QueryRandomRewardPool           ()
	{
		List<RandomRewardStruct> _result = new List<RandomRewardStruct>();

		RefBuildingRandomRewardSet rewardNode = null;

		List<int> ruleIdList = RefBuildingRandomRewardSet.GetAllRefdataByBuildingId(buildingInfo.ID);
		
		for (int i = 0; i < ruleIdList.Count; i++)
		{
			rewardNode = RefBuildingRandomRewardSet.GetRefdata(ruleIdList[i]);
			bool _unLocked = rewardNode.pointLevelLimit <= buildingData.pointLevel;  
			_result.Add(new RandomRewardStruct(rewardNode.itemId,rewardNode.count,_unLocked,rewardNode.pointLevelLimit));
		}
		return _result;
	}
	/// <summary>
	/// Finds the lowest building level whose HousingSpace equals _index + 1, returning 0 if none
	/// matches. The key for level i is the level-1 key plus i - 1, which treats rank keys as
	/// consecutive by level. For example, if HousingSpace first reaches 3 at level 5, index 2 gives
	/// 5. A level where HousingSpace jumps past _index + 1 is not matched.
	/// </summary>
	public int                                  QueryStationSlotUnLockLevel     (int _index)
	{
		int _buildingLevel = 0;
		int key = CatMathUtil.GetBuildingRankKey(buildingData.buildingId,1) - 1;
		RefNormalBuildingRank _refData = null;
		for (int i = 1; i <= buildingInfo.MaxLevel; i++)
		{
			_refData = RefNormalBuildingRank.GetRefData(key+i);
			if (_refData.HousingSpace == _index + 1)
			{
				_buildingLevel = i;
				break;
			}
		}
		return _buildingLevel;
	}
	/// <summary>
	/// Sums the building's HeroProperty attribute over the selected heroes. Any other attribute
	/// type adds nothing.
	/// </summary>
	public int                                  QueryStationCandidatePrimeAttributeSum    ()
	{
		int _value                          = 0;
		
		for (int i = 0; i < selectedHeroList.Count; i++)
		{
			HeroModule.BoHeroInfoStruct _heroData = HeroModule.BizHero.GetBoHeroData(selectedHeroList[i]);
			switch (buildingInfo.HeroProperty)
			{
				case PrimaryAttrType.Con:	_value += _heroData.constitution;		break;
				case PrimaryAttrType.Str:	_value	+= _heroData.strength;			break;
				case PrimaryAttrType.Dex:	_value	+= _heroData.dexterity;			break;
				case PrimaryAttrType.Int:	_value	+= _heroData.intelligence;		break;
			}
		}
		
		return _value;
	}
	/// <summary>
	/// Builds candidates from GeneralDefine.HeroList, skipping heroes that are not activated and
	/// heroes stationed at any building. The second filter also drops this building's own heroes
	/// while it is Stationing or Award.
	/// </summary>
	public void                                 SortStationCandidate            ()
	{
		List<StationCandidateInfo> _result  = new List<StationCandidateInfo>();
		List<int> stationList = GetStationingHeroList();
		HeroModule.BoHeroInfoStruct heroData;
		int _heroId = 0;
		for (int i = 0; i < GeneralDefine.HeroList.Count; i++)
		{
			_heroId = GeneralDefine.HeroList[i];
			if (!HeroModule.BizHero.IsHeroActived(_heroId) || stationList.Contains(_heroId)) continue;
			heroData                        = HeroModule.BizHero.GetBoHeroData(_heroId);
			StationCandidateInfo _stationInfo = new StationCandidateInfo();
			_stationInfo.heroId             = _heroId;
			_stationInfo.type               = buildingInfo.HeroProperty; 
			switch (_stationInfo.type)
			{
				case PrimaryAttrType.Dex:	_stationInfo.primaryAttrValue = heroData.dexterity;			break;
				case PrimaryAttrType.Int:	_stationInfo.primaryAttrValue = heroData.intelligence;		break;
				case PrimaryAttrType.Str:	_stationInfo.primaryAttrValue = heroData.strength;			break;
				case PrimaryAttrType.Con:	_stationInfo.primaryAttrValue = heroData.constitution;		break;
				default:                    _stationInfo.primaryAttrValue = 0;                          break;
			}
			_result.Add(_stationInfo);
		}
		
		sortedCandidatePool             = SortStationCandidates(_result);
	}
	/// <summary>
	/// Sorts in place and returns the same list. Selected heroes come first, then the higher
	/// attribute value, then the lower hero id. For example, selected 12 (30), unselected 5 (80)
	/// and unselected 8 (80) order as 12, 5, 8.
	/// </summary>
	private   List<StationCandidateInfo>        SortStationCandidates           (List<StationCandidateInfo> _list)
	{
		_list.Sort(delegate(StationCandidateInfo x, StationCandidateInfo y) 
		{
			bool _x_tag = selectedHeroList.Contains(x.heroId);
			bool _y_tag = selectedHeroList.Contains(y.heroId);
			if (_x_tag && !_y_tag) return -1;
			if (!_x_tag && _y_tag) return 1;
			if (x.primaryAttrValue > y.primaryAttrValue) return -1;
			if (x.primaryAttrValue < y.primaryAttrValue) return 1;
			if (x.heroId < y.heroId) return -1;
			if (x.heroId > y.heroId) return 1;
			return 0;
		});
		return _list;
	}
	
	/// <summary>
	/// The VIP row's buildingStationTimeFix is in ten-thousandths. The time is the mode's list
	/// entry × 3600 × (1 − fix × 0.0001), truncated to int. For example, an entry of 4 with a fix
	/// of 2000 gives 4 × 3600 × 0.8 = 11520. The switch reads the stationType property, and an
	/// unmatched type gives 0.
	/// </summary>
	private   int                               CalculateStationTime            (StationType _type)
	{
		int _time                          = 0;
		int _timeReduct                    = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value).buildingStationTimeFix;
		float _timeFix                     = 1 - _timeReduct*0.0001f;
		
		switch (stationType)
		{
		case StationType.Short:
			_time               = (int)(Singleton<GeneralDefine>.Instance.BuildingStationModeTimeCostList[0] * 3600 * _timeFix);
			break;
		case StationType.Medium:
			_time               = (int)(Singleton<GeneralDefine>.Instance.BuildingStationModeTimeCostList[1] * 3600 * _timeFix);
			break;
		case StationType.Long:
			_time               = (int)(Singleton<GeneralDefine>.Instance.BuildingStationModeTimeCostList[2] * 3600 * _timeFix);
			break;
		}
		
		
		return _time;
	}
	/// <summary>
	/// Returns the mode's entry from BuildingStationModeAwardFixList, read through the stationType
	/// property. An unmatched type gives 0, which zeroes every reward preview.
	/// </summary>
	private   float                             CalculateRewardFix              (StationType _type)
	{
		float _fix = 0;
		switch (stationType)
		{
		case StationType.Short:
			_fix                = Singleton<GeneralDefine>.Instance.BuildingStationModeAwardFixList[0];
			break;
		case StationType.Medium:
			_fix                = Singleton<GeneralDefine>.Instance.BuildingStationModeAwardFixList[1];
			break;
		case StationType.Long:
			_fix                = Singleton<GeneralDefine>.Instance.BuildingStationModeAwardFixList[2];
			break;
		}
		
		return _fix;
	}
	
	/// <summary>
	/// The factor the heroes stationed in a building give its production: while they are
	/// stationed, the award fix of their station mode (BuildingStationModeAwardFix); 1 otherwise.
	/// </summary>
	public static float GetAllHeroStationFix(BuildingData _buildingData)
	{
		// The Award state also returns 1, as does any state other than Stationing.
		if (_buildingData == null || _buildingData.stationState != BuildingStationState.Stationing)
		{
			return 1f;
		}
		List<float> _fixList = Singleton<GeneralDefine>.Instance.BuildingStationModeAwardFixList;
		int _index = -1;
		switch (_buildingData.stationType)
		{
		case StationType.Short:
			_index = 0;
			break;
		case StationType.Medium:
			_index = 1;
			break;
		case StationType.Long:
			_index = 2;
			break;
		}
		// Falls back to 1 when the list is missing or the mode has no entry in it.
		if (_fixList == null || _index < 0 || _index >= _fixList.Count)
		{
			return 1f;
		}
		return _fixList[_index];
	}

	/// <summary>
	/// Slot _index is unlocked when the rank's HousingSpace is at least _index + 1. An index
	/// outside 0 to 3 returns false.
	/// </summary>
	public static bool IsStationIndexUnLock       (int _index,int _buildingId,int _buildingLevel)
	{
		bool _result = false;
		int key = CatMathUtil.GetBuildingRankKey(_buildingId,_buildingLevel);
		RefNormalBuildingRank refData = RefNormalBuildingRank.GetRefData(key);
		switch (_index)
		{
		case 0:	_result = refData.HousingSpace >= 1; break;
		case 1:	_result = refData.HousingSpace >= 2;	break;
		case 2:	_result = refData.HousingSpace >= 3;  break;
		case 3:	_result = refData.HousingSpace >= 4;	break;
		}
		return _result;
	}
	/// <summary>
	/// False when the building has no housing space, when it is not idle, or when the number of
	/// activated heroes equals the number already stationed.
	/// </summary>
	public static bool CanStation                 (int _buildingId)
	{
		bool _result = true;
		BuildingData _building = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>().GetBuildingData((BuildingType)_buildingId);
		RefNormalBuildingRank _ref = RefNormalBuildingRank.GetRefData(CatMathUtil.GetBuildingRankKey(_buildingId,_building.level.Value));
		if (_ref.HousingSpace <= 0)
		{
			_result = false;
		}
		else if (_building.stationState != BuildingStationState.None)
		{
			_result = false;
		}
		else if(HeroModule.BizHero.GetActivedHeroCount() == GetStationingHeroList().Count)
		{
			_result = false;
		}
		else
		{
			_result = true;
		}
		return _result;
	}
	/// <summary>
	/// Heroes in both Stationing and Award state count as occupied. A hero appears once per
	/// building slot that names it.
	/// </summary>
	public static List<int> GetStationingHeroList ()
	{
		List<int> _result = new List<int>();

		List<BuildingData> allBuildings = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>().GetAllBuildingData();
		BuildingData currentBuilding = null;
		for (int i = 0; i < allBuildings.Count; i++)
		{
			currentBuilding = allBuildings[i];
			if (currentBuilding.stationState == BuildingStationState.Award
			    || currentBuilding.stationState == BuildingStationState.Stationing)
			{
				if (currentBuilding.hero01 != 0) _result.Add(currentBuilding.hero01);
				if (currentBuilding.hero02 != 0) _result.Add(currentBuilding.hero02);
				if (currentBuilding.hero03 != 0) _result.Add(currentBuilding.hero03);
				if (currentBuilding.hero04 != 0) _result.Add(currentBuilding.hero04);
			}
		}
		return _result;
	}
	/// <summary>
	/// True for _heroId 0, meaning an empty slot, or when some free activated hero has a strictly
	/// higher building attribute than the given hero. An equal value does not count.
	/// </summary>
	public static bool CheckStationReplacable   (int _buildingId, int _heroId)
	{
		bool  _result = false;
		RefBuildingInfo buildingInfo    = RefBuildingInfo.GetRefData(_buildingId);
		List<int>           stationList       = GetStationingHeroList();
		int _id                               = 0;
		if (_heroId == 0) _result = true;
		else
		{
			HeroModule.BoHeroInfoStruct _compareHero = HeroModule.BizHero.GetBoHeroData(_heroId);

			for (int i = 0; i < GeneralDefine.HeroList.Count; i++)
			{
				_id                                 = GeneralDefine.HeroList[i];
				if (!HeroModule.BizHero.IsHeroActived(_id) || stationList.Contains(_id)) continue;
				HeroModule.BoHeroInfoStruct _heroData   = HeroModule.BizHero.GetBoHeroData(_id);
				if (ComparePrimeAttribute(buildingInfo.HeroProperty, _heroData, _compareHero))
				{
					_result = true;
					break;
				}
			}
		}

		return _result;
	}

	/// <summary>
	/// Strict greater-than, so a tie returns false. An unmatched type compares 0 with 0 and also
	/// returns false.
	/// </summary>
	public static bool ComparePrimeAttribute(PrimaryAttrType _type,HeroModule.BoHeroInfoStruct _a,HeroModule.BoHeroInfoStruct _b)
	{
		int _value_a = 0;
		int _value_b = 0;
		switch (_type)
		{
			case PrimaryAttrType.Str:        _value_a = _a.strength;	    _value_b = _b.strength;         break;
			case PrimaryAttrType.Dex:	     _value_a = _a.dexterity;	    _value_b = _b.dexterity;	    break;
			case PrimaryAttrType.Int:	     _value_a = _a.intelligence;	_value_b = _b.intelligence;	    break;
			case PrimaryAttrType.Con:	     _value_a = _a.constitution;	_value_b = _b.constitution;	    break;
		}
		return _value_a > _value_b;
	}
}
