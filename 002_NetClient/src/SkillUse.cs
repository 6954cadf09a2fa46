/// <summary>
/// Use of a skill, read by name from the skill level table; its name is the language key.
/// </summary>
public enum SkillUse
{
	None = 0,
}
