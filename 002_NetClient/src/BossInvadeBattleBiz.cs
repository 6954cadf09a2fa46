/*
 * Tracks the state of one boss-invade battle for the UI side: the boss actor, the dungeon finish
 * time and three own-hero slots, each holding either a live Actor or, once that hero has died, its
 * NetHeroBaseData. The constructor adds lambdas to the caller's battle delegates passed by ref.
 * Each lambda first updates the matching slot, then forwards the event, without its group
 * argument, to listeners added through the Reg methods. An event that arrives with no listener is
 * only logged as an error and dropped, so listeners should be registered before battle events
 * fire. Leader switches go out through a delegate supplied at construction and come back through a
 * checking callback.
 */
using System;
using UnityEngine;


public class BossInvadeBattleBiz : CatBizBase {
    /// <summary>
    /// Finish time in milliseconds, stored as given and only read back through DungeonFinMs.
    /// </summary>
    uint dungeonFinMs;
    private Actor boss;
    private NetHeroBaseData bossBaseData;
    /// <summary>
    /// Slot rule for the three hero pairs: while a hero is alive, its Actor field is set and its
    /// NetHeroBaseData field is null. After death the Actor is null and the data is kept, so a
    /// later resuscitation can be matched by HeroInstId.
    /// </summary>
    private Actor myHero01;
    private NetHeroBaseData myHeroBaseData01;
    private Actor myHero02;
    private NetHeroBaseData myHeroBaseData02;
    private Actor myHero03;
    private NetHeroBaseData myHeroBaseData03;
    /// <summary>
    /// Leader slot index as given to the constructor; nothing in this class changes it, including
    /// after a leader switch.
    /// </summary>
    private int myLeaderHeroIdx;

    // Action
    private Action<bool, NetHeroBaseData, bool> onHeroDeadAction;
    /// <summary>
    /// These listener delegates stay null until the Reg methods add to them. The constructor's
    /// lambdas read them when an event fires, not at construction, so listeners registered after
    /// construction are still reached.
    /// </summary>
    private Action<bool, Actor, bool> onHeroDeformateAction;
    private Action<bool, Actor, bool> onHeroResuscitateAction;
    private Action<ushort> onMyHeroOnFieldSwitchHeroAction;
    /// <summary>
    /// Holds the caller-supplied switch routine, which takes a hero instance id and a callback
    /// receiving the new and old leader actors.
    /// </summary>
    private Action<ushort, Action<Actor, Actor>> doSwitchLeaderHero;

