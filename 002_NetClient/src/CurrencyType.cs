/// <summary>
/// The currency a shop good costs. Each value is the item id of that currency, the same number as
/// its ItemType, so (int)currencyType looks up its RefUniformItem.
/// </summary>
public enum CurrencyType
{
    Diamond = ItemType.Diamond,
    Gold = ItemType.Gold,
    Energy = ItemType.Energy,
    Vigour = ItemType.Vigour,
    Reputation = ItemType.Reputation,
    CloudIron = ItemType.CloudIron,
    TowerCoin = ItemType.TowerCoin,
    DuelistCoin = ItemType.DuelistCoin,
    MagicSpar = ItemType.MagicSpar,
    GuildMedal = ItemType.GuildMedal,
    Petroleum = ItemType.Petroleum,
    RefStone = ItemType.RefStone,
}
