public enum AchievementsType
{
}
