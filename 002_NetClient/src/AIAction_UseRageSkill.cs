/*
 * Action node that fires the rage skill stored in AI.RageSkillId, and only in asynchronous battle
 * dungeons. It refuses while comboing, without a target, when no rage skill is pending (id 0), or
 * when the actor has no handler for the skill. With IsCheckCD set, it also requires the target to
 * be within the skill's reach. After queuing the attack it resets the id to 0, so each pending
 * rage skill fires once.
 */
using UnityEngine;
using System;

[Serializable]
public class AIAction_UseRageSkill : AIActionNode
{
    [SerializeField]
    public bool IsCheckCD = true;

    /// <summary>
    /// The name argument is not forwarded; the base name is fixed.
    /// </summary>
    public AIAction_UseRageSkill(string name, bool _isCheckCD = true)
        : base("AIAction_UseRageSkill")
    {
        this.IsCheckCD = _isCheckCD;

    }

    public AIAction_UseRageSkill(bool _isCheckCD)
        : this("AIAction_UseRageSkill", _isCheckCD)
    {

    }


    public AIAction_UseRageSkill() : this(true)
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

        var IsInTimesOfTrail =
            Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle;//异步对战

        if (!IsInTimesOfTrail) { return false; }

        if (attacker.Actor.IsComboing)
        {
            return false;
        }

        Actor target = attackerActor.TargetActor;
        if (target == null)
        {
            CatDebugger.LogWarning(NodeName + ".DoExecuteAction => target = null");
            return false;
        }

        if (attackerActor.AI.RageSkillId == 0)
        {
            return false;
        }

        // 初始化是否技能Actor拥有的
        if (attackerActor.GetSkillHandler(attackerActor.AI.RageSkillId) == null)
        {
            return false;
        }

        if (IsCheckCD)
        {
            // The squared distance is compared with the squared range, so no square root is taken.
            var dist = target.ActorData.GetSqrDistance(attacker.Position);
            var skillInfo = attacker.SkillMgr.GetRageSkill_1_Info(attackerActor.AI.RageSkillId);
            // Distance_f is divided by 10000, scaled by the actor's X scale, and then the radius
            // between the two actors is added. For example, Distance_f 30000, scale 2 and radius 1
            // give 3 × 2 + 1 = 7, so targets up to a squared distance of 49 pass.
            var range = skillInfo.Refdata.Distance_f / 10000f;
            // 在原技能释放距离上，加上攻击距离
            range *= attackerActor.transform.localScale.x;
            range += Actor.GetRadiusBetweenTowObj(attackerActor, target);
            if (dist > range * range)
            {
                return false;
            }

        }

        //攻击目标
        attackerActor.PushAct(ActionCmd.Attack(target, attackerActor.AI.RageSkillId));

        attackerActor.AI.RageSkillId = 0;

        return true;
    }
}
