/*
 * Action node that works only on an assembled CombinedActor: it reports a part actor's death
 * through PartActorDead and succeeds. Any other actor, or a combined actor that is not assembled,
 * leaves everything unchanged and returns false.
 */
using UnityEngine;
using System;

[Serializable]
public class AIAction_KillBossPart : AIActionNode
{
    public AIAction_KillBossPart() : base("AIAction_KillBossPart")
    {
    }

    protected override bool DoExecuteEnter(ActorInfo _actorInfo)
    {
        return true;
    }

    protected override bool DoExecuteActionCompleted(ActorInfo _actorInfo)
    {
        return true;
    }

  

    protected override bool DoExecuteAction(ActorInfo _actorInfo)
    {
        ActorInfo attacker = _actorInfo;
        Actor attackerActor = _actorInfo.Actor;

        if ((attackerActor is CombinedActor))
        {
            CombinedActor combinedActor = (attackerActor as CombinedActor);
            if (combinedActor.Assembled)
            {
                combinedActor.PartActorDead();
                return true;
            }
        }

        return false;
    }
}
