public enum ChallengeBossError
{
}
