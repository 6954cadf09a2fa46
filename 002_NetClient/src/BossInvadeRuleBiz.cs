/*
 * Passes 102 to the general rule base and returns the boss rank reward ids from the reference
 * table.
 */
using System.Collections.Generic;

public class BossInvadeRuleBiz : GeneralRuleBiz
{
	public BossInvadeRuleBiz() : base (102) { }

	public List<int> GetAllBossRankRewardId()
	{
		return RefbossRankReward.GetAllRankReward ();
	}
}
