/// <summary>
/// Resources a UGC chest can hold; the value is the item id, as in a chest's ItemList.
/// </summary>
public enum ConsumerType
{
    /// <summary>
    /// Cloud iron (ItemType.CloudIron).
    /// </summary>
    Cloud = ItemType.CloudIron,
}
