using System;

/// <summary>
/// None is 0 and is the default value.
/// </summary>
public enum SkillDataType
{
	None = 0,
	Melee = 1,    // 近战攻击
    Distance = 2,    // 远程攻击
    Range = 3,    // 范围攻击 
}
