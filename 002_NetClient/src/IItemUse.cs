/// <summary>
/// Uses an item in the quantity given by itemNum.
/// </summary>
public interface IItemUse
{
	void Use(int itemNum);
}
