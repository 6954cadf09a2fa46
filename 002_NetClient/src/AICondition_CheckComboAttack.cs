/*
 * Decides whether the actor may start its next normal-attack combo hit on this check. It fails at
 * once if no normal attacks are configured. While fewer than CoBoLastTime seconds have passed
 * since AI.aitime, it keeps the actor standing. It also waits Cnd_Interval seconds between
 * attempts, timed by AI.lasttime. It then takes the combo's next skill id and passes only if the
 * target is alive, inside that skill's reach and the skill is usable now.
 */
using UnityEngine;

[System.Serializable]
public class AICondition_CheckComboAttack : AIConditionNode
{
    [SerializeField]
    public int Cnd_SkillIndex = 1;//普通攻击
    [System.NonSerialized]
    public float lastUseSkillTime = 0;
    [SerializeField]
    public float Cnd_Interval = 0;
    public float CoBoLastTime = 1;

    public AICondition_CheckComboAttack(string _name, int _skillIndex = 1, float _comboCdTime = 0, float _coBoLastTime = 1)
        : base(_name)
    {
        Cnd_SkillIndex = _skillIndex;
        Cnd_Interval = _comboCdTime;
        CoBoLastTime = _coBoLastTime;
        this.Reset();
    }

    public AICondition_CheckComboAttack(int _skillIndex, float _comboCdTime, float _coBoLastTime) :
        this("AICondition_CheckComboAttack", _skillIndex, _comboCdTime, _coBoLastTime)
    {
    }

    public AICondition_CheckComboAttack() :
        this(1, 0, 1)
    {
    }

    public override void Reset()
    {
        lastUseSkillTime = 0;
    }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
        ActorInfo actor = ActorObj.ActorData;
        if (actor.Refdata.normalAttack == null || actor.Refdata.normalAttack.Count == 0)
        {
            return false;
        }
        float time = Time.time;
        // AiRest is set on every call that gets past the normal-attack check, whatever the result.
        ActorObj.AI.AiRest = true;
        if (time - ActorObj.AI.aitime <= CoBoLastTime)
        {
            actor.PushAct(ActionCmd.Stand());
            return false;
        }
        if (time - ActorObj.AI.lasttime < Cnd_Interval)
        {
            return false;
        }
        // The stamp is written before the target and range checks, so a failed attempt still
        // starts a new Cnd_Interval wait.
        ActorObj.AI.lasttime = time;
        Actor target = ActorObj.TargetActor;
        if (target == null || target.IsDead)
        {
            CatDebugger.LogWarning(this.NodeName + ".DoCheckCondition => target = null");
            return false;
        }
        ActorInfo targetInfo = target ? target.ActorData : null;
        float sqrDis = targetInfo.GetSqrDistance(actor.Position);
        int curId = ActorObj.GetCurrentSkillId();
        int nextId = (ActorObj.ActionController as ActorActionCtrl).GetNextSkillId(curId);
        // A next id of 0 means the current skill has no follow-up, so the combo restarts from the
        // first configured normal attack.
        if (nextId == 0)
        {
            nextId = actor.Refdata.normalAttack[0];
        }

        ActorSkillInfo activeSkill = actor.SkillMgr.GetSkillInfo(nextId);
        if (activeSkill == null)
        {
            return false;
        }
        // Reach example: Distance_f 20000 at scale 1.5 gives 3.0, plus a combined radius of 1
        // gives 4.0, so sqrDis must be below 16.
        float dis = activeSkill.Refdata.Distance_f / 10000f * ActorObj.transform.localScale.x;
        dis += BaseGameObject.GetRadiusBetweenTowObj(ActorObj, targetInfo.Actor);
        if (sqrDis >= dis * dis)
        {
            return false;
        }
        Actor lastTarget = ActorObj.LastTargetActor;
        // A changed target pushes a Stop action, but the check carries on and can still pass.
        if (lastTarget != null && lastTarget != target)
        {
            actor.PushAct(ActionCmd.Stop());
        }
        if (!activeSkill.CheckSkillCanUse(Time.time, 0))
        {
            return false;
        }

        return true;
    }
}
