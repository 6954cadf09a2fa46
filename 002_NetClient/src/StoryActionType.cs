/// <summary>
/// Story shown before or after a stage.
/// </summary>
public enum StoryActionType
{
	None = 0,
	TalkMode = 1,
	IllustrationMode = 2,
	NoneMode = 3,
}
