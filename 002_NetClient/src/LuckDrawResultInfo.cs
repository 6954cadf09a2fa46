/// <summary>
/// 抽卡物品结果信息
/// </summary>
public struct LuckDrawResultInfo
{
    /// <summary> 物品ID </summary>
    public int ItemId;

    /// <summary> 物品数量 </summary>
    public int Count;

    /// <summary> 是否已激活 </summary>
    public bool IsHeroActived;
}
