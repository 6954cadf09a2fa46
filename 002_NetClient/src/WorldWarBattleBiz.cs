/*
 * Keeps the local player's team state for a world-war battle: the live hero on the field, the dead
 * hero's data, and two reserve slots. The constructor attaches handlers to the caller's death,
 * transform and revival delegates. Each handler ignores other players, updates the stored state
 * and forwards the event to listeners added through the Reg methods. DoSwitchHero hands a switch
 * request to the handler given at construction, and it updates the state only when that handler
 * calls back. Clear resets everything.
 */
using UnityEngine;
using System;

public class WorldWarBattleBiz : CatBizBase
{
    /// <summary>
    /// Death clears the live actor and stores the dead hero's data, and revival does the reverse;
    /// the two reserve slots change only through a completed switch.
    /// </summary>
    private Actor netHeroOnField;   //v04 IC0482
    private NetHeroBaseData netHeroDeadOnField; //v04 IC0483
    private NetHeroBaseData netHeroOffField01;  //IC0484
    private NetHeroBaseData netHeroOffField02;  //IC0485

    /// <summary>
    /// Listeners added through the Reg methods. A delegate added twice is called twice.
    /// </summary>
    private Action<NetHeroBaseData> onHeroOnFieldDead;  //IC0486
    private Action<Actor> onHeroOnFieldDeformate;   //IC0487
    private Action<Actor> onHeroOnFieldResuscitate; //IC0488

    /// <summary>
    /// Takes the hero instance id to bring on and a callback that gets the new on-field actor, the
    /// dead hero's data and the hero that went off.
    /// </summary>
    private Action<ushort, Action<Actor, NetHeroBaseData, NetHeroBaseData>> doSwitchHero; //IC0489    
    /// <summary>
    /// The event delegates are passed by ref because delegates are immutable: += on a copy would
    /// attach the handler to a delegate the caller never invokes.
    /// </summary>
    public WorldWarBattleBiz(Actor _netHeroOnField, NetHeroBaseData _netHeroDeadOnField, NetHeroBaseData _netHeroOffField01, NetHeroBaseData _netHeroOffField02,
        ref Action<int, bool, NetHeroBaseData, bool> _onHeroDead, ref Action<int, bool, Actor, bool> _onHeroDeformate, ref Action<int, bool, Actor, bool> _onHeroResuscitate ,//IC0490
        Action<ushort, Action<Actor, NetHeroBaseData, NetHeroBaseData>> _onSwitchHero)
    {
        netHeroOnField = _netHeroOnField;
        netHeroDeadOnField = _netHeroDeadOnField;
        netHeroOffField01 = _netHeroOffField01;
        netHeroOffField02 = _netHeroOffField02;

        _onHeroDead += delegate(int _group, bool _isMyPlayer, NetHeroBaseData _d, bool _2) //v04，死亡
        {
            // Only events for the local player count; the group and the last flag are ignored.
            if(_isMyPlayer)
            {
                // The state changes only when a listener is registered; otherwise the event is
                // logged and the stored heroes stay as they were.
                if(onHeroOnFieldDead != null)
                {
                    netHeroOnField = null;
                    netHeroDeadOnField = _d;

                    onHeroOnFieldDead(_d);
                }
                else
                {
                    CatDebugger.LogError("WorldWarBattleBiz.WorldWarBattleBiz()，onHeroOnFieldDead == null");
                }
            }
        };
        _onHeroDeformate += delegate(int _group, bool _isMyPlayer, Actor _d, bool _2) //v04，变身
        {
            if(_isMyPlayer)
            {
                if(onHeroOnFieldDeformate != null)
                {
                    netHeroOnField = _d;

                    onHeroOnFieldDeformate(_d);
                }
                else
                {
                    CatDebugger.LogError("WorldWarBattleBiz.WorldWarBattleBiz()，onHeroOnFieldDeformate == null");
                }
            }
        };
        _onHeroResuscitate += delegate(int _group, bool _isMyPlayer, Actor _d, bool _2) //v04，复活
        {
            if(_isMyPlayer)
            {
                if(onHeroOnFieldResuscitate != null)
                {
                    netHeroOnField = _d;
                    netHeroDeadOnField = null;

                    onHeroOnFieldResuscitate(_d);
                }
                else
                {
                    CatDebugger.LogError("WorldWarBattleBiz.WorldWarBattleBiz()，onHeroOnFieldResuscitate == null");
                }
            }
        };

        // doSwitchHero starts null, so this makes it the given delegate; if null is passed,
        // DoSwitchHero only logs.
        doSwitchHero += _onSwitchHero;
    }

