/*
 * Pairs an item with a reactive count so views can follow changes; ResetCount sets that count to
 * zero.
 */
using UniRx;


public class ItemStack
{
    public ItemStack(int _count, Item _item)
    {
        this.Count = new ReactiveProperty<int>(_count);
        this.Item = _item;
    }

    public ItemStack()
    {
    }

    public ReactiveProperty<int> Count { get; private set; }

    public Item Item;

    public void ResetCount()
    {
        Count.Value = 0;
    }
}
