/// <summary>
/// The two racks of the arena (reputation) shop. The server numbers the racks of a shop from 0
/// (Rack._idx), and the shop model casts that index to this type.
/// </summary>
public enum ArenaShopRack
{
    /// <summary> 普通商店 </summary>
    NormalShop = 0,

    /// <summary> 奖励商店 </summary>
    BonusShop = 1
}
