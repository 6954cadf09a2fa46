/// <summary>
/// 属性表
/// RefProperties ids of the attack properties.
/// </summary>
public enum AttributeID
{
    PhyAtk = 16,
    MagAtk = 17,
}
