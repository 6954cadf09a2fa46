/*
 * The default animator state for an actor that takes input. It forwards move, attack and skill
 * commands from the UI or the AI to the actor, and each frame keeps the animator speed matched to
 * movement. Movement is blocked while the Tangled control is on, when the actor only turns. It is
 * also blocked for the main hero while the common attack button is held. Skill events raise
 * summons or UGC global skill events only outside online play.
 */
using System;
using fsm;
using UnityEngine;



public class NormalState : AnimatorState, ICatGameInputHandler, ICatMoveHandler, ICatAITracking, INormalAttackHandler,
    ISkillHandler, IRageSkillHandler, ITeamSkillHandler, ISpecialSkillHandler,ISkillInputHandler, IAnimationEventHandler, ISwitchCaptain

 {
    public NormalState(EActorBodyState _bodyState, Actor _actor, fsm.State _parent, Func<bool> _onCheck)
        : base(_bodyState, _actor, _parent, _onCheck)
    {
    }

    protected override void Enter(fsm.State _exit, fsm.State _enter)
    {
        base.Enter(_exit, _enter);

        // Turned on at every entry into this state, after the base Enter has run.
        SyncGroundHeight = true;
    }

    protected override void Action(fsm.State _state)
    {
        {
            // There are three cases: moving and not transitioning uses the movement speed bonus;
            // idle and not transitioning resets the speed to 1; while layer 0 is in a transition
            // the speed is left as it is.
            if (!actorCache.IsIdle || actorCache.Animator.IsInTransition(0)) {
                if (actorCache.IsMoving && !actorCache.Animator.IsInTransition(0)) {
                    actorCache.AnimatorSpeed = actorCache.MovementSpeedBounus;
                }
            } else {
                // Writes only when the value differs, so an idle actor does not set the speed
                // every frame.
                if (actorCache.AnimatorSpeed != 1f) {
                    actorCache.AnimatorSpeed = 1f;
                }
            }
        }
    }

    protected override void Exit(fsm.State _exit, fsm.State _enter)
    {
    }

    /// <summary>
    /// 移动 
    ///1.UI控制
    ///2.Ai判断
    /// </summary>
    /// <param name="_dir"></param>
    /// <param name="_speedFactor">速度系数</param>
    public void OnMoveInput(Vector3 _dir, float _speedFactor)
    {
        if (actorCache == null) return;
        //监测状态
        if (!actorCache.UnderControlMgr.HasUnderControl(UnderControl.Tangled))
        {
            Actor main = Singleton<PlayerMgr>.Instance.GetMainHero();
            //如果是主控角色则需要检测普攻长按状态
            if (main != null && actorCache.InstId == main.InstId) {
                // For the main hero the move input is dropped entirely while the button is held;
                // other actors move as normal.
                if (Singleton<BattleWinMgr>.Instance.CommonAtk_btn_pressed) {
                    CatDebugger.Log("因为普攻按钮长按,所以取消移动输入!");
                    return;
                }
            }

            actorCache.ProcessInputMove(_dir, _speedFactor);
        }
        else
        {
            // Tangled actors cannot move but still turn toward the input direction.
            actorCache.FaceDirection(_dir);
        }
    }

    public void OnStopMoveInput()
    {
        // 已经死亡停止操作
        if (actorCache != null)
        {
            actorCache.StopMove();
        }
    }

    public void Run(Vector3 _dest)
    {
        // A zero vector means no destination and calls the actor's parameterless Run instead.
        if (_dest != Vector3.zero)
        {
            actorCache.Run(_dest);
        }
        else
        {
            actorCache.Run();
        }
    }

    //普通攻击输入
    public bool OnNormalAttackInput()
    {
        return actorCache.DoCommonAttack();
    }

    public bool OnSkillInput(int _index)
    {
        // _index is 1-based: index 1 reads mobaSkillIds[0], so index 0 would be out of range.
        int moba_id = actorCache.ActorData.Refdata.mobaSkillIds[_index - 1];

        return Singleton<MobaSkillManager>.Instance.CastMobaSkill(moba_id);
    }

    /// <summary>
    /// 怒气技能输入
    /// </summary>
    /// <param name="_index">技能Index.</param>
    public bool OnRageSkillInput(int _index)
    {
        // When the actor is under a control effect that forbids casting, rage input is refused and
        // the method returns false.
        if (actorCache.UnderControlMgr.CanCastSkill)
        {
            return actorCache.DoRageSkill(_index);
        }
        return false;
    }


    // 队伍技能输入
    public bool OnTeamSkillInput()
    {
        // Always reports true, whatever the team skill manager does with the request.
        TeamSkillManager.Instance.CastTeamSkill();
        return true;
    }

    // 特殊技能输入
    public bool OnSpecialSkillInput()
    {
        return actorCache.DoCastSpecialSkill();
    }

    /// <summary>
    /// 跟踪目标
    /// </summary>
    /// <param name="_TargetActor">目标</param>
    /// <param name="_distance">跟踪距离 小于0表示正常寻路</param>
    /// <returns></returns>
    public bool TrackingTargetActor(Actor _TargetActor, float _distance)
    {
        return actorCache.TrackingTargetActor(_TargetActor, _distance);
    }

    /// <summary>
    /// 跟踪目标位置
    /// </summary>
    /// <param name="_Dest"> 位置</param>
    /// <returns></returns>
    public bool TrackingTargetPosition(Vector3 _Dest)
    {
        return actorCache.TrackingTargetPosition(_Dest);
    }

    public void OnSkillStart(float _skillId)
    {
    }

    public void OnSkillEvent(HitData _data)
    {
        // Summons and UGC skill events are handled locally only when the gameplay type is not
        // Online.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            //是否需要召唤怪物
            int skill_id = actorCache.GetCurrentSkillId();

            // Skill ids are checked by their last two digits: 1081 % 100 is 81, and such a skill
            // never summons here. Actors that are themselves summons or spirits cannot summon
            // further.
            if (_data.isSummon && skill_id % 100 != 81 && !actorCache.IsSummonActor && !actorCache.isSpirit)
            {
                // SkillPhaseId / 100 is integer division, so a phase id of 10203 passes 102.
                actorCache.CreateSummon(actorCache.transform, _data.SummonPoses, _data.SummonId,
                    _data.SummonCoefficient, 
                    _data.SummonLifeTime,_data.SkillPhaseId / 100,_data.SummonNeedShow);
            }

            // In UGC mode, skill ids ending in 81 go to the global skill manager of the current
            // battle manager, cast to UGCModuleBattleManager.
            if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode &&
                skill_id % 100 == 81) {
                //判断UGC结束类型
                var currentMgr = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr as UGCModuleBattleManager;
                currentMgr.GlobalSkillManager.DoSkillEvent(this.actorCache.ActorData);
            }

        }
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
