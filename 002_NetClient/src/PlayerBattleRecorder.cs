/*
 * Per-player battle record: a name plus six int lists of hero ids, hurt values and levels.
 */
using System.Collections.Generic;

public struct PlayerBattleRecorder
{
	public string Name;
	public List<int> HeroId;
	public List<int> HeroHurt;
	public List<int> heroLevel;
	public List<int> heroRankLevel;
	public List<int> heroStarLevel;
	public List<int> heroBreakLevel;
}
