public enum ArenaShopRack
{
}
