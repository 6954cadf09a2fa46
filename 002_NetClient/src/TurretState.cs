/*
 * Animator state for a turret-style skill in which the actor can turn but not move. Enter snaps
 * the actor to face a living target and allows rotation. In Standalone, AI-driven actors keep
 * turning toward the target at the skill's rotation speed each frame. Move input becomes turning,
 * applied locally in Standalone or sent to the NetHero otherwise. Exit disables rotation and stops
 * any speed-limited turn. Normal attacks still go through, while skill and rage inputs are
 * refused.
 */
using System;
using fsm;
using UnityEngine;

/// <summary>
/// 炮台
/// </summary>
public class TurretState : AnimatorState, ICatGameInputHandler, ICatMoveHandler, INormalAttackHandler,
    ISkillHandler, IRageSkillHandler, ITeamSkillHandler, ISpecialSkillHandler, ISkillInputHandler,ISwitchCaptain
{
    /// <summary>
    /// True from Enter until Exit; it gates both AI turning and input-driven turning.
    /// </summary>
    bool isSupportRotate;

    public TurretState(EActorBodyState _bodyState, Actor _actor, fsm.State _parent, Func<bool> _onCheck)
        : base(_bodyState, _actor, _parent, _onCheck)
    {
    }

    protected override void Enter(fsm.State _exit, fsm.State _enter)
    {
        base.Enter(_exit, _enter);

        if (actorCache.TargetActor != null && !actorCache.TargetActor.ActorData.IsDead())
        {
            Vector3 direction = actorCache.TargetActor.Position - actorCache.Position;
            // Turns instantly on entry, so the first frame already faces the target.
            actorCache.FaceDirectionImmediately(direction);

        }

        isSupportRotate = true;
    }

    protected override void Action(fsm.State _state)
    {
        base.Action(_state);


        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
        {
            if (actorCache.AI.enabled && isSupportRotate)
            {
                if (actorCache.TargetActor != null && !actorCache.TargetActor.ActorData.IsDead())
                {
                    RefSkill data = RefSkill.GetRefData(actorCache.GetCurrentSkillId());


                    // The rotation speed here is SkillRotSpeed_f divided by 1000.
                    float skillRotSpeed = data.SkillRotSpeed_f / 1000;

                    Vector3 direction = actorCache.TargetActor.Position - actorCache.Position;

                    actorCache.FaceDirectionWithSpeed(direction, skillRotSpeed);
                }
            }
        }
    }

    protected override void Exit(fsm.State _enter, fsm.State _exit)
    {
        base.Exit(_enter, _exit);
        isSupportRotate = false;
        // Stops any turn started by FaceDirectionWithSpeed so it does not continue after the state
        // ends.
        actorCache.StopFactDirectionWithSpeed();
    }

    public void OnMoveInput(Vector3 _dir, float _speedFactor)
    {
        //如果不支持则不可以进行技能状态下的转向
        if (!isSupportRotate)
        {
            return;
        }

        RefSkill data = RefSkill.GetRefData(actorCache.GetCurrentSkillId());

        // In Standalone the input direction becomes a gradual turn; in any other mode the NetHero
        // is asked to rotate.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
        {

            // Scaled by 10000: a SkillRotSpeed_f of 20000 gives a rotation speed of 2.
            float skillRotSpeed = data.SkillRotSpeed_f/10000f;

            actorCache.FaceDirectionWithSpeed(_dir, skillRotSpeed);
        }
        else
        {
            NetHero netHero = Singleton<NetBattleMgr>.Instance.GetNetHero((ushort) actorCache.InstId);
            if (netHero != null)
            {
                netHero.DoSkillRotateTo(_dir);
            }
        }


    }

    public void OnStopMoveInput()
    {
        if (!isSupportRotate)
        {
            return;
        }
        // Only online play has a network rotation to stop; Standalone turning ends without a call
        // here.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            NetHero netHero = Singleton<NetBattleMgr>.Instance.GetNetHero((ushort)actorCache.InstId);
            if (netHero != null)
            {
                netHero.StopSkillRotate();
            }
        }
    }

    /// <summary>
    /// Run does nothing, so the turret never walks.
    /// </summary>
    public void Run(Vector3 _dest)
    {
    }

    public bool OnNormalAttackInput()
    {
        // Normal attacks still go through to the actor.
        return actorCache.DoCommonAttack();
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
        actorCache.DoCastSpecialSkill();
        return true;
    }
}
