/*
 * Either flashes with a configured skill or issues a flee command away from actor.AI.FaromPos, and
 * both paths need a target.
 */
using System;
using UnityEngine;

/// <summary>
/// 使用指定的闪现技能，或者使用逃跑技能
/// </summary>
[Serializable]
public class AIAction_UseFlashSkillOrFarmFrom : AIActionNode
{
    [SerializeField]
    public int SkillIndex;

    public AIAction_UseFlashSkillOrFarmFrom(string _name, int _skillIndex = 0) : base("AIAction_UseFlashSkillOrFarmFrom")
    {
        SkillIndex = _skillIndex;
    }

    public AIAction_UseFlashSkillOrFarmFrom(int _skillIndex):this("AIAction_UseFlashSkillOrFarmFrom", _skillIndex)
    {
    }

    public AIAction_UseFlashSkillOrFarmFrom():this(0)
    {
    }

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
        Actor target = _actorInfo.Actor.TargetActor;
        if (target == null)
        {
            CatDebugger.LogWarning(NodeName + ".DoExecuteAction => target = null");
            return false;
        }

        // A SkillIndex of 0 skips the flash branch. A known skill that is still on cooldown falls
        // through to the flee branch, while an unknown or uncreated skill returns false without
        // fleeing.
        if (SkillIndex != 0)
        {
            // Looks the skill up by slot index first, then by id.
            ActorSkillInfo skillInfo = _actorInfo.SkillMgr.GetSkillInfoByIndex(SkillIndex);
            if (skillInfo == null)
                skillInfo = _actorInfo.SkillMgr.GetSkillInfo(SkillIndex);
            if (skillInfo == null)
                return false;
            if (_actorInfo.Actor.GetSkillHandler(skillInfo.SkillId) == null)//未创建技能
                return false;
            if (skillInfo.CheckSkillCanUse(Time.time, 0))
            {
                _actorInfo.Actor.PushAct(ActionCmd.FlashSkill(_actorInfo.Actor.AI.FaromPos, skillInfo.SkillId));
                return true;
            }
        }
        var curTime = Time.time;
        // Throttles fleeing: with RunAwayTime 3 and RunAwayLastTime 10, a call at 12.5 returns
        // false and a call at 13 issues the flee.
        if (curTime - _actorInfo.Actor.AI.RunAwayLastTime >= _actorInfo.Actor.AI.RunAwayTime)
        {
            ActionCmd cmdFarmFrom = ActionCmd.FarmFrom(_actorInfo.Actor.AI.FaromPos, _actorInfo.Actor.ActorRadius, 11);
            // Clears queued commands so the flee command runs next; waitForFinish is set before it
            // is pushed.
            _actorInfo.Actor.ActionController.ClearCommand();
            _actorInfo.Actor.AI.RunAwayLastTime = Time.time;
            cmdFarmFrom.waitForFinish = true;
            _actorInfo.Actor.PushAct(cmdFarmFrom);
            return true;
        }
        return false;
    }
}
