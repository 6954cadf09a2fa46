/*
 * Gathers what the async battle defeat screen shows. The challenger team comes from the battle
 * hero data, the player's team name and head icon from CharacterMgr, and the current grade from
 * the arena data. Gold, rank and team experience are passed in by the caller.
 */
using UniRx;

public class AsyncBattleFailBiz : CatBizBase
{
    public PvpFightInfo enemyAsyncTeamInfo;
    public string MyName;
    public int MyIcon;
    public int prestige;
    public int goldReward;
    public int rank;
    public int mMyStage;
    public int teamExp;

    public AsyncBattleFailBiz(IAsyncArenaData _iAsyncArenaData, IAsyncBattleHeroData _iAsyncBattleHeroData, int _goldReward,  int _rank , int _teamExp)
    {
        enemyAsyncTeamInfo = _iAsyncBattleHeroData.GetChallengerTeaminfo();
        goldReward = _goldReward;
        rank = _rank;
        MyName = CharacterMgr.Instance.TeamName.Value;
        MyIcon = CharacterMgr.Instance.TeamHeadIconId.Value;
        mMyStage = _iAsyncArenaData.GetGrade();
        teamExp = _teamExp;

    }
}
