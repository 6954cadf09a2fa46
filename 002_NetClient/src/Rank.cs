/// <summary>
/// 沙塑竞猜建筑Biz
/// </summary>
public class Rank : UnStableBuilding
{
    /// <summary>
    /// 沙塑竞猜运输建筑Biz构造方法
    /// </summary>
    /// <param name="_bData"> 建筑数据 </param>
    public Rank(BuildingData _bData) : base(_bData)
    {

    }
}
