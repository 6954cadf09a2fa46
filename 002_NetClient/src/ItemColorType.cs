/// <summary>
/// 物品颜色
/// Item colours by quality number; from Gold (4) on an equipment takes glyphs.
/// </summary>
public enum ItemColorType
{
    Gold = 4,
}
