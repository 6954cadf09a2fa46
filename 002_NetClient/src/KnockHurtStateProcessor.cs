/*
 * Plays a short stagger when an actor is hurt. DoHurtPresentation sets the hit direction, triggers
 * Hurt and stores the stagger duration. DoEnter turns that duration into a slowed animator speed,
 * and DoAction holds that speed until the duration has elapsed, then plays at speed 1.
 */
using UnityEngine;

public class KnockHurtStateProcessor : AttackedDealProcessorBase
{
    private float StaggerDuration = 0f;
    private float totalDuration = 0f;

    private float StaggerAnimtorSpeed = 1f;

    public KnockHurtStateProcessor()
    { 
    }

    public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
    {
        ActorCache.SetActorState(EActorBodyState.Staggered, true);
        SyncGroundHeight = true;

        // Example: a stagger of 0.16s gives 0.04/0.2 = 0.2; a stagger of 0 gives 1, which is full
        // speed.
        StaggerAnimtorSpeed = 0.04f / (0.04f + StaggerDuration);
        totalDuration = 0f;
        if (ActorCache.ActorData.IsDead()) ActorCache.AnimatorSpeed = 0.30f;
    }

    public override void DoAction(AnimatorState _state)
    {
        // The speed is rewritten every frame, so the 0.3 set for dead actors in DoEnter lasts only
        // until the first DoAction.
        ActorCache.AnimatorSpeed = 1f;
        if (totalDuration < StaggerDuration)
        {
            ActorCache.AnimatorSpeed = StaggerAnimtorSpeed;
            totalDuration += Time.deltaTime;
        }
    }

    public override void DoExit(AnimatorState _enter, AnimatorState _Exit)
    {
        if (ActorCache.ActorData.IsDead()) ActorCache.AnimatorSpeed = 1;
        // Clearing the stagger here means the next entry stays at full speed unless a new hit
        // supplies a duration.
        StaggerDuration = 0f;
        totalDuration = 0f;
    }

    public override void DoHurtPresentation(AttackInfo _attackInfo)
    {
        ActorCache.SetHitDir(_attackInfo.hitDir);
        if (ActorCache.ActorData.IsDead()) ActorCache.AnimatorSpeed = 1;
        ActorCache.Hurt();
        totalDuration = 0f;
        StaggerDuration = _attackInfo.hitData.StaggeredDuration;
    }
}
