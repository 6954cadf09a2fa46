/// <summary>
/// 水晶采集器
/// </summary>
public class CrystalCollector : StationBuilding
{
	/// <summary>
	/// This only passes the data to StationBuilding and adds no behaviour.
	/// </summary>
	public CrystalCollector(BuildingData _buildingData):base(_buildingData)
	{

	}
}
