/*
 * Action node that kills its own actor by writing 0 to the actor info's Hp property and always
 * reports success; its enter and completion steps are no-ops.
 */
using System;

[Serializable]
public class AIAction_KillSelf : AIActionNode
{
    public AIAction_KillSelf(string _name)
        : base(_name)
    {

    }

    public AIAction_KillSelf()
        : this("AIAction_KillSelf")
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

        if (attacker != null)
        {
            attacker.Properties.Hp.Value = 0;
        }
        return true;
    }

}
