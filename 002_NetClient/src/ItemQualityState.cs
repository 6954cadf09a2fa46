/// <summary>
/// 物品品质
/// The quality numbers the server gives (the index of Constant.QualityColor): 3 blue, 4 purple,
/// 5 orange.
/// </summary>
public enum ItemQualityState
{
    Blue = 3,
    Purple = 4,
    Orange = 5,
}
