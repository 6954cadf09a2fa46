/// <summary>
/// 水晶银行
/// </summary>
public class CrystalBank : UnStableBuilding
{
	/// <summary>
	/// Adds nothing beyond UnStableBuilding.
	/// </summary>
	public CrystalBank (BuildingData _data)
		: base (_data)
	{
	}
}
