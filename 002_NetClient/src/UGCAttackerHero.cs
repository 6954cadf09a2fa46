/*
 * Copies a network attacker-hero record into a plain value, keeping the server star value divided
 * by ten with integer division, so 35 becomes 3.
 */
using NetClient;

public struct UGCAttackerHero
{
    public int id;
    public int level;
    public int star;
    public int rankLevel;

    public UGCAttackerHero(UgcAttackerHeroInfo _heroInfo)
    {
        id = _heroInfo._hero_id;
        level = _heroInfo._level;

        star = _heroInfo._star / 10;
        rankLevel = _heroInfo._rune_level;
    }
}
