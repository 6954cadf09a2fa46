/*
 * Decides whether the charge skill can be cast at the current target now. The target must be
 * alive, and the skill must exist with a handler. The edge distance must lie strictly between
 * MinDis and the skill's reach, and the cooldown must allow the cast when IsCheckCD is set. No
 * other enemy of another group may stand on the line to the target. In async battle dungeons it
 * fails while the PVP time limit flag is set, and it stops the actor's current action when the
 * target differs from the last one.
 */
using UnityEngine;

/// <summary>
/// 检查 是否CD 释放  目标是否在蓄力距离内
/// </summary>
[System.Serializable]
public class AICondition_CheckUseChargeSkill : AIConditionNode
{
    [SerializeField]
    public int Cnd_SkillIndex;
    private DungeonStage stage;
    /// <summary>
    /// 最后使用技能的时间
    /// </summary>
    [System.NonSerialized]
    public float lastUseSkillTime = 0;

    [SerializeField]
    public float ExtraSkillCd = 0;

    public bool IsCheckCD = true;

    public float MinDis = 4;
    public AICondition_CheckUseChargeSkill(string _name, int _skillIndex = 1, float _extraskillcd = 0,
        bool _IsCheckCD = true, float _minDis = 4)
        : base(_name, false)
    {
        this.Cnd_SkillIndex = _skillIndex;
        this.ExtraSkillCd = _extraskillcd;
        this.IsCheckCD = _IsCheckCD;
        this.MinDis = _minDis;
        // Clears lastUseSkillTime; nothing else in this class reads it.
        Reset();
    }

    public AICondition_CheckUseChargeSkill(
        int _skillIndex, float _extraskillcd, bool _IsCheckCD, bool _IsCheckDis, float _minDis)
        : this("AICondition_CheckUseChargeSkill", _skillIndex, _extraskillcd, _IsCheckCD, _minDis)
    {

    }

    public AICondition_CheckUseChargeSkill()
        : this(1, 0, true, true, 4)
    {
    }

    public override void Reset()
    {
        lastUseSkillTime = 0;
    }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
         ActorInfo ai = ActorObj.ActorData;

        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle)
        {
            if (Singleton<AutoFightMgr>.Instance.PVPLimitTime == true)
            {
                return false;
            }
        }

        Actor target = ActorObj.TargetActor;
        if (target == null || target.IsDead)
            return false;

        ActorInfo targetAi = null;
        if (target != null)
        {
            targetAi = target.ActorData;
        }
        // Tries GetSkillInfo first and falls back to GetSkillInfoByIndex with the same number.
        ActorSkillInfo skillInfo = ai.SkillMgr.GetSkillInfo(Cnd_SkillIndex);
        if (skillInfo == null)
        {
            skillInfo = ai.SkillMgr.GetSkillInfoByIndex(Cnd_SkillIndex);
        }
        if (skillInfo == null)
        {
            return false;
        }
        if (ActorObj.GetSkillHandler(skillInfo.SkillId) == null)
        {
            return false;
        }

        //整个AI的最小释放距离。
        float MinSkillDis = MinDis;
        //自己和目标之间的距离。
        float distance = targetAi.GetDistance(ai.Position);
        //自己和目标的碰撞半径之和。
        float radiuses = BaseGameObject.GetRadiusBetweenTowObj(ActorObj, targetAi.Actor);
        //自己和目标之间的距离，已经过滤碰撞。
        distance -= radiuses;
        //技能的伤害距离。
        var skillDis = skillInfo.Refdata.Distance_f / 10000f * ActorObj.transform.localScale.x;
        // Example: Distance_f 60000 at scale 1 gives a reach of 6, reduced to 5 by radii summing
        // to 1; with centres 5.5 apart the distance is 4.5, between MinDis 4 and 5, so the check
        // continues.
        skillDis -= radiuses;

        //AI角色选中技能伤害范围。
        if (distance >= skillDis || distance <= MinSkillDis)
        {
            return false;
        }
        //当前目标和上一个目标不同，就立刻打断自身动作.
        var heldTarget = ActorObj.LastTargetActor;
        // Runs before the cooldown test, so the stop is issued even if the check then fails.
        if (null != heldTarget && heldTarget != target)
            ai.PushAct(ActionCmd.Stop());
        // CheckSkillCanUse is still called when IsCheckCD is false, but its result is then
        // ignored.
        if (!skillInfo.CheckSkillCanUse(Time.time, ExtraSkillCd) && IsCheckCD)
        {
            return false;
        }

        stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        var staticActors = stage.BattleMgr.GetOtherGroupActorList(ai.GroupID, false);
        bool enemyIn = false;
        //过滤元素挡路的不攻击。
        for (int i = 0; i < staticActors.Count; i++)
        {
            // The target itself is skipped so it cannot count as blocking its own path.
            if (ReferenceEquals(staticActors[i], targetAi)) continue;
            enemyIn = CollisionHelper.ScanCollide(
                ai.Position,
                targetAi.Position,
                ActorObj.GetRadius(),
                staticActors[i].Position,
                staticActors[i].Actor.GetHeight(),
                staticActors[i].Actor.GetRadius());
            //如果有元素，就不攻击。
            if (enemyIn) return false;
        }
        return true;
    }
}
