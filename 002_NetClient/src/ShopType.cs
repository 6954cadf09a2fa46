/// <summary>
/// None is -1 and numbering skips 0 to 2 and 7, so default(ShopType), which is 0, is unnamed.
/// </summary>
public enum ShopType
{
    None = -1,
    ReputationShop = 3,
    ConvenientBuyShop = 4,
    MysteryShop = 5,
    UGCShop = 6,
    DuelistShop = 8,
    TowerShop = 9,
    GuildShop = 10,
    HotShop = 11,
    VipHeroShop = 12,
    VipEquipShop = 13,
    VipGiftShop = 14,
    VipUGCShop = 15,
}
