/// <summary>
/// 物品获取途径
/// Groups among the RefItemIndex types: a stage fight is a stage way.
/// </summary>
public static class ItemObtainType
{
    public const ItemAcquiringType StageFight = ItemAcquiringType.stage;
}
