/*
 * Action node that pushes an actor away from a point. On entry it marks the actor's path finding
 * as finished. Each action step queues a FarmFrom command from AI.FaromPos, using the actor's own
 * radius and a fixed 11f, with the command flagged to wait for finish.
 */
using UnityEngine;
using System;

//走开

[Serializable]
public class AIAction_FarFrom : AIActionNode
{
    [SerializeField]
    public float Cnd_Interval;

    [SerializeField]
    public int Radius;

    public AIAction_FarFrom() :base("AIAction_FarFrom")
    {

    }

    protected override bool DoExecuteEnter(ActorInfo _actorInfo)
    {
        ActorInfo attacker = _actorInfo;
        Actor attackerActor = _actorInfo.Actor;

        attackerActor.PathFindingAI.IsPathFindingFinished = true;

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

        // The radius argument comes from the actor's ActorRadius, and 11f is passed as a fixed
        // third argument.
        ActionCmd cmd = ActionCmd.FarmFrom(attackerActor.AI.FaromPos,attackerActor.ActorRadius, 11f);

        // The flag is set on the command before PushAct, so it is already in place when the actor
        // receives the command.
        cmd.waitForFinish = true;

        attackerActor.PushAct(cmd);
        return true;
    }
}
