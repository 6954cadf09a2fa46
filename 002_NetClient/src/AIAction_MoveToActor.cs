/*
 * Moves an AI actor toward another actor or a fixed point by pushing tracking commands each time
 * an action step runs. The abstract mover takes its goal from the nearest teammate or from a
 * subclass's GetTargetValue, then derives a standing spot from it. Tower stages may replace that
 * spot with a stage attack point, and UGC stages route through walkable tiles using a waypoint
 * kept on the actor's AI. Tracking is only pushed while the path-finding AI reports it is
 * finished, and Enter sets that flag so the first step can move. The subclasses follow the current
 * target, follow an owner, or go to a stored position.
 */
using UnityEngine;

[System.Serializable]
public abstract class AIAction_MoveToActor : AIActionNode
{
    [SerializeField]
    public float Act_KeepDist = 0.5f;
    [SerializeField]
    public bool Act_Immediately = false;
    public bool IsTeammate = false;
    public AIAction_MoveToActor(string _name, float _keepDist = 0.0f, bool _isTeammate = false)
        : base(_name)
    {
        Act_KeepDist = _keepDist;
        IsTeammate = _isTeammate;
    }

    public AIAction_MoveToActor(float _keepDist, bool _isTeammate)
        : this("AIAction_MoveToActor", _keepDist, _isTeammate)
    {
    }


    public AIAction_MoveToActor()
        : this(0.0f, false)
    {
    }
    DungeonStage stage;
    Vector3 m_UgcPrevPosition;
    #region 函数
    protected abstract Actor GetTargetValue(ActorInfo _actorInfo);
    /// <summary>
    /// Marks path finding as finished so the first action step is allowed to push a tracking
    /// command.
    /// </summary>
    protected override bool DoExecuteEnter(ActorInfo _actorInfo)
    {
        _actorInfo.Actor.PathFindingAI.IsPathFindingFinished = true;
        return true;
    }

