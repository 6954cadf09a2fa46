/*
 * Pairs a quest category with an integer value, built either from a TaskAchievement's type and
 * value or given directly.
 */
using NetClient;

public struct AchievementPoint
{
    public QuestCategory Category;
    public int Value;

    public AchievementPoint(TaskAchievement _achievement)
    {
        Category = (QuestCategory)_achievement._type;
        Value = (int)_achievement._val;
    }

    public AchievementPoint(QuestCategory _category, int _value)
    {
        Category = _category;
        Value = _value;
    }
}
