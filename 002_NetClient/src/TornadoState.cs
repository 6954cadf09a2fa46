/*
 * Animator state for a moving tornado skill. Outside online play, Enter saves whether AI was on,
 * turns AI off and records the current target. While movement is allowed, AI-driven actors steer
 * toward that target each frame, picking the nearest living enemy within the skill's distance when
 * the target is lost, and Exit restores the saved AI flag. Player move input is applied locally in
 * Standalone or sent to the NetHero otherwise. Movement is allowed only between the
 * StartRecordingPlay and EndRecordingPlay callbacks, and normal, skill and rage inputs are
 * refused.
 */
using System;
using System.Collections.Generic;
using fsm;
using UnityEngine;
/// <summary>
/// 龙卷风移动状态
/// </summary>
public class TornadoState : AnimatorState, ICatGameInputHandler, ICatMoveHandler, INormalAttackHandler,
    ISkillHandler, IRageSkillHandler, ITeamSkillHandler, ISpecialSkillHandler, ISkillInputHandler, IAnimationEventHandler
{
    /// <summary>
    /// Set by StartRecordingPlay and cleared by EndRecordingPlay; it gates both AI steering and
    /// move input.
    /// </summary>
    bool isSupportMove;
    /// <summary>
    /// The AI state at entry. It decides whether Action steers automatically and what Exit
    /// restores.
    /// </summary>
    bool isAiEnable;
    Actor m_CurrentTarget;
    RefSkill m_RefSkill;

    public TornadoState(EActorBodyState _bodyState, Actor _actor, fsm.State _parent, Func<bool> _onCheck)
        : base(_bodyState, _actor, _parent, _onCheck)
    {
    }

    protected override void Enter(fsm.State _exit, fsm.State _enter)
    {
        base.Enter(_exit, _enter);

        // Online play skips the local setup here, and Action and Exit skip their parts too, so
        // these fields are not used in that mode.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            return;
        }

        CatDebugger.Log("进入龙卷风状态");
        m_RefSkill = RefSkill.GetRefData(actorCache.GetCurrentSkillId());
        isAiEnable = actorCache.AI.enabled;
        actorCache.EnableAIControl(false);
        isSupportMove = false;
        m_CurrentTarget = actorCache.TargetActor;
    }

    protected override void Action(fsm.State _state)
    {
        base.Action(_state);

        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            return;
        }

        // isAiEnable is the value captured before AI was switched off, so steering follows the
        // actor's AI setting at entry.
        if (isAiEnable && isSupportMove)
        {
            if (m_CurrentTarget == null || m_CurrentTarget.ActorData == null || m_CurrentTarget.ActorData.IsDead())
            {
                // Table values are scaled by 10000: a Distance_f of 35000 gives a search radius of
                // 3.5.
                float maxDistance = 1f*m_RefSkill.Distance_f/10000;
                BaseBattleManager battleMgr = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr;

                // Candidates are the actors outside this actor's GroupID.
                List<ActorInfo> playerList = battleMgr.GetOtherGroupActorList(actorCache.ActorData.GroupID, false);
                ActorInfo target = BaseBattleManager.GetActorByMinDistance(playerList, actorCache.Position, maxDistance);

                if (target != null)
                {
                    m_CurrentTarget = target.Actor;
                }
                
            }

            if (m_CurrentTarget != null && m_CurrentTarget.ActorData != null && !m_CurrentTarget.ActorData.IsDead())
            {
                // Same 10000 scale: a SkillMoveSpeed_f of 50000 gives 5 units per second, so a
                // 0.02 s frame steps 0.1 toward the target.
                float speed = (1f*m_RefSkill.SkillMoveSpeed_f)/10000;

                Vector3 dicrtion = m_CurrentTarget.Position - actorCache.Position;
                Vector3 nextPosition = actorCache.Position + dicrtion.normalized*speed*Time.deltaTime;
                actorCache.MoveToDest(nextPosition);
            }

        }
    }

    protected override void Exit(fsm.State _exit, fsm.State _enter)
    {
        base.Exit(_exit, _enter);
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            return;
        }
        // Restores the AI flag captured in Enter rather than simply switching AI on.
        actorCache.EnableAIControl(isAiEnable);
    }

    public void OnMoveInput(Vector3 _dir, float _speedFactor)
    {
        if (!isSupportMove)
        {
            return;
        }

        RefSkill skill = RefSkill.GetRefData(actorCache.GetCurrentSkillId());
        // RunSpeed is the fallback when the current skill has no reference data.
        float moveSpeed = actorCache.RunSpeed;
        if (skill != null)
        {
            moveSpeed = 1f*skill.SkillMoveSpeed_f/10000;
        }

        // Standalone moves locally on each call; any other mode forwards the direction and speed
        // to the network hero, looked up by InstId narrowed to ushort.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
        {
            Vector3 nextPosition = actorCache.Position + _dir.normalized * moveSpeed * Time.deltaTime;
            actorCache.MoveToDest(nextPosition);
        }
        else
        {
            NetHero netHero = Singleton<NetBattleMgr>.Instance.GetNetHero((ushort)actorCache.InstId);
            if (netHero != null)
            {
                netHero.SetSkillMove(_dir, moveSpeed);
            }
        }
    }

    public void OnStopMoveInput()
    {

        // Unlike OnMoveInput, this checks neither isSupportMove nor the gameplay mode; it stops
        // skill movement on the NetHero whenever one exists.
        NetHero netHero = Singleton<NetBattleMgr>.Instance.GetNetHero((ushort)actorCache.InstId);
        if (netHero != null)
        {
            netHero.StopSkillMove();
        }
    }

    public bool OnNormalAttackInput()
    {
        // Normal, skill and rage inputs are all refused during the tornado.
        return false;
    }

    public bool OnSkillInput(int _index)
    {
        return false;
    }
    public bool OnRageSkillInput(int _index)
    {
        return false;
    }

    /// <summary>
    /// 队伍技能输入
    /// </summary>
    /// <returns></returns>
    public bool OnTeamSkillInput()
    {
        TeamSkillManager.Instance.CastTeamSkill();
        return true;
    }

    /// <summary>
    /// 特殊技能输入
    /// </summary>
    /// <returns></returns>
    public bool OnSpecialSkillInput()
    {
       // Reports true whether or not the special skill cast succeeded.
       actorCache.DoCastSpecialSkill();
        return true;
    }

    public void Run(Vector3 _dest)
    {
    }




    public void OnSkillStart(float _skillId)
    {
    }

    public void OnSkillEvent(HitData _data)
    {
    }

    public void OnSkillEnd()
    {
    }

    public void StartRecordingPlay()
    {
        isSupportMove = true;
    }

    public void EndRecordingPlay()
    {
        isSupportMove = false;
    }
}
