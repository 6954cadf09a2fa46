/// <summary>
/// Buys an item in the quantity given by itemNum.
/// </summary>
public interface IItemPurchase
{
	void Purchase(int itemNum);
}