    /// <summary>
    /// The three ref delegates get lambdas added with +=, so the caller's own delegate variables
    /// keep calling into this instance; _onSwitchLeaderHero is only stored.
    /// </summary>
    public BossInvadeBattleBiz(uint _dungeonFinMs,
        Actor _boss, NetHeroBaseData _bossBaseData,
        Actor _myHero01, NetHeroBaseData _myHeroBaseData01,
        Actor _myHero02, NetHeroBaseData _myHeroBaseData02,
        Actor _myHero03, NetHeroBaseData _myHeroBaseData03,
        int _myLeaderHeroIdx,
        ref Action<int, bool, NetHeroBaseData, bool> _onHeroDead,
        ref Action<int, bool, Actor, bool> _onHeroDeformate,
        ref Action<int, bool, Actor, bool> _onHeroResuscitate,
        ref Action<ushort> _onMyHeroOnFieldSwitchHeroAction,
        Action<ushort, Action<Actor, Actor>> _onSwitchLeaderHero)
    {
        dungeonFinMs = _dungeonFinMs;

        boss = _boss;

        myHero01 = _myHero01;
        myHeroBaseData01 = _myHeroBaseData01;
        myHero02 = _myHero02;
        myHeroBaseData02 = _myHeroBaseData02;
        myHero03 = _myHero03;
        myHeroBaseData03 = _myHeroBaseData03;

        myLeaderHeroIdx = _myLeaderHeroIdx;


        // Own-side deaths are matched by each live actor's InstId against the dead hero's
        // HeroInstId, checking slots 01, 02 and 03 in that order, so the first match wins.
        // Example: slot 02 holds an actor with InstId 7 and data with HeroInstId 7 arrives, so
        // myHero02 becomes null and myHeroBaseData02 keeps that data.
        _onHeroDead += (_group, _isMyHero, _deadHeroBaseData, _isLeader) =>
        {
            if (_isMyHero)
            {
                if (myHero01 != null && myHero01.InstId == _deadHeroBaseData.HeroInstId)
                {
                    // A slot with a live actor should hold no stored data; if it does, the error
                    // is logged but the slot is still overwritten.
                    if (myHeroBaseData01 != null)
                    {
                        CatDebugger.LogError("BossInvadeBattleBiz.BossInvadeBattleBiz()，_onHeroDead myHero01 != null时myHeroBaseData01 != null，错误"); 
                    }
                    myHero01 = null;
                    myHeroBaseData01 = _deadHeroBaseData;
                }
                else if (myHero02 != null && myHero02.InstId == _deadHeroBaseData.HeroInstId)
                {
                    if (myHeroBaseData02 != null)
                    {
                        CatDebugger.LogError("BossInvadeBattleBiz.BossInvadeBattleBiz()，_onHeroDead myHero02 != null时myHeroBaseData02 != null，错误"); 
                    }
                    myHero02 = null;
                    myHeroBaseData02 = _deadHeroBaseData;
                }
                else if (myHero03 != null && myHero03.InstId == _deadHeroBaseData.HeroInstId)
                {
                    if (myHeroBaseData03 != null)
                    {
                        CatDebugger.LogError("BossInvadeBattleBiz.BossInvadeBattleBiz()，_onHeroDead myHero03 != null时myHeroBaseData03 != null，错误"); 
                    }
                    myHero03 = null;
                    myHeroBaseData03 = _deadHeroBaseData;
                }
                else
                {
                    // An own-side death with no matching slot is logged at plain level, not as an
                    // error, and leaves all slots unchanged; the event is still forwarded below.
                    CatDebugger.Log("BossInvadeBattleBiz.BossInvadeBattleBiz()，_onHeroDead _isMyHero时，错误（如果为召唤物死亡请忽略）");
                }
            }
            // Forwarding happens for both sides, with the group argument dropped; enemy deaths
            // touch no slot.
            if (onHeroDeadAction != null)
            {
                onHeroDeadAction(_isMyHero, _deadHeroBaseData, _isLeader);
            }
            else
            {
                CatDebugger.LogError("BossInvadeBattleBiz.BossInvadeBattleBiz()，onHeroDeadAction == null"); 
            }
        };
        // A deformation replaces the slot's actor with the incoming one carrying the same InstId
        // and clears that slot's stored data, keeping the slot in its live state.
        _onHeroDeformate += (_group, _isMyHero, _actor, _isLeader) =>
        {
            if (_isMyHero)
            {
                if (myHero01 != null && myHero01.InstId == _actor.InstId)
                {
                    if (myHeroBaseData01 != null)
                    {
                        CatDebugger.LogError("BossInvadeBattleBiz.BossInvadeBattleBiz()，_onHeroDeformate myHero01 != null时myHeroBaseData01 != null，错误"); 
                    }
                    myHero01 = _actor;
                    myHeroBaseData01 = null;
                }
                else if (myHero02 != null && myHero02.InstId == _actor.InstId)
                {
                    if (myHeroBaseData02 != null)
                    {
                        CatDebugger.LogError("BossInvadeBattleBiz.BossInvadeBattleBiz()，_onHeroDeformate myHero02 != null时myHeroBaseData02 != null，错误"); 
                    }
                    myHero02 = _actor;
                    myHeroBaseData02 = null;
                }
                else if (myHero03 != null && myHero03.InstId == _actor.InstId)
                {
                    if (myHeroBaseData03 != null)
                    {
                        CatDebugger.LogError("BossInvadeBattleBiz.BossInvadeBattleBiz()，_onHeroDeformate myHero03 != null时myHeroBaseData03 != null，错误"); 
                    }
                    myHero03 = _actor;
                    myHeroBaseData03 = null;
                }
                else
                {
                    CatDebugger.LogError("BossInvadeBattleBiz.BossInvadeBattleBiz()，_onHeroDeformate _isMyHero时，错误");
                }
            }
            if (onHeroDeformateAction != null)
            {
                onHeroDeformateAction(_isMyHero, _actor, _isLeader);
            }
            else
            {
                CatDebugger.LogError("BossInvadeBattleBiz.BossInvadeBattleBiz()，onHeroDeformateAction == null"); 
            }
        };

        // Resuscitation is matched the other way round: each slot's stored dead-hero HeroInstId is
        // compared with the new actor's InstId, so only slots currently in the dead state can
        // match. The matched slot returns to live, with its actor set and its data cleared.
        _onHeroResuscitate += (_group, _isMyHero, _actor, _isLeader) =>
        {
            if (_isMyHero)
            {
                if (myHeroBaseData01 != null && myHeroBaseData01.HeroInstId == _actor.InstId)
                {
                    if (myHero01 != null)
                    {
                        CatDebugger.LogError("BossInvadeBattleBiz.BossInvadeBattleBiz()，_onHeroResuscitate myHeroBaseData01 != null时myHero01 != null，错误"); 
                    }
                    myHero01 = _actor;
                    myHeroBaseData01 = null;
                }
                else if (myHeroBaseData02 != null && myHeroBaseData02.HeroInstId == _actor.InstId)
                {
                    if (myHero02 != null)
                    {
                        CatDebugger.LogError("BossInvadeBattleBiz.BossInvadeBattleBiz()，_onHeroResuscitate myHeroBaseData02 != null时myHero02 != null，错误"); 
                    }
                    myHero02 = _actor;
                    myHeroBaseData02 = null;
                }
                else if (myHeroBaseData03 != null && myHeroBaseData03.HeroInstId == _actor.InstId)
                {
                    if (myHero03 != null)
                    {
                        CatDebugger.LogError("BossInvadeBattleBiz.BossInvadeBattleBiz()，_onHeroResuscitate myHeroBaseData03 != null时myHero03 != null，错误"); 
                    }
                    myHero03 = _actor;
                    myHeroBaseData03 = null;
                }
                else
                {
                    CatDebugger.LogError("BossInvadeBattleBiz.BossInvadeBattleBiz()，_onHeroResuscitate _isMyHero时，错误");
                }
            }
            if (onHeroResuscitateAction != null)
            {
                onHeroResuscitateAction(_isMyHero, _actor, _isLeader);
            }
            else 
            {
                CatDebugger.LogError("BossInvadeBattleBiz.BossInvadeBattleBiz()，onHeroResuscitateAction == null"); 
            }
        };


        // Only forwards the new leader's instance id; no slot and no leader index is updated here.
        _onMyHeroOnFieldSwitchHeroAction += (ushort _leaderInstId) =>
        {
            if (onMyHeroOnFieldSwitchHeroAction != null)
            {
                onMyHeroOnFieldSwitchHeroAction(_leaderInstId);
            }
            else
            {
                CatDebugger.LogError("BossInvadeBattleBiz.BossInvadeBattleBiz()，_onMyHeroOnFieldSwitchHeroAction == null"); 
            }
        };

        // doSwitchLeaderHero is null before this line, so afterwards the field holds exactly the
        // supplied delegate.
        doSwitchLeaderHero += _onSwitchLeaderHero;
    }

