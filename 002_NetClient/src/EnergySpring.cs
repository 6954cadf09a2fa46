/// <summary>
/// 能量水晶
/// </summary>
public class EnergySpring : StationBuilding
{
	/// <summary>
	/// Adds nothing beyond StationBuilding.
	/// </summary>
	public EnergySpring(BuildingData _bData):base(_bData)
	{

	}
}
