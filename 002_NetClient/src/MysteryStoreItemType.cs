/// <summary>
/// 物品类型
/// </summary>
public enum MysteryStoreItemType
{
    /// <summary>
    /// Zero is a normal item.
    /// </summary>
    Normal = 0, // 普通物品
    Special = 1, // 特殊物品
}
