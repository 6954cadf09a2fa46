/*
 * Business object for buildings that heroes can be stationed in. It keeps the stationable flag and
 * the red point in step with the station state. The state is checked at construction, whenever the
 * building data raises its station-state event, and after each level change. The finalizer removes
 * the event handler.
 */
using UnityEngine;

public class StationBuilding : UnStableBuilding
{

    RefProductBuildingRank productRankInfo;

    /// <summary>
    /// 驻守类建筑Biz构造方法
    /// </summary>
    /// <param name="_buildingData"> 建筑数据 </param>
    public StationBuilding(BuildingData _buildingData) : base(_buildingData)
    {
        //驻守英雄数据变更事件注册,初始化是否可驻守状态
        CheckStationable();
        // Hooked after the first check, so later station-state changes refresh the flags.
        buildingData.BuildingStationStateChangeEvent += CheckStationable;
    }
    ~StationBuilding()
    {
        buildingData.BuildingStationStateChangeEvent -= CheckStationable;
    }

    /// <summary>
    /// 驻守类建筑需要单独处理建筑选项
    /// </summary>
    public override void OpenFunctionList()
        {
        // With a reward waiting, tapping the building claims it through the main-city model and
        // the function list is not opened.
        if (buildingData.stationState == BuildingStationState.Award)
        {
            mainCityModel.RequestGetStationReward(buildingData.buildingId,null);
            return;
        }

        base.OpenFunctionList();
    }

    /// <summary>
    /// 建筑等级变更
    /// </summary>
    /// <param name="_level"> 等级 </param>
    protected override void OnBuildingLevelChange(int _level)
    {
        base.OnBuildingLevelChange(_level);
        // Rank data is only loaded for levels above 0; at level 0, productRankInfo keeps its
        // earlier value.
        if (buildingData.level.Value > 0)
        {
            int key = CatMathUtil.GetBuildingRankKey(buildingData.buildingId, buildingData.level.Value);
            productRankInfo = RefProductBuildingRank.GetRefData(key);
        }
       
        CheckStationable();
    }

    /// <summary>
    /// 检查建筑是否可驻守
    /// </summary>
    void CheckStationable()
    {
        if (buildingInfo.CanBeStationed)
        {
            // Award gives true and Stationing gives false, while Vacant asks BuildingStationBiz
            // whether a hero can be stationed; any other state leaves the value unchanged.
            switch (buildingData.stationState)
            {
                case BuildingStationState.Award:
                    stationable.Value = true;
                    break;
                case BuildingStationState.Vacant:
                    stationable.Value = BuildingStationBiz.CanStation(buildingData.buildingId);
                    break;
                case BuildingStationState.Stationing:
                    stationable.Value = false;
                    break;
            }
        }
        else
        {
            stationable.Value = false;
        }
        
        // Example: an unlocked, vacant building with a hero available shows a red point even when
        // no upgrade is possible.
        redpointState.Value = isUnLocked && (stationable.Value || upgradable.Value);
    }
}
