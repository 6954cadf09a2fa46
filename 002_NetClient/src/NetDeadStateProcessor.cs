/*
 * Handles death on a networked actor: a hit calls Dead and sets up DeadFly, and each frame during
 * Dead_3 runs the base ProcessKnockDeadFly step.
 */
using UnityEngine;

public class NetDeadStateProcessor: AttackedDealProcessorBase {
	#region interface
	public override void DoEnter (AnimatorState _enter, AnimatorState _exit)
	{
		base.DoEnter(_enter, _exit);
		this.ActorCache.SetActorState(EActorBodyState.Dead,true);
	}
	
	public override void DoAction (AnimatorState _state)
	{
		if(ActorCache.AnimatorStateInfo_BaseLayer.IsName( "Dead_3" ))
		{
			ProcessKnockDeadFly();
		}
	}

	public override void DoExit (AnimatorState _enter, AnimatorState _Exit)
	{
		
	}
	
	public override void DoHurtPresentation (AttackInfo _attackInfo)
	{
		this.ActorCache.Dead();
		DeadFly(_attackInfo);
	}
	#endregion
}
