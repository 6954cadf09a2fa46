/// <summary>
/// Reads a currency amount by ItemType, or sets its starting value.
/// </summary>
public interface ICurrencyData
{
	int GetCurrency(ItemType _type);
	void InitCurrencyValue(int _value, ItemType _type);
}
