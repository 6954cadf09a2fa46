/*
 * Final state of the draw state machine. It reports completed at once, and on exit it re-enables
 * the home camera manager and tells the state machine the draw is over.
 */
using System;
using UnityEngine;

/// <summary>
/// 抽卡完成
/// </summary>
public class LuckDrawOver : LuckDrawState
{
    public LuckDrawOver(LuckDrawStateMachine _fsm, int _index, string _name, fsm.State _parent = null) : base(_fsm, _index, _name, _parent)
    {
	}

	protected override void Enter(fsm.State _exit, fsm.State _enter)
	{
		base.Enter(_exit, _enter);
    }

    protected override void Action(fsm.State _state)
    {
        base.Action(_state);
    }

    public override bool Completed()
    {
        return true;
    }

    protected override void Exit(fsm.State _exit, fsm.State _enter)
    {
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.enabled = true;
        luckDrawStateMachine.LuckDrawOver();
	}
}
