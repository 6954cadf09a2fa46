/*
 * Waits for the player to confirm draw results. Action sets the trigger once the state machine
 * reports the result confirmed. Completed passes in test mode or once LuckDrawBehaviorMgr reports
 * the card show has ended.
 */
using UnityEngine;
/// <summary>
/// 结果确认
/// </summary>
public class LuckDrawResultConfirm : LuckDrawState
{
    LuckDrawStateMachine stateMachine;
    public LuckDrawResultConfirm(LuckDrawStateMachine _fsm, int _index, string _name, fsm.State _parent = null) : base(_fsm, _index, _name, _parent)
    {
        stateMachine = _fsm;
    }

    protected override void Enter(fsm.State _exit, fsm.State _enter)
	{
		base.Enter(_exit, _enter);
    }

    protected override void Action(fsm.State _state)
    {
        if (luckDrawStateMachine.LuckDrawResultConfirmed)
        {
            trigger = true;
        }
    }

    /// <summary>
    /// Exit is empty and does not call base.Exit.
    /// </summary>
    protected override void Exit(fsm.State _exit, fsm.State _enter)
    {
    }

    public override bool Completed()
    {
        if (stateMachine.Test)
        {
            return true;
        }
        if (Singleton<LuckDrawBehaviorMgr>.Instance.CardShowEnd)
            return true;
        return false;
    }
}
