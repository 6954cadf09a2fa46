/*
 * Passes when the configured special skill is ready and the target is within its reach. It fails
 * in AsyncBattle while AutoFightMgr.PVPLimitTime is set, during a combo, without a target, without
 * a skill handler, or when CheckSkillCanUse rejects the current time.
 */
using UnityEngine;

public class AICondition_CheckUseSpecialRange : AIConditionNode
{
    [SerializeField]
    public int Cnd_SkillIndex = 1;

    /// <summary>
    /// The _name argument is not used; the node name is always AICondition_CheckUseSpecialRange.
    /// </summary>
    public AICondition_CheckUseSpecialRange(string _name, int _skillIndex = 1)
        : base("AICondition_CheckUseSpecialRange")
    {
        Cnd_SkillIndex = _skillIndex;
    }

    public AICondition_CheckUseSpecialRange(int _skillIndex) :
        this("AICondition_CheckUseSpecialRange", _skillIndex)
    {

    }
    public AICondition_CheckUseSpecialRange() :
        this(1)
    {

    }
    protected override bool DoCheckCondition(Actor ActorObj)
    {
        ActorInfo actor = ActorObj.ActorData;
        if(Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle  && Singleton<AutoFightMgr>.Instance.PVPLimitTime)
		{
			return false;
		}
        if (actor.Actor.IsComboing)
        {
            return false;
        }
        Actor target = ActorObj.TargetActor;
        if (target == null)
        {
            CatDebugger.LogWarning(this.NodeName + ".DoExecuteAction => target = null");
            return false;
        }
        ActorSkillInfo activeSkill;
        // Index 1 selects the special skill; any other index is looked up through
        // GetSkillInfoByIndex.
        if (Cnd_SkillIndex == 1)
            activeSkill = actor.SkillMgr.GetSpecialSkillInfo();
        else
            activeSkill = actor.SkillMgr.GetSkillInfoByIndex(Cnd_SkillIndex);

        if (activeSkill != null)
        {
            if (ActorObj.GetSkillHandler(activeSkill.SkillId) == null)
            {
                return false;
            }
            if (!activeSkill.CheckSkillCanUse(Time.time, 0))
            {
                return false;
            }
            float sqrDis = target.ActorData.GetSqrDistance(actor.Position);

            float dis = activeSkill.Refdata.Distance_f / 10000f * ActorObj.transform.localScale.x;
            dis += BaseGameObject.GetRadiusBetweenTowObj(ActorObj, target);
            // Unlike the combo check, the reach boundary is inclusive, so a target exactly at the
            // computed distance passes.
            if (sqrDis <= dis * dis)
            {
                return true;
            }
        }

        return false;
    }
}
