/// <summary>
/// Why a boss challenge cannot start, as BossChallengeSelectBiz.TestChallengeBoss reports it
/// (1: the selected boss is not open to the team's power yet).
/// </summary>
public enum ChallengeBossError
{
    /// <summary> 战力不足 </summary>
    Power = 1
}
