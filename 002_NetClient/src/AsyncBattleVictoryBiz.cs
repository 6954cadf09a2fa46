/*
 * Gathers what the async battle victory screen shows: the challenger team from the battle hero
 * data, the player's team name, and the captain of the AsyncBattle attacker team. Rewards, old and
 * new rank, old and new grade, rank gain and team experience are passed in by the caller.
 */
using UniRx;

public class AsyncBattleVictoryBiz : CatBizBase
{
    public PvpFightInfo enemyAsyncTeamInfo;
    public int prestige;
    public int coin;
    public int diamond;
    public int newrank;
    public int Oldrank;
    /// <summary>
    /// These two hold the old and new grade; the 0 defaults are always overwritten by the
    /// constructor.
    /// </summary>
    public int OldPeriodNumber = 0;
    public int NewPeriodNumber = 0;
    public int RankUp = 0;
    public int TeamExp;

    public string PlayerName;
    public int PlayerCaptainID;

    public AsyncBattleVictoryBiz(IAsyncArenaData _iAsyncArenaData, IAsyncBattleHeroData _iAsyncBattleHeroData, int _prestige, int _coin, int _diamond,
        int _oldrank, int _newrank,int _oldGrade, int _newGrade, int _rankUp, int _teamExp)
    {
        enemyAsyncTeamInfo = _iAsyncBattleHeroData.GetChallengerTeaminfo();
        PlayerName = CharacterMgr.Instance.TeamName.Value;
        // The captain is read from the attacker team as it stands at the moment this object is
        // built.
        BattleTeamBiz PlayerTeam = BattleTeamMgr.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.AsyncBattle, EDungeonTeamType.Attacker));
        PlayerCaptainID = PlayerTeam.CaptainId;
        prestige = _prestige;
        coin = _coin;
        diamond = _diamond;
        newrank = _newrank;
        Oldrank = _oldrank;
        OldPeriodNumber = _oldGrade;
        NewPeriodNumber = _newGrade;
        RankUp = _rankUp;
        TeamExp = _teamExp;

    }
}
