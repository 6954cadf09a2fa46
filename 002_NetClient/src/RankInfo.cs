/*
 * Holds one ranked entry: name, rank, level, combat power, heroes and three item stacks.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankInfo
{
    public string mName;
    public int rank;
    public int teamLevel;
    public int mTeamCombatPower;
    public List<TeamViewHeroData> mHeroList;
    public ItemStack Reputation;
    public ItemStack Crystal;
    public ItemStack Gold;
}
