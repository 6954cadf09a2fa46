/*
 * Carries a random reward list together with the building and its current rank row for display.
 * GetRewardList returns the exact list instance passed to the constructor, and rankInfo is fixed
 * at construction.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingStationRandomRewardBiz : CatBizBase
{
	public BuildingStationRandomRewardBiz(List<BuildingStationBiz.RandomRewardStruct> _rewardList,BuildingData _buildingData)
	{
		rewardList = _rewardList;
		buildingData = _buildingData;
		int key = CatMathUtil.GetBuildingRankKey(buildingData.buildingId,buildingData.level.Value);
		rankInfo = RefNormalBuildingRank.GetRefData(key);
	}
	public   List<BuildingStationBiz.RandomRewardStruct> rewardList;
	public   BuildingData             buildingData                { get; private set; }
	public   int                      point                       { get { return buildingData.point; } }
	public   RefNormalBuildingRank    rankInfo                    { get; private set; }

	public List<BuildingStationBiz.RandomRewardStruct> GetRewardList ()
	{
		return rewardList;
	}
}
