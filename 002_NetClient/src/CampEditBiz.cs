using static HeroModule;
using System.Collections.Generic;
using UniRx;

/// <summary>
/// 阵营编辑逻辑
/// The defending positions of CampBattleModel's layout, the barracks and traps the
/// player can place on them, and the edit of one position at a time. A building kind can stand on
/// as many positions as the player has of it; saving sends the whole layout through the model.
/// </summary>
public class CampEditBiz : CatBizBase
{
    public ReactiveProperty<int> mTeamLevel { get; private set; }
    public ReactiveProperty<string> mTeamName { get; private set; }
    public ReactiveProperty<int> mCrystalNum { get; private set; }

    //是否在编辑某个位置
    public ReactiveProperty<bool> mInEdit { get; private set; }
    //从建筑信息切换到可布置列表
    public ReactiveProperty<bool> mSwitchFrame { get; private set; }
    //是否有未保存的修改
    public ReactiveProperty<bool> mCampChange { get; private set; }
    public ReactiveProperty<UGCBuildingData> mCurSelectedData { get; private set; }
    public ReactiveProperty<UGCBuildingPositionInfo> mCurSelectedPosInfo { get; private set; }

    private ICampBattleInterface mCampModel;
    private List<UGCBuildingPositionInfo> mPosInfoList = new List<UGCBuildingPositionInfo>();
    private Dictionary<BuildType, List<UGCBuildingData>> mOptionalDict = new Dictionary<BuildType, List<UGCBuildingData>>();

    public CampEditBiz(ICampBattleInterface _campModel, CharacterMgr _characterMgr, ICurrencyData _currencyData)
    {
        mCampModel = _campModel;
        mTeamLevel = _characterMgr.TeamLevel;
        mTeamName = _characterMgr.TeamName;
        mCrystalNum = new ReactiveProperty<int>(_currencyData.GetCurrency(ItemType.Crystal));
        mInEdit = new ReactiveProperty<bool>(false);
        mSwitchFrame = new ReactiveProperty<bool>(false);
        mCampChange = new ReactiveProperty<bool>(false);
        mCurSelectedData = new ReactiveProperty<UGCBuildingData>(null);
        mCurSelectedPosInfo = new ReactiveProperty<UGCBuildingPositionInfo>(null);

        BuildOptionalBuildings();
        BuildPositions();
    }

    /// <summary>
    /// Asks the server for the layout; CampBattleModel opens the editor with a new biz when it
    /// arrives. Only another player's layout needs a player id.
    /// </summary>
    public static void QueryCampInfo(bool _self)
    {
        CampBattleModel model = Singleton<PersistentMgr>.Instance.GetInterface<CampBattleModel>();
        model.RequestCampInfo(_self, 0);
    }

    private void BuildOptionalBuildings()
    {
        Dictionary<BuildType, List<CampBuildingData>> allData = mCampModel.GetAllBuildingData();
        foreach (KeyValuePair<BuildType, List<CampBuildingData>> pair in allData)
        {
            List<UGCBuildingData> list = new List<UGCBuildingData>();
            for (int i = 0; i < pair.Value.Count; i++)
            {
                CampBuildingData data = pair.Value[i];
                if (data.buildType == BuildType.barrack)
                {
                    list.Add(new BarrackData(data.buildType, data.buildingClass, data.num, data.level));
                }
                else if (data.buildType == BuildType.trap)
                {
                    list.Add(new TrapData(data.buildType, data.buildingClass, data.num, data.level));
                }
            }
            mOptionalDict[pair.Key] = list;
        }
    }

