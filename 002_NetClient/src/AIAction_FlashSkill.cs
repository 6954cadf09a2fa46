/*
 * Action node that queues a flash-skill command toward AI.FaromPos. It refuses while the actor is
 * comboing or has no target. It resolves the skill by index, or as the special skill for the
 * default index 1, and pushes the command only if the actor has a handler for that skill.
 */
using UnityEngine;
using System;

[Serializable]
public class AIAction_FlashSkill : AIActionNode
{
    [SerializeField]
    public int Cnd_SkillIndex = 1;

    /// <summary>
    /// The _name argument is not forwarded; the base name is always "AIAction_FlashSkill".
    /// </summary>
    public AIAction_FlashSkill(
        string _name,
        int _skillIndex = 1) 
        : base("AIAction_FlashSkill")
    {
        this.Cnd_SkillIndex = _skillIndex;
    }

    public AIAction_FlashSkill(
        int _skillIndex) 
        : this("AIAction_FlashSkill", _skillIndex)
    {

    }


    public AIAction_FlashSkill() : this(1)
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
        // Index 1 is the default and selects the special skill instead. For example,
        // Cnd_SkillIndex 3 looks up GetSkillInfoByIndex(3).
        if (Cnd_SkillIndex != 1)
        {
            skillInfo = attacker.SkillMgr.GetSkillInfoByIndex(Cnd_SkillIndex);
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

        // The target only gates the call; the command is aimed at AI.FaromPos, not at the target's
        // position.
        attackerActor.PushAct(ActionCmd.FlashSkill(attackerActor.AI.FaromPos, skillInfo.SkillId));


        // Every path returns false, including this one after the command is queued.
        return false;
    }
}
