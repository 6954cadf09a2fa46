/*
 * Action node that moves an actor to its AI.NearestMate. The arrival radius is 0.5 plus the radius
 * between the two actors plus both skin widths; for example, a radius of 1.2 and skin widths of
 * 0.1 each give 1.9. Inside that radius the node succeeds. Otherwise it queues tracking of the
 * mate's transform at 0.5, and with no mate it returns false.
 */
using UnityEngine;
using System;

[Serializable]
public class AIAction_MovetoTeammate : AIActionNode
{
    public AIAction_MovetoTeammate() :base( "AIAction_MovetoTeammate")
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
        Actor attackerActor = _actorInfo.Actor;

        if (attackerActor.AI.NearestMate != null)
        {
            float radius = 0.5f + BaseGameObject.GetRadiusBetweenTowObj(attackerActor, attackerActor.AI.NearestMate.Actor);
			radius += attackerActor.SkinWidth + attackerActor.AI.NearestMate.Actor.SkinWidth;
			if (attackerActor.IsArrivePosition(attackerActor.AI.NearestMate.Actor.Position, radius))
            {
                return true;
            }
            return attackerActor.PushAct(ActionCmd.TrackingTarget(attackerActor.AI.NearestMate.Actor.transform, 0.5f));
        }
        return false;
    }
}
