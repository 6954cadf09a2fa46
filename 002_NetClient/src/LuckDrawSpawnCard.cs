/*
 * Card-reveal state of the luck draw. On entry it starts the award show for the machine's draw
 * type and shot count, unless Test is set. It counts as done once the behavior manager reports
 * that the show has ended.
 */
using UnityEngine;
using fsm;
using System;

public class LuckDrawSpawnCard : LuckDrawState
{
	LuckDrawStateMachine stateMachine;

	public LuckDrawSpawnCard(LuckDrawStateMachine _fsm, int _index, string _name, State _parent = null) : base(_fsm, _index, _name, _parent)
	{
		stateMachine = _fsm;
	}

	protected override void Enter(State _exit, State _enter)
	{
		base.Enter(_exit, _enter);
		if (!stateMachine.Test)
		{
			Singleton<LuckDrawBehaviorMgr>.Instance.BeginAwardShow(stateMachine.LuckDrawType, stateMachine.IsOneShot);
		}
	}

	protected override void Action(State _state)
	{
		base.Action(_state);
	}

	protected override void Exit(State _exit, State _enter)
	{
		// Leaving this state starts the god material blend-out on the machine.
		luckDrawStateMachine.BlendMaterialOut();
	}

	public override bool Completed()
	{
		if(stateMachine.Test)
		{
			return true;
		}

		if(Singleton<LuckDrawBehaviorMgr>.Instance.IsEnd)
		{
			return true;
		}
		return false;
	}
}