    protected override bool DoExecuteActionCompleted(ActorInfo _actorInfo)
    {
        return true;
    }
    protected override bool DoExecuteAction(ActorInfo _actorInfo)
    {
        ActorInfo _selfActorInfo = _actorInfo;
        Actor _selfActor = _actorInfo.Actor;

        // No movement happens while an attack is under way or about to start; the step returns
        // false instead.
        if (_selfActor.IsNextToAttack || _selfActor.IsAttacking)
        {
            return false;
        }

        if (IsTeammate && _selfActor.AI.NearestMate == null)
        {
            return false;
        }
        Actor _targetActor = null;
        
        // Teammate mode follows the nearest mate's actor; otherwise the subclass chooses the goal.
        _targetActor = IsTeammate ? _selfActor.AI.NearestMate.Actor : GetTargetValue(_actorInfo);
        stage = StageMgr.Instance.Stage as DungeonStage;
        if (_targetActor == null || _targetActor.ActorData == null || _targetActor.ActorData.IsDead())
        {
            // With no live goal, an actor flagged IsNonecaptain picks the closest actor of another
            // group as its new target for later steps, but this step still returns false.
            if (_selfActor.AI.IsNonecaptain)
            {
                var tlist = stage.BattleMgr.GetOtherGroupActorList(_selfActor.ActorData.GroupID);
                var ninfo = BaseBattleManager.GetActorByMinDistanceHit(tlist, _selfActor.Position);
                if(ninfo!=null)
                {
                    _targetActor = ninfo.Actor;
                    if (_targetActor != null)
                    {
                        _selfActor.TargetActor = _targetActor;
                    }
                }
            }
            return false;
        }

        // The keep distance is set to 0.5 on every step and written back to Act_KeepDist,
        // replacing whatever the constructor stored.
        float _keepDist = 0.5f;
        Act_KeepDist = _keepDist;

        // A teammate is approached at its exact position; any other goal at a stand position that
        // its data computes for this actor at the keep distance.
        var targetPosition = IsTeammate ? _targetActor.Position : _targetActor.ActorData.GetStandPosition(_selfActorInfo, _keepDist);
      
        bool haspos = false;
        // In Tower dungeons, a stage-supplied attack point for the goal's unit ID replaces the
        // stand position when one exists.
        if(DungeonMgr.Instance.EDungeonType == EDungeonType.Tower)
        {
            TowerDungeonStage tstage = DungeonMgr.Instance.GetCurrentDungeonStage() as TowerDungeonStage;
            if (tstage != null)
            {
                Vector3 pos;
                if(tstage.GetAttackPosition(_targetActor.ActorData.UnitID, out pos))
                {
                    targetPosition = pos;
                    haspos = true;
                }
            }
        }
        
        if (haspos)
        {
            // Until the actor is within 0.25 of the tower point, tracking is pushed and the step
            // ends. Once it has arrived, or while a previous path is still running, control falls
            // through to the checks below with the tower point as the goal.
            if (!_selfActor.IsArrivePosition(targetPosition, 0.25f))
            {
                if (_selfActor.PathFindingAI.IsPathFindingFinished)
                {
                    _selfActor.PushAct(ActionCmd.TrackingPosition(targetPosition));
                    return true;
                }
            }
            
        }
        // Every path through this UGC branch returns true: it computes a point in a tile near the
        // goal and moves in tile steps, holding a waypoint in AI.ugcPrevPosition.
        if (DungeonMgr.Instance.EDungeonType == EDungeonType.UGCMode)
        {
            Act_Immediately = false;
            // Clamping keeps the distance non-negative for PointInTile; afterwards it is zeroed,
            // so the arrival checks below use a distance of 0.
            _keepDist = Mathf.Clamp(Act_KeepDist, 0, float.MaxValue);
            UGCModuleBattleManager battle_1 = DungeonMgr.Instance.GetCurrentDungeonStage().BattleMgr as UGCModuleBattleManager;
            int tileIndex_1 = battle_1.GetTileIndexInWalkable(_selfActorInfo.Position);
             targetPosition = battle_1.PointInTile(_selfActorInfo, _targetActor.ActorData, _keepDist);
             
            _keepDist = 0f;
            int tileIndex_2 = battle_1.GetTileIndexInWalkable(targetPosition);
            // The stored waypoint is reset to the new point when the target has changed since the
            // last one, or when the waypoint lies outside every walkable polygon (index -1).
            if (_selfActor.LastTargetActor != _selfActor.TargetActor || PF.MovingObject.GetPointInPolygonIndex(_selfActor.AI.ugcPrevPosition) == -1)
            {
                _selfActor.AI.ugcPrevPosition = targetPosition;
            }
            // When both points are in the same tile, or the goal is a turret whose point is off
            // the walkable tiles, the actor heads straight for the point.
            if (tileIndex_1 == tileIndex_2||(tileIndex_2 == -1 && _targetActor.ActorData.Refdata.armsType == ArmsType.Turret))
            {
                _selfActor.AI.ugcPrevPosition = targetPosition;
                if (_selfActor.IsArrivePosition(_selfActor.AI.ugcPrevPosition, _keepDist))
                {
                    return true;
                }
                else
                {
                    _selfActor.PushAct(ActionCmd.TrackingPosition(_selfActor.AI.ugcPrevPosition));
                    return true;
                }
            }
            else
            {
               
                // The direction flag compares tile indices. With self in tile 5 and the goal in
                // tile 3 the difference is -2, so the flag is true; with the goal in tile 7 it is
                // false.
                var isForwar_1 = (tileIndex_2 - tileIndex_1) < 0 ? true : false;
                // A zero waypoint counts as unset and takes the current point and direction.
                if (_selfActor.AI.ugcPrevPosition == Vector3.zero)
                {
                    _selfActor.AI.ugcPrevPosition = targetPosition;
                    _selfActor.AI.ugcIsForwar = isForwar_1;
                }
                // Reaching the waypoint advances it to the current point. Otherwise the old
                // waypoint is kept unless the direction flag has flipped, so small shifts of the
                // goal do not redirect the actor.
                if (_selfActor.IsArrivePosition(_selfActor.AI.ugcPrevPosition, _keepDist))
                {
                    _selfActor.AI.ugcPrevPosition = targetPosition;
                    return true;
                }
                else
                {
                   
                    if (_selfActor.AI.ugcIsForwar != isForwar_1)
                    {
                        _selfActor.AI.ugcPrevPosition = targetPosition;
                        _selfActor.AI.ugcIsForwar = isForwar_1;
                    }
                    _selfActor.PushAct(ActionCmd.TrackingPosition(_selfActor.AI.ugcPrevPosition));
                    return true;
                }
            }
        }
        // Outside UGC stages, reaching the goal stops the actor with a stand command and counts as
        // done.
        if (_selfActor.IsArrivePosition(targetPosition, _keepDist))
        {
            _selfActor.PushAct(ActionCmd.Stand());
            return true;
        }
        
        if (Act_Immediately)
        {
            // Immediate mode places the actor 1.5 units behind the goal along the goal's local Z
            // axis, turns it to face the goal, shows it, clears its target and stands it. A zero
            // result position makes the step fail.
            var pos = _targetActor.transform.TransformPoint(0, 0, -1.5f);
            _selfActor.transform.LookAt(_targetActor.transform);
            _selfActor.PushAct(ActionCmd.Show());
            if (pos != Vector3.zero)
            {
                _selfActor.Position = pos;
                _selfActor.TargetActor = null;
                return _selfActor.PushAct(ActionCmd.Stand());
            }
            else
            {
                return false;
            }
        }
        else if (_selfActor.PathFindingAI.IsPathFindingFinished)
        {
            // Normal movement re-issues tracking only after the previous path has finished, so an
            // active path is not restarted on every step.
            _selfActor.PushAct(ActionCmd.TrackingPosition(targetPosition));
        }
        return true;
    }
#endregion
}

