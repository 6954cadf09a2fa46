/*
 * Animator state that hides the actor's life bar on entry and sets it up again through InitLifeBar
 * on exit, otherwise deferring to AnimatorState.
 */
using System;
using fsm;

/// <summary>
///  隐身
/// </summary>
public class UnRealState : AnimatorState
{
    public UnRealState(EActorBodyState _bodyState, Actor _actor, fsm.State _parent, Func<bool> _onCheck)
        : base(_bodyState, _actor, _parent, _onCheck)
    {
    }

    protected override void Enter(State _exit, State _enter)
    {
        base.Enter(_exit, _enter);
        actorCache.HideLifeBar();
    }

    protected override void Action(State _state)
    {
        base.Action(_state);
    }

    protected override void Exit(State _exit, State _enter)
    {
        base.Exit(_exit, _enter);
        actorCache.InitLifeBar();
    }
}
