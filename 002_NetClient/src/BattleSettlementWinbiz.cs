using System.Collections.Generic;
using NetClient;

/// <summary>
/// What the settlement window shows after a won dungeon, tower floor or trial: the stars and the
/// reward batches in the order the server sent them, and for a trial the attempts left.
/// </summary>
public class BattleSettlementWinbiz : CatBizBase
{
    /// <summary>
    /// The stars won, one bit a star goal (bit 0 the first), as a campaign stage's result holds them.
    /// </summary>
    public int star;
    public List<GainItemBatch> rewards = new List<GainItemBatch>();
    /// <summary>
    /// Trial attempts left; -1 outside the trial.
    /// </summary>
    public int leftTime = -1;

    public BattleSettlementWinbiz(CustomPassResult2Ok _result)
    {
        star = _result._star;
        rewards.Add(_result._spawns_reward);
        rewards.Add(_result._bosses_reward);
        rewards.Add(_result._extra_reward);
        rewards.Add(_result._first_reward);
    }

    public BattleSettlementWinbiz(TowerFightWinOk2 _result)
    {
        // The tower sends how many stars the floor won (0 to 3), not which goals: as many bits from
        // the first are set.
        star = (1 << _result._stars) - 1;
        rewards.Add(_result._rewards);
    }

    public BattleSettlementWinbiz(TrialFightWin2Ok _result)
    {
        leftTime = _result._left_time;
        rewards.Add(_result._rewards);
    }
}
