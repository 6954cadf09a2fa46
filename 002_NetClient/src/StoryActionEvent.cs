/// <summary>
/// Step of the second story mode that has just ended.
/// </summary>
public enum StoryActionEvent
{
	None = 0,
	BlackCurtainEnd = 1,
	CloudsCloseEnd = 2,
	CloudsOpenEnd = 3,
	DialogShowEnd = 4,
	OpenWithoutBgEnd = 5,
	FontEnd = 6,
}
