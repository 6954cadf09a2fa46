/// <summary>
/// Exchange shops. The value is the shop type of RefEquipOrangeExchangeSet and the RefLuckDraw id
/// of the draw behind the shop, and goes to the server as the exchange's _etype.
/// </summary>
public enum ExchangeType
{
    /// <summary>
    /// Not an exchange shop.
    /// </summary>
    None = 0,
    HeroShard = 1,
    HeroSoul = 2,
    OrangeEquip = 3,
    WeaponMaterial = 4,
    UGCFragment = 5,
}
