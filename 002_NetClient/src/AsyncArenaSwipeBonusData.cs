/// <summary>
/// One item of an arena reward: the reward shown for the current rank, or what one sweep fight
/// gave.
/// </summary>
public class AsyncArenaSwipeBonusData
{
    public int mItemId;

    public int mItemNum;
}
