/*
 * Action node whose action step queues a Stand command through the actor info each time it runs
 * and reports success; its enter and completion steps do nothing and succeed.
 */
using System;

[Serializable]
public class AIAction_Idle : AIActionNode
{
    public AIAction_Idle(string _name)
        : base(_name)
    {

    }

    public AIAction_Idle()
        :this("AIAction_Idle")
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
        attacker.PushAct(ActionCmd.Stand());
        return true;
    }

}
