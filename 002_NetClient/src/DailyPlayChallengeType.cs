public enum DailyPlayChallengeType
{
}