    public Actor NetHeroOnField
    {
        get { return netHeroOnField; }
    }

    public NetHeroBaseData NetHeroDeadOnField
    {
        get { return netHeroDeadOnField; }
    }

    public NetHeroBaseData NetHeroOffField01
    {
        get { return netHeroOffField01; }
    }

    public NetHeroBaseData NetHeroOffField02
    {
        get { return netHeroOffField02; }
    }

    /// <summary>
    /// Adds to the existing listeners instead of replacing them.
    /// </summary>
    public void RegOnHeroOnFieldDeadAction(Action<NetHeroBaseData> action) //v04 IC0491
    {
        onHeroOnFieldDead += action;
    }

    public void RegOnHeroOnFieldDeformateAction(Action<Actor> action) //v04 IC0492
    {
        onHeroOnFieldDeformate += action;
    }

    public void RegOnHeroOnFieldResuscitateAction(Action<Actor> action) //v04 IC0493
    {
        onHeroOnFieldResuscitate += action;
    }

    /// <summary>
    /// The reserve slot whose instance id matches the requested hero takes the hero coming off the
    /// field. An empty reserve slot is skipped when matching.
    /// </summary>
    public void DoSwitchHero(ushort _heroInstId, Action<Actor, NetHeroBaseData, NetHeroBaseData> _switchOkCb)
    {
        // Nothing changes until the handler calls back, so the state may update later or not at
        // all.
        if(doSwitchHero != null)
        {
            doSwitchHero(_heroInstId, delegate(Actor _netHeroOnField, NetHeroBaseData _netHeroDeadOnField, NetHeroBaseData _netHeroOffField)
            {
                netHeroOnField = _netHeroOnField;

                // Slot 01 is checked first. The hero coming on left the slot whose id matches, so
                // the hero going off takes that slot: with reserves of ids 7 and 9, a request for
                // 9 fills slot 02.
                if(netHeroOffField01 != null && netHeroOffField01.HeroInstId == _heroInstId)
                {
                    netHeroOffField01 = _netHeroOffField;
                }
                else if(netHeroOffField02 != null && netHeroOffField02.HeroInstId == _heroInstId)
                {
                    netHeroOffField02 = _netHeroOffField;
                }
                else
                {
                    // Even when no slot matches, the on-field actor is already replaced and the
                    // caller's callback still runs.
                    CatDebugger.LogError("WorldWarBattleBiz.DoSwitchHero._switchOkCb，netHeroOffField01.HeroInstId != _heroInstId 并且 netHeroOffField02.HeroInstId == _heroInstId");
                }
                
                _switchOkCb(_netHeroOnField, _netHeroDeadOnField, _netHeroOffField);
            });
        }
        else
        {
            CatDebugger.LogError("WorldWarBattleBiz.DoSwitchHero，doSwitchHero == null");
        }
    }

    /// <summary>
    /// Also drops every listener and the switch handler. The handlers attached in the constructor
    /// stay on the caller's delegates, so later events for this player take the null-listener
    /// branch and are logged.
    /// </summary>
    public void Clear()
    {
        netHeroOnField = null;
        netHeroDeadOnField = null;
        netHeroOffField01 = null;
        netHeroOffField02 = null;
        onHeroOnFieldDead = null;
        onHeroOnFieldDeformate = null;
        onHeroOnFieldResuscitate = null;
        
        doSwitchHero = null;
    }
}
