/// <summary>
/// 建筑界面逻辑
/// </summary>
public class BuildingViewBiz:CatBizBase
{
	ViewType m_ViewType = ViewType.None;
	StationBuilding m_Building = null;
	RefBuildingInfo m_BuildingInfo = null;
	BuildingData m_BuildingData = null;

	public BuildingViewBiz (BuildingBase _building, ViewType _viewType)
	{
		// The explicit cast throws if the building is not a StationBuilding.
		building = (StationBuilding)_building;
		buildingData = _building.buildingData;
		viewType = _viewType;
		buildingInfo = RefBuildingInfo.GetRefData (buildingData.buildingId);
	}

	/// <summary>
	/// 界面类型
	/// </summary>
	public ViewType viewType {
		get { return m_ViewType; }
		private set { m_ViewType = value; }
	}

	/// <summary>
	/// 上一级传下来的建筑对象
	/// </summary>
	public StationBuilding building {
		get { return m_Building; }
		private set { m_Building = value; }
	}

	/// <summary>
	/// 建筑配置表
	/// </summary>
	public RefBuildingInfo buildingInfo {
		get { return m_BuildingInfo; }
		private set { m_BuildingInfo = value; }
	}

	/// <summary>
	/// 建筑数据
	/// </summary>
	public BuildingData buildingData {
		get { return m_BuildingData; }
		private set { m_BuildingData = value; }
	}

	/// <summary>
	/// 打开信息逻辑
	/// </summary>
	public BuildingInfoBiz OpenInfo ()
	{
		// Each call builds a new biz for the same building data.
		return new BuildingInfoBiz (buildingData);
	}

	/// <summary>
	/// 打开升级逻辑
	/// </summary>
	public GeneralBuildingUpgradeBiz OpenUpgrade ()
	{
		return new GeneralBuildingUpgradeBiz (buildingData);
	}

	/// <summary>
	/// 打开驻守逻辑
	/// </summary>
	public BuildingStationBiz OpenStation ()
	{
		return new BuildingStationBiz (buildingData);
	}
    

	/// <summary>
	/// 界面类型化
	/// </summary>
	public enum ViewType
	{
		/// <summary>
		/// None means no building window is open.
		/// </summary>
		None = 0, //无窗口打开
		Info = 1, //界面修改为信息
		Station = 2, //界面修改为驻守
		Upgrade = 3, //界面修改为升级
		/// <summary>
		/// The window picks the tab that needs attention: station, then upgrade, then info.
		/// </summary>
		General = 4,
	}
}
