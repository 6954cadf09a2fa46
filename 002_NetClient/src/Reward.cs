/// <summary>
/// One reward entry to show: an item id, how many, and for a hero card its star level.
/// </summary>
public class Reward
{
    public int ItemId;
    public int Count;
    public int StarLevel;

    public Reward()
    {
    }

    public Reward(int _itemId, int _starLevel, int _count)
    {
        this.ItemId = _itemId;
        this.StarLevel = _starLevel;
        this.Count = _count;
    }
}
