/// <summary>
/// How a condition set joins its children: all must hold (AND) or one is enough (OR).
/// </summary>
public enum EAIConditionType
{
	AND = 0,
	OR = 1,
}
