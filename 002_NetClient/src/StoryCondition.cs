/// <summary>
/// Condition that starts a stage story, read by name; 0 is none.
/// </summary>
public enum StoryCondition
{
	None = 0,
}
