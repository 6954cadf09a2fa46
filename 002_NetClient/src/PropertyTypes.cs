/// <summary>
/// 属性表
/// RefProperties ids of the five basic properties.
/// </summary>
public enum PropertyTypes
{
    MaxHp = 15,
    PhysAtk = 16,
    MagicAtk = 17,
    PhysDef = 18,
    MagicDef = 19,
}
