/*
 * Action node that keeps team members in formation behind a leader, which is the actor info's
 * Parent actor. The first entry in PlayerMgr's TeamMateInfoList goes to a point left of and behind
 * the leader, and the second entry goes to the mirrored point on the right. If that point lies in
 * no walkable polygon, the actor chases the main hero instead. Otherwise the actor stands when
 * close, teleports behind the leader when Act_Immediately is set, or queues a path to the point.
 */
using UnityEngine;
using System;

[Serializable]
public class AIAction_MoveToTeamPosition : AIActionNode
{
	[SerializeField]
	public bool Act_Immediately;

	/// <summary>
	/// Kept as a field, so an actor matching neither teammate slot reuses the last computed point,
	/// which starts at the origin.
	/// </summary>
	[SerializeField]
    private Vector3 targetpos = new Vector3(0, 0, 0);

	public AIAction_MoveToTeamPosition(string _name) : base(_name)
	{
		
	}

	public AIAction_MoveToTeamPosition() : this("AIAction_MoveToTeamPosition")
	{

	}

	/// <summary>
	/// The leader is the parent of the actor info; the result is null when either the info or its
	/// parent is missing.
	/// </summary>
	protected Actor GetTargetValue(ActorInfo ActorData)
    {
        return ActorData == null || ActorData.Parent == null ? null : ActorData.Parent.Actor;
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

        if (attackerActor.IsNextToAttack || attackerActor.IsAttacking)
        {
            return false;
        }
        Actor casterTarget = GetTargetValue(attacker);
        // Nothing moves while the leader is casting a team skill or while PlayerMgr is changing
        // the leader.
        if (casterTarget == null || casterTarget.IsCastTeamSkill || Singleton<PlayerMgr>.Instance.IsChangeLeader)
        {
            return false;
        }

        //主角
        if (Singleton<PlayerMgr>.Instance.PlayerInfo.TeamMateInfoList.Count > 0)
        {
            Player player = Singleton<PlayerMgr>.Instance.PlayerInfo.TeamMateInfoList[0].ActorObj as Player;
            if (player == attackerActor)
            {
                // TransformPoint works in the leader's local space: (-2, 0, -0.5) is two units to
                // its left and half a unit behind, so the point turns with the leader.
                targetpos = attacker.Parent.Actor.transform.TransformPoint(-2.0f, 0, -0.5f);
            }
        }

        //队员1
        if (Singleton<PlayerMgr>.Instance.PlayerInfo.TeamMateInfoList.Count > 1)
        {
            Player player1 = Singleton<PlayerMgr>.Instance.PlayerInfo.TeamMateInfoList[1].ActorObj as Player;
            if (player1 == attackerActor)
            {
                targetpos = attacker.Parent.Actor.transform.TransformPoint(2.0f, 0, -0.5f);
            }
        }
        // Speed is reset to normal on every tick, before any movement command is queued.
        attackerActor.NormalizeSpeed = 1;
        int polygonIndex = PF.MovingObject.GetPointInPolygonIndex(targetpos);
        // -1 means the point is in no walkable polygon. The fallback follows the main hero and
        // stops at the combined radius of the two actors.
        if (polygonIndex == -1)
        {
            var mainActor = Singleton<PlayerMgr>.Instance.GetMainHero();
            if (mainActor != null)
            {
                float radius = BaseGameObject.GetRadiusBetweenTowObj(attackerActor, mainActor);
                if (attackerActor.IsArrivePosition(mainActor.Position, radius))
                {
                    attackerActor.PushAct(ActionCmd.Stand());
                    return true;
                }
                return attackerActor.PushAct(ActionCmd.TrackingTarget(mainActor.transform, radius));
            }
            else
            {
                return false;
            }
        }
        // 0.5 is the arrival tolerance for the formation point.
        if (attackerActor.IsArrivePosition(targetpos, 0.5f))
        {
            attackerActor.PushAct(ActionCmd.Stand());
            return true;
        }

        // UGC模式
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
        {
            // UGC mode turns teleporting off by clearing the serialized flag itself, so it stays
            // off for later ticks of this node instance.
            Act_Immediately = false;
        }

        ICatAITracking iCatAITracking = attackerActor.GetTrackingHandler();
        if (Act_Immediately && iCatAITracking != null)
        {

            // The teleport spot is 1.5 units behind the leader, not the formation point. It is
            // used only if it is non-zero and lies inside a walkable polygon.
            Vector3 attackerTeamPos = casterTarget.transform.TransformPoint(0f, 0f, -1.5f);
            attackerActor.transform.LookAt(casterTarget.transform);
            if (attackerTeamPos != Vector3.zero
                && PF.MovingObject.GetPointInPolygonIndex(attackerTeamPos) != -1)
            {
                // After the teleport the actor is shown and its target is cleared, and the node
                // reports false.
                attackerActor.Position = attackerTeamPos;
                attackerActor.PushAct(ActionCmd.Show());
                attackerActor.TargetActor = null;
                return false;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return attackerActor.PushAct(ActionCmd.TrackingPosition(targetpos));
        }
    }
}
