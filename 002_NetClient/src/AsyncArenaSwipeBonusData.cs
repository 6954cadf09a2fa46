public class AsyncArenaSwipeBonusData
{
}
