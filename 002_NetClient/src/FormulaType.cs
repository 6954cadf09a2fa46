/// <summary>
/// 公式类型
/// How a skill description turns its parameter list into the shown value; the skill
/// description table holds these as ints.
/// </summary>
public enum FormulaType
{
    None = 0,
    Add = 1,
    Per = 2,
    Dot = 3,
    ShieldStrength = 4,
    ShieldHurt = 5,
    HurtType = 6,
    ShowPer = 7,
}
