/// <summary>
/// Which of a hero's UGC passive skills: RefUgcPassivitySkill keys them by index 1 and 2, so the
/// loop runs from FirstSkill up to, not including, Max.
/// </summary>
public enum UGCPassvitySkillIndex
{
    FirstSkill = 1,
    Max = 3,
}
