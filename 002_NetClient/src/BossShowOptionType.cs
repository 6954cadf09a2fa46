public enum BossShowOptionType
{
}
