/// <summary>
/// An ItemStack that also stores the sid given at construction.
/// </summary>
public class RecycleItemStack : ItemStack
{
    public int sid;

    public RecycleItemStack(int _sid, int _count, Item _item) : base(_count, _item)
    {
        sid = _sid;
    }
}