[System.Serializable]
public class AIAction_MoveToTarget : AIAction_MoveToActor
{
    public AIAction_MoveToTarget()
        : base("AIAction_MoveToTarget", 0f, false)
    {
    }

    /// <summary>
    /// Follows the actor's own current target; a missing actor gives null.
    /// </summary>
    protected override Actor GetTargetValue(ActorInfo ActorData)
    {
        Actor actor = ActorData.Actor;
        return actor == null ? null : actor.TargetActor;
    }
}

[System.Serializable]
public class AIAction_MoveToOwner : AIAction_MoveToActor
{
    public AIAction_MoveToOwner()
        : base("AIAction_MoveToOwner", 0f, false)
    {
    }

    protected override Actor GetTargetValue(ActorInfo ActorData)
    {
        // An attacker without a parent or nearest mate adopts the main hero's data as both, when a
        // main hero exists, so it ends up following the player.
        if(ActorData.FighterType == EFighterType.Attacker)
        {
            if(ActorData.Parent == null || ActorData.Actor.AI.NearestMate == null)
            {
                if (PlayerMgr.Instance.GetMainHero() != null)
                {
                    var ainfo = PlayerMgr.Instance.GetMainHero().ActorData;
                    var aiai = ActorData.Actor.AI;
                    var tactor = ainfo;
                    ActorData.Parent = tactor;
                    aiai.NearestMate = tactor;
                }
            }
        }
        return ActorData == null||ActorData.Parent == null ? null : ActorData.Parent.Actor;
    }

    protected override bool DoExecuteAction(ActorInfo _actorInfo)
    {
        // With no owner, or while the owner is casting a team skill, the step fails unless
        // IsTeammate is set; otherwise movement runs as in the base class.
        Actor tact = GetTargetValue(_actorInfo);
        if(tact == null || tact.IsCastTeamSkill)
        {
            if(IsTeammate == false)
                return false;
        }
        return base.DoExecuteAction(_actorInfo);
    }
}

[System.Serializable]
public class AIAction_MoveToPosition : AIActionNode
{
	[SerializeField]
	public Vector3 Act_Position;

	public AIAction_MoveToPosition (string _name, Vector3 _position) : base (_name)
	{
		Act_Position = _position;
	}
	
	public AIAction_MoveToPosition (Vector3 _position) : this ("AIAction_MoveToPosition", _position)
	{
	}
	
	public AIAction_MoveToPosition () : this (Vector3.zero)
	{
	}

	protected override bool DoExecuteEnter (ActorInfo _actorInfo)
	{
		_actorInfo.Actor.PathFindingAI.IsPathFindingFinished = true;
		return true;
	}
	
	protected override bool DoExecuteActionCompleted (ActorInfo _actorInfo)
	{
		return true;
	}

	/// <summary>
	/// Returns true only once the actor is within 0.25 of Act_Position. While still travelling it
	/// pushes tracking when the previous path has finished and returns false, and an attack in
	/// progress also gives false.
	/// </summary>
	protected override bool DoExecuteAction (ActorInfo _actorInfo)
	{
		Actor ActorData = _actorInfo.Actor;
		if(ActorData.IsNextToAttack || ActorData.IsAttacking)
		{
			return false;
		}
        if (ActorData.IsArrivePosition(Act_Position, 0.25f))
        {
            return true;
        }
        if (ActorData.PathFindingAI.IsPathFindingFinished)
		{
			ActorData.PushAct(ActionCmd.TrackingPosition(Act_Position));
		}
		return false;
    }
}
