/*
 * Read-only view of one building's progress, built once from a BuildingData. The constructor looks
 * up the building's info row, its rank row for the current level, and its attribute rows for the
 * current and next point level. The properties then expose these without further lookups. The rows
 * are not refreshed, so a new instance is needed after the building's level or pointLevel changes.
 */
using UnityEngine;

/// <summary>
/// 建筑信息业务类，负责取建筑的信息
/// 只是数据模型，没有网络协议
/// </summary>
public class BuildingInfoBiz : CatBizBase
{
	public             BuildingInfoBiz    (BuildingData _data)
	{
		buildingData = _data;

		buildingInfo              = RefBuildingInfo.GetRefData        (_data.buildingId);
		rankInfo                  = RefNormalBuildingRank.GetRefData  (buildingData.buildingId, buildingData.level.Value);
		buildingAttribute         = RefBuildingAttribute.GetRefdata   (buildingData.buildingId, buildingData.pointLevel);

		RefBuildingAttribute maxAttr = RefBuildingAttribute.GetHighestPointRefdataByBuildingId(buildingData.buildingId);
		maxPointLevel             = maxAttr.pointLevel;
		// Takes the attribute row whose id is one higher as the next point level, clamped to the
		// building's highest row. For example, id 305 with highest 310 gives 306, while id 310
		// gives clamp(311, 310, 310) = 310, so at the top the next row is the current one.
		buildingAttributeNext     = RefBuildingAttribute.GetRefdata(Mathf.Clamp(buildingAttribute.id+1, buildingAttribute.id, maxAttr.id));
	}

	public   BuildingData           buildingData              { get; private set; }
	public   RefBuildingInfo        buildingInfo              { get; private set; }
	public   RefNormalBuildingRank  rankInfo                  { get; private set; }
	public   RefBuildingAttribute   buildingAttribute         { get; private set; }
	public   RefBuildingAttribute   buildingAttributeNext     { get; private set; }
	public   int                    point                     { get { return buildingData != null ? buildingData.point : 0; } }
	public   int                    pointLevel                { get { return buildingData != null ? buildingData.pointLevel : 0; } }
	public   int                    maxPointLevel             { get; private set; }
	
	/// <summary>
	/// Compares the live level value against the info row's MaxLevel.
	/// </summary>
	public bool IsMaxLevel { get { return buildingData.level.Value >= buildingInfo.MaxLevel; } }

	~BuildingInfoBiz()
	{
	}
}
