/// <summary>
/// Buys a good in the quantity given by count.
/// </summary>
public interface IGoodPurchase
{
    void Purchase(int count);
}
