/// <summary>
/// Starts at 1, so 0 has no named member.
/// </summary>
public enum QuestType
{
    mainLine = 1,    //主线
    daily = 2,    //日常
    branch = 3,    //支线
    achievement = 4    //成就
}
