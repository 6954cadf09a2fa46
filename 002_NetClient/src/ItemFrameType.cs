/// <summary>
/// 物品框类型：通用物品框，碎片框
/// </summary>
public enum ItemFrameType
{
    /// <summary>
    /// The values are numbered explicitly, and they should not be renumbered.
    /// </summary>
    Normal = 0, // 普通物品框
    Shard = 1, // 碎片框
};
