/*
 * A NormalState variant that sets the animator speed to the actor's movement speed bonus on entry
 * and puts it back to 1 on exit.
 */
using System;
using fsm;
using UnityEngine;

public class MoveState : NormalState
{
    public MoveState(EActorBodyState _bodyState, Actor _actor, fsm.State _parent, Func<bool> _onCheck)
        : base(_bodyState, _actor, _parent, _onCheck)
    {
    }

    protected override void Enter(fsm.State _exit, fsm.State _enter)
    {
        base.Enter(_exit, _enter);

        actorCache.AnimatorSpeed = actorCache.MovementSpeedBounus;
    }

    /// <summary>
    /// Action is empty, so NormalState's per-frame speed adjustment does not run in this state.
    /// </summary>
    protected override void Action(fsm.State _state)
    {
    }

    protected override void Exit(fsm.State _exit, fsm.State _enter)
    {
        actorCache.AnimatorSpeed = 1f;
    }
}
