/*
 * Action node that casts a skill looked up by Act_SkillIndex on a chosen target. The target is the
 * current target, or the nearest mate when IsUseTomate is set; when that target is null,
 * AlwaysSkill falls back to the parent actor. The skill then goes to one of four outlets. These
 * are the MOBA skill manager for the main hero's MOBA skills, a GainSkill command for teammate
 * casts, the UGC global skill manager, or an attack command.
 */
using UnityEngine;
using System;

[Serializable]
public class AIAction_UseSkill : AIActionNode
{
    [SerializeField]
    public int Act_SkillIndex = 1;

    [SerializeField]
    public bool AlwaysSkill = false;


    /// <summary>
    /// 是否使用队友锁定
    /// </summary>
    public bool IsUseTomate;
    /// <summary>
    /// 是否是UGC技能
    /// </summary>
    public bool IsUgcGlobalSkill;

    public AIAction_UseSkill(string _name,
        int _skillIndex,
        bool _IsUseTomate,
        bool _IsUgcGlobalSkill)
        : base(_name)
    {
        this.Act_SkillIndex = _skillIndex;
        this.IsUseTomate = _IsUseTomate;
        this.IsUgcGlobalSkill = _IsUgcGlobalSkill;
    }

    public AIAction_UseSkill(
        int _skillIndex,
        bool _IsUseTomate,
        bool _IsUgcGlobalSkill = false)
        : this("AIAction_UseSkill", _skillIndex, _IsUseTomate, _IsUgcGlobalSkill)
    {

    }

    //default
    public AIAction_UseSkill() 
        : this( 1,false,false)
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

        if (attacker.Actor.IsComboing)
        {
            return false;
        }

        var target = !IsUseTomate ? attackerActor.TargetActor : attackerActor.AI.NearestMate.Actor;
        if (target == null)
        {
            if (AlwaysSkill)
            {
                // Falls back to the parent's actor, so AlwaysSkill still casts without a target of
                // its own.
                target = attackerActor.ActorData.Parent.Actor;
            }
            else
            {
                return false;
            }
        }
        ActorSkillInfo skillInfo = attacker.SkillMgr.GetSkillInfoByIndex(Act_SkillIndex);

        // The index lookup is tried first, then GetSkillInfo with the same number as a second try.
        if (skillInfo == null)
        {
            skillInfo = attacker.SkillMgr.GetSkillInfo(Act_SkillIndex);
        }

        if (skillInfo == null || attackerActor.GetSkillHandler(skillInfo.SkillId) == null)
        {
            return false;
        }
        if (attackerActor.IsMoving)
        {
            attacker.PushAct(ActionCmd.Stand());
        }

        // The chosen target is written back even on the MOBA and global-skill paths, which queue
        // no attack command of their own.
        attackerActor.TargetActor = target;

        // Only the main hero's MOBA skills go through MobaSkillManager; other actors with the same
        // skill id use the commands below.
        if (attacker.Refdata.mobaSkillIds.Contains(skillInfo.SkillId) && attacker.Actor == Singleton<PlayerMgr>.Instance.GetMainHero())
        {
            Singleton<MobaSkillManager>.Instance.CastMobaSkill(skillInfo.SkillId);
            return true;
        }

        if (IsUseTomate)
        {
            // Teammate casts return PushAct's result, while the later paths always report true.
            return attackerActor.PushAct(ActionCmd.GainSkill(target, skillInfo.SkillId));
        }
        if (IsUgcGlobalSkill)
        {
            var UGCModuleBattleManager = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr as UGCModuleBattleManager;
            // The global skill is cast from the actor's data alone; neither the target nor
            // skillInfo is passed.
            UGCModuleBattleManager.GlobalSkillManager.CastUGCGlobalSkill( attackerActor.ActorData);
        }
        else
        {
            attackerActor.PushAct(ActionCmd.Attack(target, skillInfo.SkillId));
        }
        return true;
    }
}
