/*
 * Moves an actor during a skill while checking each frame for walls, the navigation mesh and other
 * units. OnSkillEvent, fed hit data from the animation, also spawns summons or reports a UGC
 * global skill event. When the hit data asks for movement, it picks a target, a distance capped by
 * the skill table and a speed. Action then steps the actor forward, probing in sphere-sized steps
 * and stopping short of walls, off-mesh points or the unit it should halt at, until the table
 * distance or the move duration runs out. Exit restores unit collisions and clears the speed and
 * start time.
 */
using UnityEngine;

using System.Collections.Generic;
using System;

/// <summary>
/// 技能位移状态 (技能状态的子类)
/// 需求说明：在技能的方法中添加位移的功能
/// 具体要求
///     1、按照技能表的要求，达到目标的距离
/// </summary>
public class SkillMovementState : AnimatorState, ICatGameInputHandler, IAnimationEventHandler, ISwitchCaptain
{
    float __Speed;
    Vector3 __Direction;
    float __Distance;
    float __hasMovedDis;
    Vector3 __Prev_Position;
    HitData __Cur_HitData;
    Transform __Target_Transform;
    Actor __Target_Actor;
    /// <summary>
    /// Time.time of the movement event. Action stops once more than _duration has passed since
    /// then.
    /// </summary>
    float __MoveBeganTime;
    private bool _can_move;
    private bool _is_collide_wall;
    private float _duration;
    RefSkill __skill_data;
    private bool recordIgnoreCollider;

    public SkillMovementState(EActorBodyState _bodyState, Actor _actor, fsm.State _parent, Func<bool> _onCheck)
        : base(_bodyState, _actor, _parent, _onCheck)
    {
    }

    protected override void Enter(fsm.State _exit, fsm.State _enter)
    {
        base.Enter(_exit, _enter);
        // Entry resets the direction and the distance moved; the speed and target are left for
        // OnSkillEvent to set.
        __Direction = actorCache.transform.forward;

        // Hash of the animator float used as the speed whenever no event speed is set.
        __speedCurveHash = Animator.StringToHash("MoveSpeed");

        __hasMovedDis = 0;
    }

    int __speedCurveHash;

    
    /// <summary>
    /// 采样动画速度
    /// </summary>
    /// <returns></returns>
    float SampleSpeed()
    {
        return 0 ;
    }


