using System.Collections.Generic;
using NetClient;

/// <summary>
/// What the settlement window shows after a won dungeon, tower floor or trial: the stars and the
/// reward batches in the order the server sent them, and for a trial the attempts left.
/// </summary>
public class BattleSettlementWinbiz : CatBizBase
{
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
        star = _result._stars;
        rewards.Add(_result._rewards);
    }

    public BattleSettlementWinbiz(TrialFightWin2Ok _result)
    {
        leftTime = _result._left_time;
        rewards.Add(_result._rewards);
    }
}