    /// <summary>
    /// Uses +=, so several listeners can be combined, and adding the same one twice makes it run
    /// twice per event; the other Reg methods behave the same way.
    /// </summary>
    public void RegOnHeroDeadAction(Action<bool, NetHeroBaseData, bool> action)
    {
        this.onHeroDeadAction += action;
    }


    public void RegOnHeroDeformateAction(Action<bool, Actor, bool> action)
    {
        this.onHeroDeformateAction += action;
    }

    public void RegOnHeroResuscitateAction(Action<bool, Actor, bool> action)
    {
        this.onHeroResuscitateAction += action;
    }

    public void RegOnMyHeroOnFieldSwitchHeroAction(Action<ushort> action)
    {
        onMyHeroOnFieldSwitchHeroAction += action;
    }

    /// <summary>
    /// Asks the stored switch routine to make the hero with _heroInstId the leader. Its completion
    /// callback first checks that both the new and the old leader actors sit in live slots, logging
    /// an error for each one that does not. It then always passes both actors on to _switchOkCb, so
    /// the checks never block the callback. If no switch routine was supplied, only an error is
    /// logged and _switchOkCb is never called.
    /// </summary>
    public void DoSwitchLeaderHero(ushort _heroInstId, Action<Actor, Actor> _switchOkCb)
    {
        if (doSwitchLeaderHero != null)
        {
            doSwitchLeaderHero(_heroInstId, (_newLeaderHero, _oldLeaderHero) =>
            {
                if (myHero01 != null && myHero01.InstId == _newLeaderHero.InstId)
                {
                    if (myHeroBaseData01 != null)
                    {
                        CatDebugger.LogError("BossInvadeBattleBiz.DoSwitchLeaderHero()， 检查_newLeaderHero时 myHero01 != null时myHeroBaseData01 != null，错误"); 
                    }
                }
                else if (myHero02 != null && myHero02.InstId == _newLeaderHero.InstId)
                {
                    if (myHeroBaseData02 != null)
                    {
                        CatDebugger.LogError("BossInvadeBattleBiz.DoSwitchLeaderHero()， 检查_newLeaderHero时 myHero02 != null时myHeroBaseData02 != null，错误"); 
                    }
                }
                else if (myHero03 != null && myHero03.InstId == _newLeaderHero.InstId)
                {
                    if (myHeroBaseData03 != null)
                    {
                        CatDebugger.LogError("BossInvadeBattleBiz.DoSwitchLeaderHero()， 检查_newLeaderHero时 myHero03 != null时myHeroBaseData03 != null，错误"); 
                    }
                }
                else
                {
                    CatDebugger.LogError("BossInvadeBattleBiz.DoSwitchLeaderHero()，_newLeaderHero不存在");
                }

                // Same slot check for the outgoing leader; it runs whatever the result of the
                // check above.
                if (myHero01 != null && myHero01.InstId == _oldLeaderHero.InstId)
                {
                    if (myHeroBaseData01 != null)
                    {
                        CatDebugger.LogError("BossInvadeBattleBiz.DoSwitchLeaderHero()， 检查_oldLeaderHero时 myHero01 != null时myHeroBaseData01 != null，错误"); 
                    }
                }
                else if (myHero02 != null && myHero02.InstId == _oldLeaderHero.InstId)
                {
                    if (myHeroBaseData02 != null)
                    {
                        CatDebugger.LogError("BossInvadeBattleBiz.DoSwitchLeaderHero()， 检查_oldLeaderHero时 myHero02 != null时myHeroBaseData02 != null，错误"); 
                    }
                }
                else if (myHero03 != null && myHero03.InstId == _oldLeaderHero.InstId)
                {
                    if (myHeroBaseData03 != null)
                    {
                        CatDebugger.LogError("BossInvadeBattleBiz.DoSwitchLeaderHero()， 检查_oldLeaderHero时 myHero03 != null时myHeroBaseData03 != null，错误"); 
                    }
                }
                else
                {
                    CatDebugger.LogError("BossInvadeBattleBiz.DoSwitchLeaderHero()，_oldLeaderHero不存在");
                }
                _switchOkCb(_newLeaderHero, _oldLeaderHero);
            });
        }
        else
        {
            CatDebugger.LogError("WorldWarBattleBiz.DoSwitchLeaderHero()，doSwitchHero == null");
        }
    }






    #region 新的：： 分离biz

    /// <summary>
    /// These getters return the current slot state. After a death, MyHero0N returns null and
    /// MyHeroBaseData0N returns the dead hero's data until a resuscitation swaps them back.
    /// </summary>
    public Actor Boss
    {
        get { return boss; }
    }

    public Actor MyHero01
    {
        get { return myHero01; }
    }

    public NetHeroBaseData MyHeroBaseData01
    {
        get { return myHeroBaseData01; }
    }

    public Actor MyHero02
    {
        get
        {
            return myHero02;
        }
    }

    public NetHeroBaseData MyHeroBaseData02
    {
        get
        {
            return myHeroBaseData02;
        }
    }

    public Actor MyHero03
    {
        get
        {
            return myHero03;
        }
    }

    public NetHeroBaseData MyHeroBaseData03
    {
        get
        {
            return myHeroBaseData03;
        }
    }

    public int MyLeaderHeroIdx
    {
        get
        {
            return myLeaderHeroIdx;
        }
    }


    public uint DungeonFinMs
    {
        get
        {
            return dungeonFinMs;
        }
    }


    #endregion
}
