/*
 * Idle state of the luck draw: it stays put until the machine reports that a draw has started.
 */
using UnityEngine;
using fsm;

public class LuckDrawDefault : LuckDrawState
{
	public LuckDrawDefault(LuckDrawStateMachine _fsm, int _index, string _name, State _parent = null) : base(_fsm, _index, _name, _parent)
	{
	}

	protected override void Enter(State _exit, State _enter)
	{
	}
	
	protected override void Action(State _state)
	{
		if(luckDrawStateMachine.LuckDrawStarted)
		{
			// Sets the trigger on every outgoing transition, so the next check passes once through
			// the trigger as well as through Go.
			this.trigger = true;
		}
	}
	
	protected override void Exit(State _exit, State _enter)
	{
	}

	public bool Go()
	{
		return luckDrawStateMachine.LuckDrawStarted;
	}
}