    protected override void Action(fsm.State _state)
    {
        base.Action(_state);
        if (!_can_move)
        {

            return;
        }

        float t_speed = 0;
        // A zero event speed, which is the value after Exit or after a zero-distance event, falls
        // back to the animator's MoveSpeed curve.
        if (CatMathUtil.CompareTo(__Speed, 0) != 0)
        {
            t_speed = __Speed;
        }
        else
        {
            t_speed = actorCache.Animator.GetFloat(__speedCurveHash);
        }


        __Prev_Position = actorCache.Position;
        __Direction = actorCache.transform.forward;

        if (__Cur_HitData.FollowActor && __Target_Transform != null)
        {
            __Direction = (__Target_Transform.position - actorCache.Position).normalized;
        }

        float dis = t_speed * Time.deltaTime;

        //每次移动，根据速度移动
        if (dis > __skill_data.Distance_f * 0.0001f)
        {
            dis = __skill_data.Distance_f * 0.0001f;
        }
        // The check runs before this frame's distance is added, so the total can pass the cap by
        // up to one frame's move. For example, with cap 2 and 1.9 already moved, a 0.3 step ends
        // at 2.2, and movement stops on the next frame.
        if (Mathf.Abs(__hasMovedDis) > __skill_data.Distance_f * 0.0001f)
        {
            _can_move = false;
            dis = 0;
            return;
        }
        



        __hasMovedDis += dis;


        Vector3 dest = actorCache.Position + __Direction * dis;

        __Prev_Position.y = 0;
        dest.y = 0;
        float move_dist = Vector3.Distance(__Prev_Position, dest);
        float minMoveStep = actorCache.GetRadius() + actorCache.SkinWidth;
        // Number of probes along this frame's move. With a step of 0.6 (radius plus skin width), a
        // move of 1.3 gives 3 probes at 0, 0.6 and 1.2. A small move gives a single probe at the
        // current position.
        int moveSteps = (int)(move_dist / minMoveStep + 1);
        int step = 0;

        // Attackers probe the mob layer and everyone else probes the player layer. The main hero
        // also adds map triggers, which are fired below.
        int colliderLayer = actorCache.ActorData.FighterType == EFighterType.Attacker ? Layer.MobLayerMask : Layer.PlayerLayerMask;
        if (actorCache == Singleton<PlayerMgr>.Instance.GetMainHero()) { //主角需要与地图Trigger碰撞
            colliderLayer |= Layer.MapTriggerLayerMask;            
        }
        Vector3 stageCheckCeneter = actorCache.Position;
        _is_collide_wall = false;

        for (; step < moveSteps; step++)
        {
            stageCheckCeneter = actorCache.Position + __Direction * step * minMoveStep;
            //1、是否碰墙检测 ,方式：通过OverlapSphere 来计算
            Collider[] list_wall = Physics.OverlapSphere(stageCheckCeneter, minMoveStep, Layer.WallLayerMask);
            // A wall near the probe only stops the move when a ray from dest along the direction
            // hits a wall within two radii. The stop point is then the wall's closest bound,
            // pushed out along the hit normal by one step plus 0.1.
            if (list_wall.Length > 0)
            {
                // 将dest拉到墙的最近边上
                Vector3 closePoint = list_wall[0].ClosestPointOnBounds(stageCheckCeneter);
                RaycastHit hit;
                if (Physics.Raycast(dest, __Direction, out hit, actorCache.GetRadius() * 2, Layer.WallLayerMask))
                {
                    _can_move = false;
                    _is_collide_wall = true;
                    Vector3 adjustCenter = closePoint + hit.normal * (minMoveStep + 0.1f);
                    dest = adjustCenter;
                    break;
                }
            }
            //2、技能是否碰角色检测
            Collider[] target = Physics.OverlapSphere(stageCheckCeneter, minMoveStep, colliderLayer);
            if (target.Length == 0)
            {
                // With no unit nearby, a probe outside every navigation polygon is treated like a
                // wall.
                if (PF.MovingObject.GetPointInPolygonIndex(stageCheckCeneter) == -1)
                {
                    _can_move = false;
                    _is_collide_wall = true;
                    break;
                }
            }
            else
            {
                Actor targetActor = null;
                float targetActorDist = float.MaxValue;
                for (int t = 0; t < target.Length; t++)
                {
                    MapTrigger trigger = target[t].GetComponent<MapTrigger>();
                    // Enabled map triggers fire and are skipped. Dead or data-less actors are
                    // ignored, and the living actor nearest the probe is kept.
                    if (trigger != null && trigger.collider.enabled)
                    {
                        trigger.DoTriggerEnter();
                        continue;
                    }
                    Actor tarA = target[t].GetComponent<Actor>();
                    if (tarA == null || tarA.ActorData == null || tarA.ActorData.IsDead())
                    {
                        continue;
                    }
                    float dist = Vector3.Distance(tarA.Position, stageCheckCeneter);
                    if (dist < targetActorDist)
                    {
                        targetActorDist = dist;
                        targetActor = tarA;
                    }
                }
                if (targetActor != null)
                {
                    // In UGC mode a barrack always blocks. Otherwise, a follow move stops only at
                    // its own target, a move with AttackMoveThroughTarget and no FollowActor stops
                    // at any unit, and other moves pass through units.
                    if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode && targetActor is BarrackActor)
                    {
                        _can_move = false;
                        break;
                    }
                    if (__Cur_HitData.FollowActor)
                    {
                        if (__Target_Actor != null && targetActor.InstId == __Target_Actor.InstId)
                        {
                            // 碰到跟随的目标, 直接停止移动
                            _can_move = false;
                            break;
                        }
                    }
                    else if (__Cur_HitData.AttackMoveThroughTarget)
                    {
                        // 碰到目标, 直接停止移动
                        _can_move = false;
                        break;
                    }
                }
            }

        }
        if (!_can_move || _is_collide_wall)
        {
            // After a stop, dest becomes the last probe backed off by one step, or the current
            // position when the stop came at the first probe. This replaces any dest set inside
            // the loop.
            dest = stageCheckCeneter != actorCache.Position ? stageCheckCeneter - __Direction * minMoveStep : actorCache.Position;
        }

        actorCache.MoveToDest(dest, false);

