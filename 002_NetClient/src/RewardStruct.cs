/// <summary>
/// An item id and a count, passed by value.
/// </summary>
public struct RewardStruct
{
    public int Id;
    public int Count;

    public RewardStruct(int _id, int _count)
    {
        this.Id = _id;
        this.Count = _count;
    }
}
