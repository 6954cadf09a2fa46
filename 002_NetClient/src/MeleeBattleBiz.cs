/*
 * Tracks the local player's three deployed heroes and the scoreboard for a free PvP melee battle,
 * and passes battle events on to UI listeners. The constructor seeds each hero's death flag from
 * its HP and the player list from the game info. It then attaches handlers to the caller's death,
 * revive, join and leave delegates and registers for server kill notifications. Each handler
 * updates the shared state first and then forwards the event to the delegates that windows add
 * through the Reg methods. The player list is ordered by score, highest first, with ties going to
 * the earlier kill timestamp. Clear unregisters the kill handler and drops all listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MeleeBattleBiz : CatBizBase
{
    private int myPlayerId;
    private Actor myHeroOnField;                    //主角色
    private NetHeroBaseData myHeroBaseData01;       //上阵玩家英雄
    private NetHeroBaseData myHeroBaseData02;
    private NetHeroBaseData myHeroBaseData03;
    /// <summary>
    /// A set flag marks that slot's hero as dead; the three flags are reset together once all three
    /// are dead.
    /// </summary>
    private bool hero01IsDead;
    private bool hero02IsDead;
    private bool hero03IsDead;

    private List<NetClient.FSFreePvPPlayerInfo> playerInfos = new List<NetClient.FSFreePvPPlayerInfo>();        //玩家信息列表

    private System.Action onMyHeroDead;     //我的英雄死亡
    private System.Action<Actor> onMyHeroResuscitate;       //我的英雄复活
    private System.Action<NetClient.FSFreePvPPlayerInfo> onAddPlayer;      // 加入战场
    private System.Action<int> onRemovePlayer;    // 离开战场
    /// <summary>
    /// Arguments, in call order: killer name, victim name, killer player id, hero id, continuous
    /// kills, total kills, and whether the killer's score changed.
    /// </summary>
    private System.Action<string, string, int, int, int, int, bool> onkillMsg;    //击杀信息
    /// <summary>
    /// Holds the callback for the one pending relive purchase and is cleared once its reply
    /// arrives.
    /// </summary>
    private System.Action<bool> buyReliveCallback;     //购买复活回调


    public MeleeBattleBiz(int _myPlayerId, Actor _myHeroOnField, NetHeroBaseData _myHeroBaseData01, NetHeroBaseData _myHeroBaseData02, NetHeroBaseData _myHeroBaseData03, Dictionary<int, int> pid2heroId,
        NetClient.FSFreePvPGameInfoNotify _gameInfo, ref Action<int, bool, NetHeroBaseData, bool> _onHeroDead, ref Action<int, bool, Actor, bool> _onHeroResuscitate
        , ref Action<NetClient.FSFreePvPPlayerInfo, Actor> _onAddPlayerNotify, ref Action<int> _onRemovePlayer)
    {
        myPlayerId = _myPlayerId;
        myHeroOnField = _myHeroOnField;
        myHeroBaseData01 = _myHeroBaseData01;
        myHeroBaseData02 = _myHeroBaseData02;
        myHeroBaseData03 = _myHeroBaseData03;
        // A hero with zero HP at construction starts as dead; any other HP counts as alive.
        Hero01IsDead = myHeroBaseData01.Hp == 0;
        Hero02IsDead = myHeroBaseData02.Hp == 0;
        Hero03IsDead = myHeroBaseData03.Hp == 0;
        // The list object from the game info is kept rather than copied, so the sorting and edits
        // below change that same list.
        playerInfos = _gameInfo._player_infos;
        //积分 killtime
        playerInfos.Sort((_a, _b) =>
        {
            // Sorts by descending score, and on a tie the smaller kill timestamp comes first.
            // Example: entries 50@200, 30@50 and 50@100 end up ordered 50@100, 50@200, 30@50.
            int retval = _b._score.CompareTo(_a._score);
            if (retval == 0)
            {
                return _a._kill_timestamp.CompareTo(_b._kill_timestamp);
            }
            return retval;
        });

        //英雄死亡
        _onHeroDead += (_group, _isMyPlayer, _d, _1) =>
        {
            // The delegates are ref parameters, so these += add handlers to the caller's own
            // delegate variables. Only deaths of the local player's heroes change state here.
            if (_isMyPlayer)
            {
                // There is no hero on the field until a revive event supplies a new actor.
                myHeroOnField = null;
                // The dead hero is matched to a slot by instance id; an id that matches no slot
                // sets no flag.
                if (_d.HeroInstId == myHeroBaseData01.HeroInstId)
                    Hero01IsDead = true;
                else if (_d.HeroInstId == myHeroBaseData02.HeroInstId)
                    Hero02IsDead = true;
                else if (_d.HeroInstId == myHeroBaseData03.HeroInstId)
                    Hero03IsDead = true;
                
                // When the last living hero dies, all three flags return to alive. Example: 01 and
                // 02 are dead and 03 dies, so all three flags become false.
                if (Hero01IsDead && Hero02IsDead && Hero03IsDead)
                {
                    Hero01IsDead = false;
                    Hero02IsDead = false;
                    Hero03IsDead = false;
                }

                if (onMyHeroDead != null)
                {
                    onMyHeroDead();
                }
            }
        };
        //英雄复活(战场模型)
        _onHeroResuscitate += (_group, _isMyPlayer, _d, _1) =>
        {
            if (_isMyPlayer)
            {
                // The revived actor becomes the tracked hero on the field.
                myHeroOnField = _d;
                if (onMyHeroResuscitate != null)
                {
                    onMyHeroResuscitate(_d);
                }
            }
        };
        _onAddPlayerNotify += (_d, _a) =>
        {
            // Scans the whole list, so if several entries share the id, the last one found is the
            // one removed.
            NetClient.FSFreePvPPlayerInfo _playerInfo = null;
            for (int _i = 0; _i < playerInfos.Count; _i++)
            {
                if (_d._player_id == playerInfos[_i]._player_id)
                {
                    //这里应该发生了错误，删除/处理id相同的玩家信息
                    _playerInfo = playerInfos[_i];
                }
            }
            if (_playerInfo != null)
            {
                playerInfos.Remove(_playerInfo);
                CatDebugger.LogError("MeleeBattleBiz._onAddPlayerNotify 玩家重复");
            }
            // The new player is appended without a sort and stays at the end until the next sort
            // runs.
            playerInfos.Add(_d);

            if (onAddPlayer != null)
            {
                onAddPlayer.Invoke(_d);
            }
        };
        _onRemovePlayer += (_pid) =>
        {
            // If no entry has the id, Remove is given null and the list is unchanged, but
            // listeners are still told of the removal.
            NetClient.FSFreePvPPlayerInfo _removePlayerInfo = null;
            for (int _i = 0; _i < playerInfos.Count; _i++)
            {
                if (_pid == playerInfos[_i]._player_id)
                {
                    _removePlayerInfo = playerInfos[_i];
                }
            }
            playerInfos.Remove(_removePlayerInfo);
            // Sorting here also moves any players appended by a join into score order.
            playerInfos.Sort((_a, _b) =>
            {
                int retval = _b._score.CompareTo(_a._score);
                if (retval == 0)
                {
                    return _a._kill_timestamp.CompareTo(_b._kill_timestamp);
                }
                return retval;
            });
            if (onRemovePlayer != null)
            {
                onRemovePlayer(_pid);
            }
        };
        
        // Stays registered until Clear unregisters it.
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSFreePvPKillNotify, OnRecv_FSFreePvPKillNotify);
    }

    public int MyPlayerId
    {
        get { return myPlayerId; }
    }

    public bool Hero01IsDead
    {
        get { return hero01IsDead; }
        private set { hero01IsDead = value; }
    }

    public bool Hero02IsDead
    {
        get { return hero02IsDead; }
        private set { hero02IsDead = value; }
    }

    public bool Hero03IsDead
    {
        get { return hero03IsDead; }
        private set { hero03IsDead = value; }
    }

    public Actor MyHeroOnField
    {
        get { return myHeroOnField; }
    }

    public NetHeroBaseData MyHeroBaseData01
    {
        get { return myHeroBaseData01; }
    }

    public NetHeroBaseData MyHeroBaseData02
    {
        get { return myHeroBaseData02; }
    }

    public NetHeroBaseData MyHeroBaseData03
    {
        get { return myHeroBaseData03; }
    }

    public string TimeLeftStr
    {
        // Returns the remaining battle time as minutes-and-seconds text. A local time at or past
        // the finish gives zero rather than an unsigned wraparound. Example: a finish of 95000 ms
        // and a local time of 20500 ms leave 74500 ms, which is 74 seconds.
        get
        {
            uint _dungeonFinTimeMs = Singleton<NetBattleMgr>.Instance.DungeonFinTimeMs;
            uint _localTimeMs = Singleton<NetBattleMgr>.Instance.LocalTimeMs;
            uint _timeLeft = 0;
            if (_localTimeMs < _dungeonFinTimeMs)
            {
                _timeLeft = _dungeonFinTimeMs - _localTimeMs;
            }
            return TimeUtil.ConvertSecondsToFormatStringMS((int)_timeLeft / 1000);
        }
    }

    public void Send_FSBuyRelive(System.Action<bool> callBack)
    {
        // Only one callback is held at a time, so a second call before the reply replaces the
        // first.
        buyReliveCallback = callBack;
        NetClient.ProtoSend _protoSend = new NetClient.ProtoSend(NetClient.OutCodes.FSBuyRelive, NetClient.MessageType.Request, 102, new NetClient.FSBuyRelive(), true);
        NetClient.FightSession.Instance.Send(_protoSend, OnRecv_FSBuyRelive, false);
    }

    public void RegOnMyHeroDead(System.Action _onMyHeroDead)
    {
        onMyHeroDead += _onMyHeroDead;
    }

    public void RegOnHeroResuscitate(System.Action<Actor> _onMyHeroResuscitate)
    {
        onMyHeroResuscitate += _onMyHeroResuscitate;
    }

    public void RegOnAddPlayer(System.Action<NetClient.FSFreePvPPlayerInfo> _onAddPlayer)
    {
        onAddPlayer += _onAddPlayer;
    }

    public void RegOnRemovePlayer(System.Action<int> _onRemovePlayer)
    {
        onRemovePlayer += _onRemovePlayer;
    }

    public void RegOnkillMsg(System.Action<string, string, int, int, int, int, bool> _onkillMsg)
    {
        onkillMsg += _onkillMsg;
    }

    

    public void ForEachPlayerInfo(System.Action<int, string, int, int> _cb)
    {
        // Reports players in the current list order, which is score order whenever the list has
        // been sorted; the unsigned fields are cast to int.
        for (int _i = 0; _i < playerInfos.Count; _i++)
        {
            var _playerInfo = playerInfos[_i];
            _cb((int)_playerInfo._sg_id, _playerInfo._name, (int)_playerInfo._score, (int)_playerInfo._num_kills);
        }
    }

    public void Clear()
    {
        // Undoes the registration made in the constructor and drops the state and every listener
        // added through the Reg methods.
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSFreePvPKillNotify, OnRecv_FSFreePvPKillNotify);
        playerInfos.Clear();
        myPlayerId = 0;
        myHeroOnField = null;
        myHeroBaseData01 = null;
        myHeroBaseData02 = null;
        myHeroBaseData03 = null;
        onMyHeroDead = null;
        onMyHeroResuscitate = null;
        onAddPlayer = null;
        onRemovePlayer = null;
        onkillMsg = null;
        buyReliveCallback = null;
    }

    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
    }

    protected override void OnDispose()
    {
        base.OnDispose();
    }

    private void OnRecv_FSBuyRelive(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        // Any reply code other than OpOk, including codes not listed, gives false.
        bool _result = false;
        switch (_protoRecv.InCode)
        {
            case NetClient.InCodes.OpOk:
                {
                    _result = true;
                    break;
                }
            case NetClient.InCodes.OpNg:
                {
                    break;
                }
        }
        if (buyReliveCallback != null)
        {
            buyReliveCallback(_result);
            // Cleared so that the callback runs once per request.
            buyReliveCallback = null;
        }
    }

    private void OnRecv_FSFreePvPKillNotify(NetClient.ProtoRecv _protoRecv)
    {
        NetClient.FSFreePvPKillNotify _d = new NetClient.FSFreePvPKillNotify();
        string _killerName = null;
        string _victimName = null;
        // A single pass over the players updates the killer's entry and picks up both names; a
        // name stays null if that player is not in the list.
        _protoRecv.UnPack(_d);
        bool _scoreChanged = false;
        for (int _i = 0; _i < playerInfos.Count; _i++)
        {
            if (playerInfos[_i]._player_id == _d._player_id)
            {
                if (playerInfos[_i]._score != _d._new_score)
                {
                    _scoreChanged = true;
                    playerInfos[_i]._score = _d._new_score;
                }
                // The timestamp and kill count update even when the score does not, but the list
                // is re-sorted only when a score changed.
                playerInfos[_i]._kill_timestamp = _d._kill_timestamp;
                playerInfos[_i]._num_kills = _d._num_total_kills;
                _killerName = playerInfos[_i]._name;
            }
            if (playerInfos[_i]._player_id == _d._target_player_id)
            {
                _victimName = playerInfos[_i]._name;
            }
        }
        if (_scoreChanged)
        {
            playerInfos.Sort((_a, _b) =>
            {
                int retval = _b._score.CompareTo(_a._score);
                if (retval == 0)
                {
                    return _a._kill_timestamp.CompareTo(_b._kill_timestamp);
                }
                return retval;
            });
        }
        if (onkillMsg != null)
        {
            // The final flag tells listeners that the ranking may have moved.
            onkillMsg(_killerName, _victimName, _d._player_id, _d._hero_id, _d._num_continue_kills, _d._num_total_kills, _scoreChanged);
        }
    }
}