        // 碰到目标停下来
        if (Time.time - __MoveBeganTime > _duration || !_can_move)
        {
            // The move ends on time-out or on any stop. A behind-the-target move then jumps to the
            // point behind the target and turns to its facing, but only if that point lies on the
            // navigation mesh.
            _can_move = false;
            if (__Cur_HitData.ToTargetBack && __Target_Actor != null)
            {
                var tarForward = __Target_Actor.transform.forward;
                var tarDest = __Target_Actor.Position - tarForward * (actorCache.GetRadius() + __Target_Actor.GetRadius());
                if (PF.MovingObject.GetPointInPolygonIndex(tarDest) != -1)
                {
                    actorCache.Position = tarDest;
                    actorCache.Direction = tarForward;
                }
            }
        }
    }

    protected override void Exit(fsm.State _exit, fsm.State _enter)
    {
        base.Exit(_enter, _exit);
        // Restores the unit collisions that a follow move switched off in OnSkillEvent. With
        // __Speed zeroed, an Action that runs without a fresh speed uses the animator curve.
        actorCache.IgnoreUnitCollisions(false);
        __Speed = 0f;
        __MoveBeganTime = 0;
    }

    public void OnSkillStart(float _skillId)
    {

    }

    public void OnSkillEvent(HitData _data)
    {
        __Cur_HitData = _data;
        int skillId = actorCache.GetCurrentSkillId();
        // Summons are created for summon hit data unless the skill id ends in 81 in decimal, or
        // the caster is itself a summon or a spirit.
        if (_data.isSummon && skillId % 100 != 81
            && !actorCache.IsSummonActor && !actorCache.isSpirit)
        {
            actorCache.CreateSummon(actorCache.transform, _data.SummonPoses, _data.SummonId, _data.SummonCoefficient, _data.SummonLifeTime, _data.SkillPhaseId / 100,
                _data.SummonNeedShow);
        }
        // In UGC mode, an id ending in 81 reports to the global skill manager regardless of the
        // summon flag.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode
            && skillId % 100 == 81)
        {
            var ugcMgr = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr as UGCModuleBattleManager;
            ugcMgr.GlobalSkillManager.DoSkillEvent(actorCache.ActorData);
        }
        // Hit data without movement stops here, leaving _can_move as it was.
        if ( ! _data.AttackMoveTrue ) { 
            return;
        }
        _can_move = true;
        _duration = _data.AttackMoveDuration;
        __MoveBeganTime = Time.time;
        __skill_data = RefSkill.GetRefData(actorCache.GetCurrentSkillId());
        // Scaled table distance, so 20000 gives 2 units. It caps both the total move and each
        // frame's step.
        float skillMinDist = __skill_data.Distance_f * 0.0001f;
        __Target_Transform = null;
        __Target_Actor = null;

        if (actorCache.TargetActor != null
            && actorCache.TargetActor.ActorData != null
            && actorCache.TargetActor.ActorData.IsAlive.Value
            )
        {

            __Target_Transform = actorCache.TargetActor.transform;
            __Target_Actor = actorCache.TargetActor;
        }
        else
        {

            // With no living current target, the nearest actor of another group within the capped
            // distance is chosen. On equal distances the first in the list wins, and no actor may
            // qualify at all.
            List<ActorInfo> listTarget = ((DungeonStage)Singleton<StageMgr>.Instance.Stage).BattleMgr.GetOtherGroupActorList(actorCache.ActorData.GroupID);


            float targetActorDist = 0;
            float minDist = float.MaxValue;

            for (int i = 0; i < listTarget.Count; i++)
            {
                targetActorDist = Vector3.Distance(actorCache.Position, listTarget[i].Position);
                if (targetActorDist <= skillMinDist && targetActorDist < minDist)
                {
                    __Target_Transform = listTarget[i].Actor.transform;
                    __Target_Actor = listTarget[i].Actor;
                    minDist = targetActorDist;
                }
            }
        }

        if (__skill_data.SkillType == SkillType.Ground)
        {
            ActorSkillInfo si = actorCache.ActorData.SkillMgr.GetSkillInfo(actorCache.GetCurrentSkillId());
            __Distance = Vector3.Distance(si.GetSkillTargetPos(), actorCache.Position);
            actorCache.Direction = (si.GetSkillTargetPos() - actorCache.Position).normalized;

            // Ground skills face the target point and stop MoveAdjust short of it.
            __Distance -= __Cur_HitData.MoveAdjust;
        }
        else
        {
            if (_data.FollowActor && __Target_Transform != null)
            {
                __Distance = Vector3.Distance(__Target_Transform.position, actorCache.Position);
                actorCache.transform.LookAt(new Vector3(__Target_Transform.position.x, actorCache.transform.position.y, __Target_Transform.position.z));
                // A follow move faces the target on the horizontal plane and ignores unit
                // collisions until Exit.
                actorCache.IgnoreUnitCollisions(true);
            }
            else
            {
                __Distance = __Cur_HitData.AttackMoveOffset;
            }
        }
        __Distance = __Distance < skillMinDist ? __Distance : skillMinDist;
        // Example: an offset of 3 is capped to 2, and over a duration of 0.4 that gives 5 units
        // per second.
        __Speed = __Distance / __Cur_HitData.AttackMoveDuration;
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
