/// <summary>
/// Implicit values from 0 to 4; inserting a member shifts every later value.
/// </summary>
public enum SkillPhaseType
{
    None = 0,   //无    
    Melee,  // 近战技
    Distance, // 远程攻击
    Area, // 范围技
    Displacement, // 位移技
}
