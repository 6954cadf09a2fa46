/*
 * Moves an actor along a straight path during a skill. OnSkillEvent, fed hit data from the
 * animation, works out the destination, distance and speed. Action then advances the actor by one
 * frame's worth at a time until the distance is used up, and Exit snaps it to the destination. No
 * wall or unit checks happen during the move; the only path check is a one-off snap onto the
 * navigation polygons when the destination is chosen.
 */
using UnityEngine;

using System;

/// <summary>
/// 技能位移状态 (技能状态的子类)
/// 需求说明：在技能的方法中添加位移的功能
/// 具体要求
///     1、按照技能表的要求，达到目标的距离
/// </summary>
public class NetSkillMovementState : AnimatorState, ICatGameInputHandler, IAnimationEventHandler, ISwitchCaptain
{
    float f_speed;
    float f_distance;
    Vector3 v_direction;
    Vector3 v_destPos;
    Vector3 v_prevPosition;
    HitData h_curHitData;
    Transform t_targetTransform;
    Actor a_targetActor;
    /// <summary>
    /// Set only by a skill event that carries movement and cleared on Exit, so Exit does nothing
    /// unless a move was set up since the last exit.
    /// </summary>
    bool b_init;
    bool b_canMove;
    Vector3 v_targetForword;

    public NetSkillMovementState(EActorBodyState _bodyState, Actor _actor, fsm.State _parent, Func<bool> _onCheck)
        : base(_bodyState, _actor, _parent, _onCheck)
    {
    }

    protected override void Enter(fsm.State _exit, fsm.State _enter)
    {
        base.Enter(_exit, _enter);

    }

    /// <summary>
    /// 采样动画速度
    /// </summary>
    /// <returns></returns>
    float SampleSpeed()
    {
        
        return 0;
    }


    protected override void Action(fsm.State _state)
    {
        base.Action(_state);
        if ( ! b_canMove ) {
            return;
        }
        v_prevPosition = actorCache.Position;
        float offset = f_speed * Time.deltaTime;
        Vector3 dest = actorCache.Position + v_direction * offset;
        
        v_prevPosition.y = 0;
        dest.y = 0;
        
        float radius = actorCache.GetRadius();
        // Example: offset 0.5 and radius 0.3 give 2 steps. The last step takes Mathf.Min(0.6,
        // 0.5), so dest ends exactly offset along v_direction.
        int steps = (int)(offset / radius + 1);
        
        for( int i = 1; i <= steps; i++ ) {
            Vector3 stagePos = actorCache.Position + v_direction * Mathf.Min(i * radius, offset);
            dest = stagePos;
        }
        f_distance -= offset;
        // Once the remaining distance runs out, the final step lands on v_destPos instead of the
        // overshot point. For example, this happens with 0.05 left and an offset of 0.12.
        if (f_distance <= 0 ) {
            b_canMove = false;
            dest = v_destPos;
            if (h_curHitData.ToTargetBack) {
                actorCache.Direction = v_targetForword;
            }
        }
        actorCache.MoveToDest(dest, false);
    }

    protected override void Exit(fsm.State _enter, fsm.State _exit)
    {   if ( ! b_init ) {
            return;
        }
        // Flags are reset before the snap, so a repeated Exit is ignored. The actor is placed on
        // v_destPos even if Action had not yet reached it.
        b_init = false;
        b_canMove = false;
        base.Exit(_enter, _exit);
        
        // 强制修正到目标位置
        actorCache.Position = v_destPos;
        if (h_curHitData.ToTargetBack) {
            actorCache.Direction = v_targetForword;
        }
    }

    public void OnSkillStart(float _skillId)
    {

    }

    public void OnSkillEvent(HitData _data)
    {
        h_curHitData = _data;
        // Events without movement only replace the stored hit data; the flags and the previous
        // path stay as they were.
        if ( ! _data.AttackMoveTrue ) {
            return;
        }
        b_init = true;
        b_canMove = true;
        RefSkill skillData = RefSkill.GetRefData(actorCache.GetCurrentSkillId());
        // Table distance is scaled by 0.0001, so 30000 gives 3 units. Despite the variable's name,
        // it caps the move through the clamp below.
        float skillMinDist = skillData.Distance_f * 0.0001f;
        t_targetTransform = null;
        a_targetActor = null;

        if (actorCache.TargetActor != null && actorCache.TargetActor.ActorData != null
            && actorCache.TargetActor.ActorData.IsAlive.Value) {
            t_targetTransform = actorCache.TargetActor.transform;
            a_targetActor = actorCache.TargetActor;
        }
        
        if (skillData.SkillType == SkillType.Ground) {
            ActorSkillInfo si = actorCache.ActorData.SkillMgr.GetSkillInfo(actorCache.GetCurrentSkillId());
            f_distance = Vector3.Distance(si.GetSkillTargetPos(), actorCache.Position);
     
        } else {
            if (_data.FollowActor || _data.AttackMoveThroughTarget) {
                if (t_targetTransform != null) {
                    f_distance = Vector3.Distance(t_targetTransform.position, actorCache.Position);
                    f_distance -= actorCache.GetRadius();
                    // Stops at touching distance: the centre distance minus both radii, never
                    // below zero. For example, 5 - 0.5 - 1 = 3.5.
                    f_distance = Mathf.Max(0f, f_distance - a_targetActor.GetRadius());
                    actorCache.transform.LookAt(new Vector3(t_targetTransform.position.x, actorCache.transform.position.y, t_targetTransform.position.z));
                    actorCache.IgnoreUnitCollisions(true);
                    
                } else {
                    f_distance = h_curHitData.AttackMoveOffset;
                }
            } else {
                f_distance = h_curHitData.AttackMoveOffset;
            }
        }
        v_direction = actorCache.transform.forward;
        if (h_curHitData.FollowActor && t_targetTransform != null)
        {
            v_direction = (t_targetTransform.position - actorCache.Position).normalized;
        }
        // Moving behind the target overrides both the distance and the direction computed above.
        // The aim point sits behind the target at the sum of both radii.
        if (h_curHitData.ToTargetBack && a_targetActor != null) {
            var tarDest = a_targetActor.Position - a_targetActor.transform.forward * (actorCache.GetRadius() + a_targetActor.GetRadius());
            f_distance = Vector3.Distance(tarDest, actorCache.Position);
            v_direction = (tarDest - actorCache.Position).normalized;
            v_targetForword = a_targetActor.transform.forward;
            
        }
        f_distance = f_distance < skillMinDist ? f_distance : skillMinDist;
        v_destPos = actorCache.Position + f_distance * v_direction;
        
        // Direction is recomputed from the clamped destination. A zero distance gives a zero
        // direction, so Action then moves nowhere.
        v_direction = (v_destPos - actorCache.Position).normalized;
        if (!actorCache.PathFindingAI.IsPointInPolygons(v_destPos)) {
            // Off-mesh destinations are pulled to the nearest reachable point, and the distance
            // and speed below are recomputed from that point.
            v_destPos = PF.MovingObject.GetNearestPosition( actorCache.Position, v_destPos, actorCache.GetRadius(), false );
        }
        f_distance = (v_destPos - actorCache.Position).magnitude;
        // Example: 3 units over an AttackMoveDuration of 0.5 gives 6 units per second. A zero
        // duration makes the speed infinite, or NaN when the distance is also zero.
        f_speed = f_distance / h_curHitData.AttackMoveDuration;
    }

    public void OnSkillEnd()
    {

    }


    public void StartRecordingPlay()
    {
        
    }

    public void EndRecordingPlay()
    {
        
    }

}
