/*
 * Reads main-city buildings: all of them, one by BuildingType, or a building being upgraded
 * through a Try-style out parameter.
 */
using System.Collections.Generic;

/// <summary>
/// 主城界面数据接口
/// </summary>
public interface IMainCityData
{
    List<BuildingData> GetAllBuildingData();

    BuildingData GetBuildingData(BuildingType _type);
    bool TryGetUpgradingBuilding(out BuildingData _buildingData);
}
