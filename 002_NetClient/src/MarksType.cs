/// <summary>
/// 标记类型
/// </summary>
public enum MarksType
{
    /// <summary>
    /// Zero means no mark.
    /// </summary>
    None = 0,
    AddMaskBySelfMask = 1, // 自身添加标记
    AddMaskByHitTarget = 2, // 辐射打击范围内添加标记
    AddHurtByMask = 3, // 标记为不同时，伤害倍率
}
