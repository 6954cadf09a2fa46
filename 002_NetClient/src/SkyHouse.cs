/// <summary>
/// 空岛风景建筑Biz
/// </summary>
public class SkyHouse : UnStableBuilding
{
    /// <summary>
    /// 空岛人语建筑Biz构造方法
    /// </summary>
    /// <param name="_data"> 建筑数据 </param>
    public SkyHouse(BuildingData _data) : base(_data)
    {

    }
}
