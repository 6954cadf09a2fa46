/// <summary>
/// HeroList is an array, so copies of this struct share it.
/// </summary>
public struct PvpFightInfo
{
	public int FightID;//魔物猎群ID
    public string OpponentName;//对手名字
	public int OpponentLeven;//对手等级 
	public int[] HeroList;//英雄列表
	public int Icon;//大头像，只有榜一时有效
}
