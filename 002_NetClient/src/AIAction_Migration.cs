/*
 * Action node that walks an actor to its AI.Patrol point. It does nothing when no patrol point is
 * set or while the actor is attacking or about to attack. It stands once within 0.25 of the point;
 * otherwise it queues a position-tracking command, and the PushAct result becomes the node's
 * result.
 */
using System;
using UnityEngine;

[Serializable]
public class AIAction_Migration : AIActionNode
{
    public AIAction_Migration(int _radius)
		: base("AIAction_Migration")
    {

    }
    public AIAction_Migration():this(0)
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

        // Vector3.zero means no patrol point, so a point at the exact world origin is also treated
        // as unset.
        if (attackerActor.AI.Patrol == Vector3.zero)
        {
            return false;
        }

        if (attackerActor.IsNextToAttack || attackerActor.IsAttacking)
        {
            return false;
        }

        if (attackerActor.IsArrivePosition(attackerActor.AI.Patrol, 0.25f))
        {
            attackerActor.PushAct(ActionCmd.Stand());
            return true;
        }

        return attackerActor.PushAct(ActionCmd.TrackingPosition(attackerActor.AI.Patrol));
    }
}
