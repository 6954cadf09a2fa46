//通用建筑升级
public class GeneralBuildingUpgradeBiz: BuildingUpgradeBiz
{
	/// <summary>
	/// 构造函数
	/// </summary>
	/// <param name="_data">建筑数据</param>
	public GeneralBuildingUpgradeBiz(BuildingData _data):base(_data)
	{
	}
}
