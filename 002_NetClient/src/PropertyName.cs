/// <summary>
/// 属性表
/// RefProperties ids of the five basic properties, as the UGC tooltips name them.
/// </summary>
public enum PropertyName
{
    MAXHP = 15,
    PHYSATK = 16,
    MAGICATK = 17,
    PHYSDEF = 18,
    MAGICDEF = 19,
}
