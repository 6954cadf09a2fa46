/// <summary>
/// Whether a skill phase is a normal attack or a skill.
/// </summary>
public enum AttackType
{
	Normal = 0,
	Skill = 1,
}
