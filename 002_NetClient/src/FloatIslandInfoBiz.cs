/*
 * Holds the display data for a floating-island building, taken from lookups on its BuildingData.
 * The building rank, island rank, building info and unlocked card and trap counts are read once
 * for the level at construction. Only ProduceRankInfo is refreshed later, through the level
 * subscription.
 */
using System;
using UnityEngine;
using UniRx;
public class FloatIslandInfoBiz : CatBizBase
{
    IDisposable levelSubscribe;

    BuildingData bData;
    public BuildingData BData { get { return bData; } }

    public RefBuildingInfo BuildingInfo { get; private set; }

    RefNormalBuildingRank buildingRankInfo;
    public RefNormalBuildingRank BuildingRankInfo { get { return buildingRankInfo; } }

    public ProduceData PData { get; private set; }

    public RefProductBuildingRank ProduceRankInfo { get; private set; }

    private RefFloatIslandRank floatIslandRankInfo;
    public RefFloatIslandRank FloatIslandRankInfo { get { return floatIslandRankInfo; } }

    int cardUnLockCount;
    public int CardUnLockCount { get { return cardUnLockCount; } }

    int trapUnLockCount;
    public int TrapUnLockCount { get { return trapUnLockCount; } }



    public FloatIslandInfoBiz(BuildingData _bData)
    {
        bData = _bData;


        int buildingId = CatMathUtil.GetBuildingRankKey(bData.BuildingId, bData.Level.Value);
        buildingRankInfo = RefNormalBuildingRank.GetRefData(buildingId);

        floatIslandRankInfo = RefFloatIslandRank.GetRefData(_bData.Level.Value);
        BuildingInfo = RefBuildingInfo.GetRefData(_bData.BuildingId);

        // Only productive buildings get produce data; for any other building PData stays null.
        if (BuildingInfo.BuildingAttrib == BuildingAttrib.Productive)
        {
            IProduceData produceData = Singleton<PersistentMgr>.Instance.GetInterface<IProduceData>();
            PData = produceData.GetProduceData(bData.BuildingId);
        }


        // The card count adds unlocked monster cards and unlocked global skills together.
        cardUnLockCount = RefFloatIslandRank.CountUnLockedMonsterCard(_bData.Level.Value);
        cardUnLockCount += RefFloatIslandRank.CountUnLockGlobalSkill(_bData.Level.Value);

        trapUnLockCount = RefFloatIslandRank.CountUnLockedTrap(_bData.Level.Value);

        levelSubscribe = BData.Level.Subscribe((x) => { OnLevelChange(x); });
    }

    /// <summary>
    /// Rereads the level from BData instead of the argument and updates only ProduceRankInfo.
    /// </summary>
    void OnLevelChange( int _level)
    {
        int buildingId = CatMathUtil.GetBuildingRankKey(BData.BuildingId, BData.Level.Value);
        ProduceRankInfo = RefProductBuildingRank.GetRefData(buildingId);
    }


}