    /// <summary>
    /// One position per defending unit of the model, in the model's order (the editor's buttons
    /// are paired with them by index). A placed building counts as one of its kind in use.
    /// </summary>
    private void BuildPositions()
    {
        List<CampUnitData> campInfo = mCampModel.GetCampInfo();
        for (int i = 0; i < campInfo.Count; i++)
        {
            CampUnitData unit = campInfo[i];
            UGCBuildingPositionInfo posInfo;
            if (unit.mBuildType == BuildType.barrack)
            {
                UGCBarrackItem barrackItem = new UGCBarrackItem(unit.mPosId);
                barrackItem.mStationHeroId.Value = unit.mStationHeroId;
                posInfo = barrackItem;
            }
            else
            {
                posInfo = new UGCBuildingPositionInfo(unit.mPosId, unit.mBuildType);
            }
            if (unit.mBuildingId != 0)
            {
                UGCBuildingData data = FindPlacedBuilding(unit.mBuildType, unit.mBuildingId);
                if (data != null)
                {
                    posInfo.mUGCBuildingData.Value = data;
                    data.mInUseNum.Value += 1;
                }
            }
            mPosInfoList.Add(posInfo);
        }
    }

    /// <summary>
    /// The owned kind a placed building id belongs to: the class of its barrack or trap row.
    /// </summary>
    private UGCBuildingData FindPlacedBuilding(BuildType _buildType, int _buildingId)
    {
        int buildingClass;
        if (_buildType == BuildType.barrack)
        {
            buildingClass = (int)RefBarrackForUGC.GetRefData(_buildingId).barrackType;
        }
        else if (_buildType == BuildType.trap)
        {
            buildingClass = RefTrapForUGC.GetRefData(_buildingId).trapClass;
        }
        else
        {
            return null;
        }
        List<UGCBuildingData> list = GetOptionalBuildingDataByType(_buildType);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].mBuildingClass == buildingClass)
            {
                return list[i];
            }
        }
        return null;
    }

    public List<UGCBuildingPositionInfo> GetAllBuildingPosInfo()
    {
        return mPosInfoList;
    }

    public List<UGCBuildingData> GetOptionalBuildingDataByType(BuildType _buildType)
    {
        List<UGCBuildingData> list;
        if (!mOptionalDict.TryGetValue(_buildType, out list))
        {
            list = new List<UGCBuildingData>();
            mOptionalDict[_buildType] = list;
        }
        return list;
    }

    /// <summary>
    /// Place of the building in its kind's list (the order the editor shows them in), or -1.
    /// </summary>
    public int IndexOfData(UGCBuildingData _data)
    {
        if (_data == null)
        {
            return -1;
        }
        return GetOptionalBuildingDataByType(_data.mBuildType).IndexOf(_data);
    }

    /// <summary>
    /// True when every barrack and trap position holds a building.
    /// </summary>
    public bool CheckFull()
    {
        for (int i = 0; i < mPosInfoList.Count; i++)
        {
            UGCBuildingPositionInfo posInfo = mPosInfoList[i];
            if (posInfo.mBuildType != BuildType.barrack && posInfo.mBuildType != BuildType.trap)
            {
                continue;
            }
            if (posInfo.mUGCBuildingData.Value == null)
            {
                return false;
            }
        }
        return true;
    }

    //开始编辑某个位置
    public void BeginEditCamp(UGCBuildingPositionInfo _posInfo)
    {
        mCurSelectedData.Value = null;
        mSwitchFrame.Value = false;
        mCurSelectedPosInfo.Value = _posInfo;
        // Set again even when already editing, so the panels follow the new position.
        mInEdit.Value = false;
        mInEdit.Value = true;
    }

    //从建筑信息切换到可布置列表
    public void SwitchFrame()
    {
        mSwitchFrame.Value = true;
    }

    public void SetSelectedItem(UGCBuildingData _data)
    {
        mCurSelectedData.Value = _data;
    }

    /// <summary>
    /// Puts the chosen building on the position being edited, if one of its kind is still free
    /// and it fits the position; the one that stood there before is freed. Ends the edit.
    /// </summary>
    public void SaveCampEdit()
    {
        UGCBuildingPositionInfo posInfo = mCurSelectedPosInfo.Value;
        UGCBuildingData data = mCurSelectedData.Value;
        if (posInfo != null && data != null && data.mBuildType == posInfo.mBuildType && posInfo.mUGCBuildingData.Value != data)
        {
            if (data.mInUseNum.Value >= data.mTotalNum.Value)
            {
                CatDebugger.Log("CampEditBiz.SaveCampEdit() => 该建筑已全部布置");
            }
            else
            {
                UGCBuildingData old = posInfo.mUGCBuildingData.Value;
                if (old != null)
                {
                    old.mInUseNum.Value -= 1;
                }
                data.mInUseNum.Value += 1;
                posInfo.mUGCBuildingData.Value = data;
                mCampChange.Value = true;
            }
        }
        EndEditCamp();
    }

    /// <summary>
    /// Takes the building off the position being edited (and a barrack's hero with it).
    /// </summary>
    public void RemoveCurBuilding()
    {
        UGCBuildingPositionInfo posInfo = mCurSelectedPosInfo.Value;
        if (posInfo == null || posInfo.mUGCBuildingData.Value == null)
        {
            return;
        }
        posInfo.mUGCBuildingData.Value.mInUseNum.Value -= 1;
        posInfo.mUGCBuildingData.Value = null;
        UGCBarrackItem barrackItem = posInfo as UGCBarrackItem;
        if (barrackItem != null)
        {
            barrackItem.mStationHeroId.Value = 0;
        }
        mCampChange.Value = true;
        EndEditCamp();
    }

    /// <summary>
    /// Stations the hero in the barrack being edited; a hero stands in one barrack only, so it
    /// leaves any other.
    /// </summary>
    public void StationHero(int _heroId)
    {
        UGCBarrackItem barrackItem = mCurSelectedPosInfo.Value as UGCBarrackItem;
        if (barrackItem == null || barrackItem.mUGCBuildingData.Value == null)
        {
            return;
        }
        for (int i = 0; i < mPosInfoList.Count; i++)
        {
            UGCBarrackItem other = mPosInfoList[i] as UGCBarrackItem;
            if (other != null && other != barrackItem && other.mStationHeroId.Value == _heroId)
            {
                other.mStationHeroId.Value = 0;
            }
        }
        barrackItem.mStationHeroId.Value = _heroId;
        mCampChange.Value = true;
    }

    /// <summary>
    /// Heroes that can be stationed: those of the UGC attack team not stationed in another
    /// barrack.
    /// </summary>
    public List<BoHeroInList> GetCandidateHeroList()
    {
        List<int> stationed = new List<int>();
        for (int i = 0; i < mPosInfoList.Count; i++)
        {
            UGCBarrackItem barrackItem = mPosInfoList[i] as UGCBarrackItem;
            if (barrackItem != null && barrackItem != mCurSelectedPosInfo.Value && barrackItem.mStationHeroId.Value != 0)
            {
                stationed.Add(barrackItem.mStationHeroId.Value);
            }
        }
        List<BoHeroInList> result = new List<BoHeroInList>();
        BattleTeamBiz teamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.UGCMode, EDungeonTeamType.Attacker));
        for (int i = 0; i < teamBiz.HeroList.Count; i++)
        {
            int heroId = teamBiz.HeroList[i];
            if (heroId > 0 && !stationed.Contains(heroId))
            {
                result.Add(HeroModule.BizHero.GetBoHeroInList(heroId));
            }
        }
        return result;
    }

    public void ResetCurPosInfo()
    {
        mCurSelectedData.Value = null;
        mCurSelectedPosInfo.Value = null;
    }

    public void EndEditCamp()
    {
        mSwitchFrame.Value = false;
        mInEdit.Value = false;
    }

    /// <summary>
    /// Sends the layout; the model answers with SendType.UGCCampInfoSaveSuccess.
    /// </summary>
    public void CommitCampChange()
    {
        mCampModel.CommitCampChange(mPosInfoList);
        mCampChange.Value = false;
    }
}
