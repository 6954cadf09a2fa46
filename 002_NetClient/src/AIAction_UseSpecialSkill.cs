/*
 * Action node that attacks the current target with a skill. Index 1, the default, selects the
 * special skill, and any other index is looked up through GetSkillInfo. It refuses while comboing,
 * without a target, without skill info, or when the actor has no handler for the skill.
 */
using UnityEngine;
using System;

[Serializable]
public class AIAction_UseSpecialSkill : AIActionNode
{
    [SerializeField]
    public int Cnd_SkillIndex = 1;


    /// <summary>
    /// The _name argument is not forwarded; the base name is fixed.
    /// </summary>
    public AIAction_UseSpecialSkill(string _name,
        int _skillIndex = 1)
        : base("AIAction_UseSpecialSkill")
    {
        this.Cnd_SkillIndex = _skillIndex;
    }

    public AIAction_UseSpecialSkill(
        int _skillIndex) 
        : this("AIAction_UseSpecialSkill", _skillIndex)
    {

    }


    public AIAction_UseSpecialSkill() : this(1)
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

        Actor target = attackerActor.TargetActor;
        if (target == null)
        {
            // 目标会死亡
            CatDebugger.LogWarning(NodeName + ".DoExecuteAction => target = null");
            return false;
        }
        ActorSkillInfo skillInfo;
        // For example, Cnd_SkillIndex 2 uses GetSkillInfo(2); this lookup does not go through
        // GetSkillInfoByIndex as the flash-skill node does.
        if (Cnd_SkillIndex != 1)
        {
            skillInfo = attacker.SkillMgr.GetSkillInfo(Cnd_SkillIndex);
        }
        else
        {
            skillInfo = attacker.SkillMgr.GetSpecialSkillInfo();
        }

        if (skillInfo == null) { return false; }

        // 初始化是否技能Actor拥有的
        if (attackerActor.GetSkillHandler(skillInfo.SkillId) == null)
        {
            return false;
        }

        attackerActor.PushAct(ActionCmd.Attack(target, skillInfo.SkillId));


        // Every path returns false, including this one after the attack is queued.
        return false;
    }
}
