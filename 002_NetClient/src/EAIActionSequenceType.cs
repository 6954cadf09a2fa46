/// <summary>
/// How a sequence runs its children: all, up to the first success, or up to the first failure.
/// </summary>
public enum EAIActionSequenceType
{
	EXECUTE_ALL = 0,
	BREAK_IF_TRUE = 1,
	BREAK_IF_FALSE = 2,
}
