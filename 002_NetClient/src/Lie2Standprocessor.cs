/*
 * Marks the actor as getting up from lying and turns ground-height syncing back on; the per-frame
 * and exit steps do nothing.
 */
using UnityEngine;

public class Lie2Standprocessor : AttackedDealProcessorBase {
	public override void DoEnter (AnimatorState _enter, AnimatorState _exit)
	{
		ActorCache.SetActorState(EActorBodyState.Lie2Stand, true);
		SyncGroundHeight = true;
	}
	
	public override void DoAction (AnimatorState _state)
	{
	}
		

	public override void DoExit (AnimatorState _enter, AnimatorState _exit)
	{

	}
}
