/// <summary>
/// All is 0 and is the default value.
/// </summary>
public enum SkillPhaseTargetType
{
	All = 0,    //全体成员
	Man = 1,    //男性成员
	Women = 2,    //女性成员
}
