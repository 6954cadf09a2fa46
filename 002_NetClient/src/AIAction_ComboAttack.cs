/*
 * Issues a normal attack on the actor's current target as an AI action node. The enter and
 * completion steps succeed without doing anything. The action step fails when there is no target
 * or no normal-attack entries. Otherwise it stops first if the target differs from the last one,
 * stands if moving, and returns whether the attack command was accepted.
 */
using UnityEngine;

[System.Serializable]
public class AIAction_ComboAttack : AIActionNode
{
	[SerializeField]
	public bool Act_AttackRest;
	
	public AIAction_ComboAttack(string _name, bool _isAttackRest) : base(_name)
	{
		Act_AttackRest = _isAttackRest;
	}
	
	public AIAction_ComboAttack() : this("AIAction_ComboAttack", false)
	{
	}

    protected override bool DoExecuteEnter(ActorInfo _actorInfo)
    {
        return true;
    }

    protected override bool DoExecuteActionCompleted (ActorInfo _actorInfo)
	{
		return true;
	}

	protected override bool DoExecuteAction (ActorInfo _actorInfo)
	{
		ActorInfo _selfActorInfo = _actorInfo;
		Actor _selfActor = _actorInfo.Actor;
		Actor _target = _selfActor.TargetActor;
		if (_target == null)
		{
			return false;
		}

		if (_selfActorInfo.Refdata.normalAttack == null || _selfActorInfo.Refdata.normalAttack.Count <= 0)
		{
			return false;
		}
		
		Actor _lastTarget = _selfActor.LastTargetActor;
		if (_lastTarget != null && _lastTarget != _target)
		{
			_selfActor.PushAct(ActionCmd.Stop());
		}
		if (_selfActor.IsMoving)
		{
			_selfActorInfo.PushAct(ActionCmd.Stand());
		}

		return _selfActor.PushAct(ActionCmd.Attack(_target));
	}
}
