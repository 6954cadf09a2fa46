/*
 * Result of one duelist fight, filled by DuelistModel.OnRecv_FightRes and passed to the win or
 * failure window: outcome, names, icons, titles, stars, score change, rewards and both sides' hero
 * stats.
 */
using System.Collections.Generic;
using NetClient;

public class DuelistBattleResBiz : CatBizBase
{
    public bool Win;
    public string MyName;
    public string EnemyName;
    public int MyIcon;
    public int EnemyIcon;
    public string OldTitle;
    public string NewTitle;
    public int OldStar;
    public int NewStar;
    public int NextTitleScore;
    public int Score;
    public int AddScore;
    public int RewardGold;
    public bool TitleReward;
    public int DuelistCoin;
    public int DuelistDiamond;
    public int TeamExp;
    public List<DuelistPlayerHeroStat> MyHerosDemageData;
    public List<DuelistPlayerHeroStat> EnemyHerosDemageData;
}
