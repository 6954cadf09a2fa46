/// <summary>
/// 怪物攻击类型
/// </summary>
public enum MosterAttackType
{
	/// <summary>
	/// Zero means no attack type.
	/// </summary>
	none = 0,
	normal = 1,         // 普通
	building = 2,       // 建筑
}
