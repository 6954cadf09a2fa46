/*
 * Confirms that the target is within reach of the rage skill chosen earlier in AI.RageSkillId. It
 * applies the same AsyncBattle, combo and target gates as the selection node. An id of 0 means
 * nothing has been chosen and the check fails.
 */
using UnityEngine;

public class AICondition_CheckUseRageSkillRange : AIConditionNode
{
    public AICondition_CheckUseRageSkillRange()
        : base("AICondition_CheckUseRageSkillRange")
    {
    }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
        ActorInfo actor = ActorObj.ActorData;

        bool _Enable = false;
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle && !_Enable)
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
            return false;
        }

        if (ActorObj.AI.RageSkillId != 0)
        {
            if (ActorObj.GetSkillHandler(ActorObj.AI.RageSkillId) == null)
            {
                return false;
            }
            float sqrDis = target.ActorData.GetSqrDistance(actor.Position);
            ActorSkillInfo info = actor.SkillMgr.GetRageSkill_1_Info(ActorObj.AI.RageSkillId);

            // Example: Distance_f 30000 at scale 1 gives 3, plus combined radii of 1 gives 4, so
            // squared distances up to 16 pass, that bound included.
            float dis = info.Refdata.Distance_f / 10000f * ActorObj.transform.localScale.x;
            dis += BaseGameObject.GetRadiusBetweenTowObj(ActorObj, target);
            if (sqrDis <= dis * dis)
            {
                return true;
            }
        }

        return false;
    }
}
