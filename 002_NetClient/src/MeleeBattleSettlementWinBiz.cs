/*
 * Holds the data for the melee battle settlement screens. The constructor finds the local player's
 * entry by fight id to take the gained score, sorts the list in place from best to worst, and
 * picks the top player's hero as the showcase MVP. It then adds the gained score to the
 * CharacterMgr weekly score. MeleeBattleOverProcess reads BestHeroId, and MeleeBattleSettlementWin
 * reads the sorted players, MyPlayerFightId and AddScore.
 */
using System;
using System.Collections.Generic;
using NetClient;

public class MeleeBattleSettlementWinBiz : CatBizBase
{
    /// <summary>
    /// The caller's list, sorted in place by the constructor.
    /// </summary>
    private List<FSFreePvPPlayerStat> players;
    private int weekScore;
    private int addScore;
    private int bestHeroId;
    private int myPlayerFightId;

    public MeleeBattleSettlementWinBiz(int _myPlayerFightId, List<FSFreePvPPlayerStat> _players)
    {
        players = _players;
        // With a null list, addScore, bestHeroId and myPlayerFightId all stay 0.
        if (players != null)
        {
            for (int i = 0; i < players.Count; i++)
            {
                // If no entry matches, addScore and myPlayerFightId stay 0, so no row is marked as
                // the local player.
                if (players[i]._player_id_in_fight == _myPlayerFightId)
                {
                    addScore = players[i]._score;
                    myPlayerFightId = players[i]._player_id_in_fight;
                    break;
                }
            }

            var tMetleBattleModel = Singleton<PersistentMgr>.Instance.GetInterface<MeleeBattleModel>();
            // Orders by higher score first, then by earlier final kill timestamp. For example,
            // C(70), B(50, t=100), A(50, t=200) sorts as C, B, A.
            players.Sort((a, b) =>
            {
                if (a._score > b._score)
                {
                    return -1;
                }
                else if (a._score < b._score)
                {
                    return 1;
                }
                else
                {
                    if (a._final_kill_timestamp < b._final_kill_timestamp)
                    {
                        return -1;
                    }
                    else if (a._final_kill_timestamp > b._final_kill_timestamp)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            });

            // The non-null list must have at least one entry. A top hero id below 100 is replaced
            // by 111 for the MVP showcase.
            if (players[0]._hero_id < 100)
            {
                CatDebugger.Log("由于排序后的第一名的英雄Id < 100, 这里保护措施设置为111.");
                bestHeroId = 111;
            }
            else
            {
                bestHeroId = players[0]._hero_id;
            }
        }

        // Computed even when players is null, in which case it equals the current weekly score.
        weekScore = Singleton<CharacterMgr>.Instance.MeleeBattleWeekScore + addScore;
    }

    public List<FSFreePvPPlayerStat> Players { get { return players; } }
    public int WeekScore { get { return weekScore; } }
    public int AddScore { get { return addScore; } }
    public int BestHeroId { get { return bestHeroId; } }

    public int MyPlayerFightId { get { return myPlayerFightId; } }

    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
    }

    protected override void OnDispose()
    {
        base.OnDispose();
    }
}
