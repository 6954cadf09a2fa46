/*
 * Holds the client's duelist matchmaking flow and score state. JoinFightQueue registers handlers
 * and asks the server to start matching. The server's enter-battle notify stores the fight-server
 * details, and then a countdown or a window message calls OnRecv_EnterBattleFieldMsg once to
 * connect through NetBattleMgr. Fight results reach OnRecv_FightRes and become a
 * DuelistBattleResBiz for the result windows. ReqDuelistInfo and ReqDuelistRankInfo refresh the
 * reactive score, rank, title and star values behind the IDuelistRankModel getters, and every
 * score-to-title step uses the static ScoreRanks thresholds.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UniRx;
using NetClient;

public class DuelistModel : IDuelistModel, IDuelistRankModel, IPersistent
{
    //战斗服务器信息
    string serverIp;
    /// <summary>
    /// Together with serverIp, these are set by OnRecv_EnterBattleFieldNotify and passed unchanged
    /// to NetBattleMgr.EnterBattleField.
    /// </summary>
    ushort serverPort;
    string token;
    byte playerId;
    uint fightId;
    /// <summary>
    /// Set by JoinFightQueue and lowered by each update delta in CountDown2enterBattle; at zero or
    /// below, the battle field is entered.
    /// </summary>
    float countDownTime;
    /// <summary>
    /// Guards against a second entry when both the countdown and the EnterMultipPlayerBattle
    /// message fire, and tells the countdown to unregister itself.
    /// </summary>
    bool enterBattle;

    /// <summary>
    /// Static and filled only while empty, so it is shared by every instance: each RefDuelistTitle
    /// Score sorted ascending, which the static OnRecv_FightRes also reads.
    /// </summary>
    private static List<int> ScoreRanks = new List<int>();

    #region IDuelistModel Members

    //决斗者属性
    private ReactiveProperty<int> HighestDuelistScore;
    /// <summary>
    /// Created by Init and written by the request methods, so Init must run first; observers of the
    /// returned properties see each refresh.
    /// </summary>
    private ReactiveProperty<int> DuelistScore;
    private ReactiveProperty<int> DuelistRank;
    private ReactiveProperty<string> DuelistTitleName;
    private ReactiveProperty<string> DuelistTitleIcon;
    private ReactiveProperty<int> DuelistStar;

    private List<DuelistRankInfo> DuelistRankInfos;
    private float LastReqDuelistRankTime;

    /// <summary>
    /// The threshold reached by the current score, set by the info and rank-list refreshes; it is 0
    /// until one of them succeeds.
    /// </summary>
    private int ScoreRank;

    /// <summary>
    /// Returns the highest threshold not above _score. With thresholds 0, 100 and 300, a score of
    /// 250 passes 0 and 100, stops at 300 and returns 100; a score below every threshold returns 0.
    /// </summary>
    public int GetScoreRankByScore(int _score)
    {
        if (ScoreRanks.Count == 0)
        {
            RefDuelistTitle.Foreach((_r) => { ScoreRanks.Add(_r.Score); return false; });
            ScoreRanks.Sort();
        }
        int rank = 0;
        for (int i = 0; i < ScoreRanks.Count; i++)
        {
            if (_score >= ScoreRanks[i])
            {
                rank = ScoreRanks[i];
            }
            else { break; }
        }
        return rank;
    }

    #endregion


    #region IPersistent Members

    /// <summary>
    /// Creates the reactive properties and rank list that the responses write into, fills
    /// ScoreRanks if it is empty, and registers Back2TeamEditWin as LogicSession's session-built
    /// event.
    /// </summary>
    public void Init()
    {
        HighestDuelistScore = new ReactiveProperty<int>(0);
        DuelistScore = new ReactiveProperty<int>(0);
        DuelistRank = new ReactiveProperty<int>(0);
        DuelistTitleName = new ReactiveProperty<string>(string.Empty);
        DuelistTitleIcon = new ReactiveProperty<string>(string.Empty);
        DuelistStar = new ReactiveProperty<int>(0);

        DuelistRankInfos = new List<DuelistRankInfo>();

        if (ScoreRanks.Count == 0)
        {
            RefDuelistTitle.Foreach((_r) => { ScoreRanks.Add(_r.Score); return false; });
            ScoreRanks.Sort();
        }

        LogicSession.Instance.RegSessionBuiltEvent(Back2TeamEditWin);
    }
    #endregion

    /// <summary>
    /// Undoes Init's session-built registration and removes the notify handler that JoinFightQueue
    /// adds.
    /// </summary>
    public void Unit()
    {
        LogicSession.Instance.UnRegSessionBuiltEvent(Back2TeamEditWin);
        LogicSession.Instance.UnregNotifyHandler(InCodes.EnterBattleFieldNotify, OnRecv_EnterBattleFieldNotify);
    }


    /// <summary>
    /// Starts matchmaking. Each handler is removed before it is added, so repeated joins leave one
    /// registration. The countdown and enterBattle are reset so that a past fight cannot block this
    /// entry.
    /// </summary>
    public void JoinFightQueue()
    {
        LogicSession.Instance.UnregNotifyHandler(InCodes.EnterBattleFieldNotify, OnRecv_EnterBattleFieldNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.EnterBattleFieldNotify, OnRecv_EnterBattleFieldNotify);

        WinMsg.UnregisterMsg(WinMsgType.EnterMultipPlayerBattle, OnRecv_EnterBattleFieldMsg);
        WinMsg.RegisterMsg(WinMsgType.EnterMultipPlayerBattle, OnRecv_EnterBattleFieldMsg);

        MsgSender.UnregisterMsg(SendType.CancleNetFightMatch, OnRecv_LeaveFightQueueMsg);
        MsgSender.RegisterMsg(SendType.CancleNetFightMatch, OnRecv_LeaveFightQueueMsg);

        countDownTime = 1.91f;
        enterBattle = false;

        Singleton<NetBattleMgr>.Instance.Init();
        ProtoSender.Send_DuelistBeginFight((_protoSend, _protoRecv) =>
        {
            // OpOk swaps the team editor for the matching window. OpNg and OpNg2 only show a tip,
            // with error code 1 choosing OpeningTips. Other codes are ignored.
            switch (_protoRecv.InCode)
            {
                case InCodes.OpOk:
                    {
                        Singleton<UIWindowController>.Instance.CloseWindow(TeamEditWin.WinName, true);
                        Singleton<UIWindowController>.Instance.OpenWindow(WaitingmatchWin.WinName);
                    } break;
                case InCodes.OpNg:
                    {
                        // 匹配失败
                        GameMessage.TipsMessage(GameMessage.GetLang("MatchFailure"), 200f, 1f);
                    } break;
                case InCodes.OpNg2:
                    {
                        OpNg2 opNg = new OpNg2();
                        _protoRecv.UnPack<OpNg2>(opNg);
                        if (opNg._err_code == 1u)
                        {
                            GameMessage.TipsMessage(GameMessage.GetLang("OpeningTips"), 200f, 1f);
                        }
                        else
                        {
                            GameMessage.TipsMessage(GameMessage.GetLang("MatchFailure"), 200f, 1f);
                        }
                    } break;
            }
        });
    }

    /// <summary>
    /// Cancel-match handler, ignored outside the Duelist dungeon type; only an OpOk reply returns
    /// to team editing, so a refused cancel keeps the matching window.
    /// </summary>
    public void OnRecv_LeaveFightQueueMsg(params object[] _objs)
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.Duelist) { return; }

        ProtoSender.Send_DuelistCancelFight((_protoSend, _protoRecv) =>
        {
            InCodes inCode = _protoRecv.InCode;
            if (inCode == InCodes.OpOk)
            {
                Back2TeamEditWin();
            }
        });
    }

    /// <summary>
    /// Does nothing unless the matching window is open, so a session rebuild on another screen
    /// leaves that screen alone; otherwise it replaces the matching window with a Duelist attacker
    /// team editor and clears NetBattleMgr.
    /// </summary>
    private void Back2TeamEditWin()
    {
        if (Singleton<UIWindowController>.Instance.IsWindowOpened(WaitingmatchWin.WinName))
        {
            Singleton<UIWindowController>.Instance.CloseWindow(WaitingmatchWin.WinName, true);
            var biz = new TeamEditBiz(true, EDungeonType.Duelist, EDungeonTeamType.Attacker, TeamEditType.Duelist, 0);
            Singleton<UIWindowController>.Instance.OpenWindow(TeamEditWin.WinName, biz);


            Singleton<NetBattleMgr>.Instance.Clear();
        }
    }

    /// <summary>
    /// Match-found notify: outside the Duelist dungeon type it is dropped; otherwise it stores the
    /// fight-server fields, closes level selection, stops the matching wait and starts
    /// CountDown2enterBattle on the game timer.
    /// </summary>
    private void OnRecv_EnterBattleFieldNotify(ProtoRecv _protoRecv)
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.Duelist) { return; }

        EnterBattleFieldNotify enterBattleFieldNotify = new EnterBattleFieldNotify();
        _protoRecv.UnPack<EnterBattleFieldNotify>(enterBattleFieldNotify);
        CatDebugger.Log(string.Format("OnRecv_EnterBattleFieldNotify : serverIp:{0} serverPort:{1}",
            enterBattleFieldNotify._fight_server_addr, enterBattleFieldNotify._fight_server_port));

        serverIp = enterBattleFieldNotify._fight_server_addr;
        serverPort = enterBattleFieldNotify._fight_server_port;
        token = enterBattleFieldNotify._token;
        playerId = enterBattleFieldNotify._player_id;
        fightId = enterBattleFieldNotify._fight_id;

        Singleton<UIWindowController>.Instance.CloseWindow("LevelSelectWin", true);

        Singleton<WaitingmatchWinProxy>.Instance.StopWaitingmatch();

        GameTimer.Instance.UpdateCallBack.Add(CountDown2enterBattle);
    }

    /// <summary>
    /// Once countDownTime reaches zero, this calls OnRecv_EnterBattleFieldMsg each tick until
    /// enterBattle is set, then removes itself. From 1.91 with a 0.5 delta, the fourth tick leaves
    /// about -0.09, enters the field and unregisters in that same tick. If the window message
    /// entered first, the next tick removes the callback.
    /// </summary>
    void CountDown2enterBattle(float _delta)
    {
        countDownTime -= _delta;

        if (countDownTime <= 0)
        {
            OnRecv_EnterBattleFieldMsg();
        }

        if (enterBattle)
        {
            GameTimer.Instance.UpdateCallBack.Del(CountDown2enterBattle);
        }
    }

    /// <summary>
    /// Reached from the countdown or from the EnterMultipPlayerBattle message; the flag lets the
    /// first caller through and makes later calls return.
    /// </summary>
    private void OnRecv_EnterBattleFieldMsg(params object[] _objs)
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.Duelist) { return; }

        if (enterBattle) { return; }

        enterBattle = true;

        // The first callback closes the matching window, reopens the Duelist team editor and
        // clears NetBattleMgr; the second closes the team editor and hides main-city bubbles and
        // building names.
        Singleton<NetBattleMgr>.Instance.EnterBattleField(
            serverIp,
            serverPort,
            fightId,
            token,
            playerId,
            () =>
            {
                CatDebugger.Log("Built Fight Session Bind Clinet OpNg");

                Singleton<UIWindowController>.Instance.CloseWindow(WaitingmatchWin.WinName, true);

                var biz = new TeamEditBiz(true, EDungeonType.Duelist, EDungeonTeamType.Attacker, TeamEditType.Duelist, 0);
                Singleton<UIWindowController>.Instance.OpenWindow(TeamEditWin.WinName, biz);

                Singleton<NetBattleMgr>.Instance.Clear();
            },
            () =>
            {
                CatDebugger.Log("Built Fight Session Success");

                Singleton<UIWindowController>.Instance.CloseWindow(TeamEditWin.WinName, true);
                SingletonMonoBehaviour<UIRootTwoD>.Instance.HideMainCityBubble();
                SingletonMonoBehaviour<UIRootTwoD>.Instance.HideBuildingName();
            },
            OnRecv_FightRes,
            null);
    }

    /// <summary>
    /// Static, so it uses only ScoreRanks and singletons. A DuelistFightResult becomes a
    /// DuelistBattleResBiz shown in the win or failure window; OpNg shows a confirm box that
    /// returns to the main stage.
    /// </summary>
    public static void OnRecv_FightRes(ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.DuelistFightResult:
                {
                    //战斗结果
                    var duelistFightResult = new DuelistFightResult();
                    _protoRecv.UnPack<DuelistFightResult>(duelistFightResult);

                    var biz = new DuelistBattleResBiz();
                    biz.Win = duelistFightResult._win;
                    biz.MyName = Singleton<CharacterMgr>.Instance.TeamName.Value;
                    biz.MyIcon = Singleton<CharacterMgr>.Instance.TeamHeadIconId.Value;

                    biz.RewardGold = (int)duelistFightResult._gold;

                    biz.TeamExp = 0;
                    // TeamExp takes the quantity of the reward with item id 4; with none it stays
                    // 0, and with several the last one wins.
                    for (int i = 0; i < duelistFightResult._rewards._item_set.Count; i++)
                    {
                        if (duelistFightResult._rewards._item_set[i]._item_id == 4)
                        {
                            biz.TeamExp = (int)duelistFightResult._rewards._item_set[i]._quantity;
                        }
                    }

                    biz.Score = duelistFightResult._score;
                    biz.AddScore = duelistFightResult._add_score;

                    // If no threshold is at or below Score, newRank stays 0 and nextTitleRank
                    // stays -1 for the lookups below.
                    int oldRank = 0, newRank = 0, nextTitleRank = -1;
                    // With thresholds 0, 100 and 300, Score 320 and AddScore 30 (290 before the
                    // fight), newRank ends at 300. The inner search drops to 100 for oldRank
                    // because 290 is under 300, and nextTitleRank stays 300 because no higher
                    // threshold exists.
                    for (int i = 0; i < ScoreRanks.Count; i++)
                    {
                        if (ScoreRanks[i] <= biz.Score)
                        {
                            newRank = ScoreRanks[i];
                            if (i > 0)
                            {
                                // A pre-fight score still at or above this threshold means no
                                // title change here; otherwise the search walks down to the
                                // highest threshold the pre-fight score met.
                                if (biz.Score - biz.AddScore >= ScoreRanks[i]) { oldRank = newRank; }
                                else
                                {
                                    for (int j = i; j >= 0; j--)
                                    {
                                        if (biz.Score - biz.AddScore >= ScoreRanks[j])
                                        {
                                            oldRank = ScoreRanks[j];
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                oldRank = newRank;
                            }

                            if (i + 1 < ScoreRanks.Count)
                            {
                                nextTitleRank = ScoreRanks[i + 1];
                            }
                            else
                            {
                                nextTitleRank = newRank;
                            }
                        }
                        else { break; }
                    }

                    // After a loss the pre-fight score may have reached thresholds above Score, so
                    // the highest threshold it reached is taken from the whole list.
                    for (int i = 0; i < ScoreRanks.Count; i++)
                    {
                        if (biz.Score - biz.AddScore >= ScoreRanks[i] && ScoreRanks[i] > oldRank) { oldRank = ScoreRanks[i]; }
                    }

                    RefDuelistTitle oldTitle = RefDuelistTitle.GetRefdata(oldRank);
                    RefDuelistTitle newTitle = RefDuelistTitle.GetRefdata(newRank);
                    RefDuelistTitle nextTitle = RefDuelistTitle.GetRefdata(nextTitleRank);

                    biz.OldTitle = oldTitle.TitleIcon;
                    biz.NewTitle = newTitle.TitleIcon;
                    biz.NextTitleScore = nextTitle.Score;

                    // Stars are whole PreStar steps above the title threshold. On a title change
                    // the old star is 0 and the new one counts from newRank: Score 320, newRank
                    // 300 and PreStar 10 give 2. These values are not capped at 5.
                    if (oldTitle != newTitle)
                    {
                        biz.OldStar = 0;
                        biz.NewStar = (biz.Score - newRank) / newTitle.PreStar;
                    }
                    else
                    {
                        biz.OldStar = (biz.Score - biz.AddScore - oldTitle.Score) / oldTitle.PreStar;
                        biz.NewStar = (biz.Score - newTitle.Score) / newTitle.PreStar;
                    }

                    // Coin and diamond amounts are copied only when the extra reward flag is set;
                    // otherwise they stay 0.
                    biz.TitleReward = duelistFightResult._extra_reward;
                    if(duelistFightResult._extra_reward) {
                        biz.DuelistCoin = (int)duelistFightResult._extra_coin;
                        biz.DuelistDiamond = (int)duelistFightResult._extra_diamond;
                    }

                    // With fewer than two entries, the enemy name, icon and both hero-stat lists
                    // keep their defaults. The opponent is always whichever of indexes 0 and 1 is
                    // not ours.
                    if (duelistFightResult._player_stats.Count >= 2)
                    {
                        var myIndex = 0;
                        var oppIndex = 0;

                        // 如果 userID 一样， 取 nikename
                        if (duelistFightResult._player_stats[0]._gid == duelistFightResult._player_stats[1]._gid)
                        {
                            if (duelistFightResult._player_stats[0]._name.Equals(biz.MyName))
                            {
                                myIndex = 0;
                                oppIndex = 1;
                            }
                            else
                            {
                                myIndex = 1;
                                oppIndex = 0;
                            }
                        }
                        else
                        {
                            // Different gids: entry 0 is ours only if its gid equals the
                            // character's ServerId; otherwise entry 1 is ours.
                            if (duelistFightResult._player_stats[0]._gid == (uint)Singleton<CharacterMgr>.Instance.ServerId.Value)
                            {
                                myIndex = 0;
                                oppIndex = 1;
                            }
                            else
                            {
                                myIndex = 1;
                                oppIndex = 0;
                            }
                        }


                        biz.EnemyName = duelistFightResult._player_stats[oppIndex]._name;
                        biz.EnemyIcon = duelistFightResult._player_stats[oppIndex]._icon;

                        biz.MyHerosDemageData = duelistFightResult._player_stats[myIndex]._hero_stats;
                        biz.EnemyHerosDemageData = duelistFightResult._player_stats[oppIndex]._hero_stats;
                    }

                    // A win opens the result window after the stage's victory show, and only when
                    // the stage is a MultiDungeonStage; a loss closes the battle window and opens
                    // the failure window at once.
                    if (biz.Win)
                    {
                        var stage = Singleton<StageMgr>.Instance.Stage as MultiDungeonStage;
                        if (stage != null)
                        {
                            stage.ProcessVictoryShow(delegate
                            {
                                Singleton<UIWindowController>.Instance.OpenWindow(AsyncArenaBattleWinWin.WinName, biz);
                            });
                        }
                    }
                    else
                    {
                        Singleton<UIWindowController>.Instance.CloseWindow("DuelistBattleWin", true);
                        Singleton<UIWindowController>.Instance.OpenWindow(AsyncArenaBattleFailureWin.WinName, biz);
                    }
                } break;
            case InCodes.OpNg:
                {
                    string content = RefLanguage.GetLanguage("NetWorkErrorTips").Content;
                    string confirm = RefLanguage.GetLanguage("Confirm").Content;
                    // The last argument re-enters the main stage, calls the _cb it receives, then
                    // opens the main and resource windows.
                    GameMessage.NetConfirmCancelBox(content, null, confirm, null, () =>
                    {
                        SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(true, (_cb) =>
                        {
                            _cb();
                            Singleton<UIWindowController>.Instance.OpenWindow(MainWin.WinName);
                            Singleton<UIWindowController>.Instance.OpenWindow(ResourceWin.WinName);
                        });
                    });

                }
                break;
        }
    }

    public static void OnRecv_FightResQuietly(ProtoRecv _protoRecv)
    {
    }

    /// <summary>
    /// OpOk reports true and OpNg reports false; any other code never calls _cb.
    /// </summary>
    public void QueryInChallengeDur(System.Action<bool> _cb)
    {
        ProtoSender.Send_DuelistQueryOpen((_ps, _pr) =>
        {
            switch (_pr.InCode)
            {
                case InCodes.OpOk:
                    {
                        _cb(true);
                    } break;
                case InCodes.OpNg:
                    {
                        _cb(false);
                    } break;
            }
        });
    }

    #region IDuelistRankModel Members

    public int GetScoreRank()
    {
        return ScoreRank;
    }

    public ReactiveProperty<int> GetRpHighestDuelistScore()
    {
        return HighestDuelistScore;
    }

    public ReactiveProperty<int> GetRpDuelistScore()
    {
        return DuelistScore;
    }

    public ReactiveProperty<int> GetRpDuelistRank()
    {
        return DuelistRank;
    }

    public ReactiveProperty<string> GetRpDuelistTitleName()
    {
        return DuelistTitleName;
    }

    public ReactiveProperty<string> GetRpDuelistTitleIcon()
    {
        return DuelistTitleIcon;
    }

    public ReactiveProperty<int> GetRpDuelistStar()
    {
        return DuelistStar;
    }

    public List<DuelistRankInfo> GetDuelistRankInfos()
    {
        return DuelistRankInfos;
    }


    /// <summary>
    /// On DuelistQuerySceneOk this updates coins, highest score, score and rank, then sets title
    /// name, icon and star from the score. The callback gets true only for that code. A highest
    /// score of 0 is shown as the lowest threshold.
    /// </summary>
    public void ReqDuelistInfo(System.Action<bool> _callBack)
    {
        ProtoSender.Send_DuelistQueryScene((_ps, _pr) =>
        {
            switch (_pr.InCode)
            {
                case InCodes.DuelistQuerySceneOk:
                    {
                        var data = new DuelistQuerySceneOk();
                        _pr.UnPack<DuelistQuerySceneOk>(data);
                        
                        Singleton<CurrencyMgr>.Instance.DuelistCoin.Value = (int)data._duelist_coin;

                        HighestDuelistScore.Value = data._duelist_max_score == 0 ? ScoreRanks[0] : data._duelist_max_score;
                        DuelistScore.Value  = data._duelist_score;
                        DuelistRank.Value = data._my_rank;

                        int curScore = DuelistScore.Value;
                        // ScoreRank is not reset first, so a score below every threshold keeps the
                        // value from the previous refresh.
                        for (int i = 0; i < ScoreRanks.Count; i++)
                        {
                            if (curScore >= ScoreRanks[i])
                            {
                                ScoreRank = ScoreRanks[i];
                            }
                            else { break; }
                        }

                        RefDuelistTitle title = RefDuelistTitle.GetRefdata(ScoreRank);
                        DuelistTitleName.Value = title.TitleName;
                        DuelistTitleIcon.Value = title.TitleIcon;

                        // ScoreRank 100, score 180 and PreStar 20 give 4 stars; a score of 260
                        // gives 8, which is shown as 5.
                        int star = (curScore - ScoreRank) / title.PreStar;
                        DuelistStar.Value = star <= 5 ? star : 5;
                    } break;
            }
            if (_callBack != null) { _callBack(_pr.InCode == InCodes.DuelistQuerySceneOk); }
        });
    }

    /// <summary>
    /// A non-empty list under 20 seconds old is served without a request. Success replaces the list
    /// and updates rank, score, ScoreRank and the capped star, but not title name or icon. OpNg
    /// reports false, and other codes never call back.
    /// </summary>
    public void ReqDuelistRankInfo(System.Action<bool> _callBack)
    {
        if (DuelistRankInfos.Count > 0 && Time.time - LastReqDuelistRankTime < 20f)
        {
            _callBack(true);
            return;
        }
        // The time is stamped before sending, so when a list is cached, even a failed refresh
        // defers the next request by 20 seconds.
        LastReqDuelistRankTime = Time.time;

        ProtoSender.Send_DuelistQueryRankList((_ps, _pr) =>
        {
            switch (_pr.InCode)
            {
                case InCodes.DuelistQueryRankListOk:
                    {
                        var data = new DuelistQueryRankListOk();
                        _pr.UnPack<DuelistQueryRankListOk>(data);

                        DuelistRank.Value = data._my_rank;
                        DuelistRankInfos = data._rank_infos;
                        DuelistScore.Value = data._my_score;

                        int curScore = DuelistScore.Value;
                        for (int i = 0; i < ScoreRanks.Count; i++)
                        {
                            if (curScore >= ScoreRanks[i])
                            {
                                ScoreRank = ScoreRanks[i];
                            }
                            else { break; }
                        }

                        RefDuelistTitle title = RefDuelistTitle.GetRefdata(ScoreRank);

                        int star = (DuelistScore.Value - ScoreRank) / title.PreStar;
                        DuelistStar.Value = star <= 5 ? star : 5;

                        _callBack(true);
                    } break;
                case InCodes.OpNg:
                    {
                        _callBack(false);
                    } break;
            }
        });
    }

    #endregion
}
