/// <summary>
/// Progress of an action command.
/// </summary>
public enum ActionStatus
{
	@await = 0,
	doing = 1,
	finish = 2,
}
