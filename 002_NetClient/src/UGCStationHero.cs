/// <summary>
/// 驻守英雄
/// A hero placed on a cell of the 11 x 11 castle grid, with the levels it had when it
/// was placed. A value type, so copies of a form do not share it; an empty station has hero id 0
/// (the editors use index -1 for it).
/// </summary>
public struct UGCStationHero
{
    public int index;       //格子下标 x * 11 + z
    public int heroId;
    public int level;
    public int starLevel;
    public int starPhase;
    public int rankLevel;
    public int breakLevel;

    public UGCStationHero(int _index, int _heroId)
    {
        index = _index;
        heroId = _heroId;
        level = 0;
        starLevel = 0;
        starPhase = 0;
        rankLevel = 0;
        breakLevel = 0;
    }
}
