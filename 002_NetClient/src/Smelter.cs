/// <summary>
/// 锻造建筑Biz
/// </summary>
public class Smelter : UnStableBuilding
{
    /// <summary>
    /// 锻造建筑Biz构造方法
    /// </summary>
    /// <param name="_bData"> 建筑数据 </param>
    public Smelter(BuildingData _bData) : base(_bData)
    {
    }
}
