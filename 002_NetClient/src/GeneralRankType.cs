public enum GeneralRankType
{
}
