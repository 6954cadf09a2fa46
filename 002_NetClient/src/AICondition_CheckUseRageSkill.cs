/*
 * Chooses a rage skill and stores its id in AI.RageSkillId, which
 * AICondition_CheckUseRageSkillRange later reads. It runs only in AsyncBattle dungeons, and not
 * during a combo or without a target. Slots are tried from the third down to the first, each only
 * if its flag is on. Without IsCheckRage, the first slot with a skill handler wins. With it, the
 * slot also needs enough rage and a RangeUseTime entry no greater than any other. Holding full
 * rage for more than 3 seconds clears those entries.
 */
using UnityEngine;

[System.Serializable]
public class AICondition_CheckUseRageSkill : AIConditionNode
{
    [SerializeField]
    public bool RageSkillOne = true;
    [SerializeField]
    public bool RageSkillSec = true;
    [SerializeField]
    public bool RageSkillThirt = true;
    [SerializeField]
    public bool IsCheckRage = false;
    /// <summary>
    /// Rage threshold for the full-rage timer below.
    /// </summary>
    public int RangeMax = 4000;

    private int range1Use = 0;
    private int range2Use = 0;
    private int range3Use = 0;

    public AICondition_CheckUseRageSkill(bool _sill1, bool _skill2, bool _skill3, bool _isCheckRage, int _rangeMax)
        : base("AICondition_CheckUseRageSkill")
    {
        RageSkillOne = _sill1;
        RageSkillSec = _skill2;
        RageSkillThirt = _skill3;
        IsCheckRage = _isCheckRage;
        this.RangeMax = _rangeMax;
    }

    public AICondition_CheckUseRageSkill() :
        this(true, true, true, true, 4000)
    {
    }

    /// <summary>
    /// Passes only when the slot's entry is the smallest, ties allowed: entries [2,1,1] let slots 1
    /// and 2 pass but not slot 0.
    /// </summary>
    private bool IsRangeUseTimeLimit(int _index, ActorInfo ActorData)
    {
        bool ret = true;
        for (int i = 0; i < ActorData.RangeUseTime.Count; i++)
        {
            if (ActorData.RangeUseTime[i] < ActorData.RangeUseTime[_index])
            {
                ret = false;
                break;
            }
        }
        return ret;
    }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
        ActorInfo actor = ActorObj.ActorData;

        // _Enable stays false, so this returns false in every dungeon type except AsyncBattle.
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
        // On the first call at or above RangeMax the time is recorded; a call more than 3 seconds
        // later clears the use times and re-arms the flag, so the call after that records a fresh
        // time.
        if (actor.Rage.Value >= RangeMax)
        {
            if (ActorObj.AI.RageIsRecord)
            {
                ActorObj.AI.RageMaxTime = Time.time;
                ActorObj.AI.RageIsRecord = false;
            }
            else
            {
                if (Time.time - ActorObj.AI.RageMaxTime > 3f)
                {
                    actor.ClearRangeUseTime();
                    ActorObj.AI.RageIsRecord = true;
                }
            }
        }

        if (RageSkillThirt)
        {
			// Index 2 is the third slot; a missing info logs an error and ends the whole check
			// rather than falling through to lower slots.
			ActorSkillInfo info = actor.SkillMgr.GetRageSkill_1_Info(actor.Refdata.RageSkill_1_Ids[2]);
			if( info == null )
			{
				CatDebugger.LogError( "怒气列表信息非法Key" );
				return false;
			}
            if (ActorObj.GetSkillHandler(info.SkillId) != null)
            {
                // Without IsCheckRage, neither rage nor use times are consulted: having a handler
                // is enough.
                if (!IsCheckRage)
                {
                    ActorObj.AI.RageSkillId = info.SkillId;
                    return true;
                }
                else
                {
                    // IsCheckRage is already known to be true on this branch, so only the rage and
                    // use-time tests decide.
                    if (actor.Rage.Value >= info.Refdata.AngerRequirement && IsCheckRage && IsRangeUseTimeLimit(2, actor))
                    {
              
                        ActorObj.AI.RageSkillId = info.SkillId;
                        return true;
                    }
                }
            }

        }

        if (RageSkillSec)
        {
			ActorSkillInfo info = actor.SkillMgr.GetRageSkill_1_Info(actor.Refdata.RageSkill_1_Ids[1]);
			if( info == null )
			{
				CatDebugger.LogError( "怒气列表信息非法Key" );
				return false;
			}
            if (ActorObj.GetSkillHandler(info.SkillId) != null)
            {
                if (!IsCheckRage)
                {
                    ActorObj.AI.RageSkillId = info.SkillId;
                    return true;
                }
                else
                {
                    if (actor.Rage.Value >= info.Refdata.AngerRequirement && IsCheckRage && IsRangeUseTimeLimit(1, actor))
                    {
                
                        ActorObj.AI.RageSkillId = info.SkillId;
                        return true;
                    }
                }
            }
        }
        if (RageSkillOne)
        {
			ActorSkillInfo info = actor.SkillMgr.GetRageSkill_1_Info(actor.Refdata.RageSkill_1_Ids[0]);
			if( info == null )
			{
				CatDebugger.LogError( "怒气列表信息非法Key" );
				return false;
			}
            if (ActorObj.GetSkillHandler(info.SkillId) != null)
            {
                if (!IsCheckRage)
                {
                    ActorObj.AI.RageSkillId = info.SkillId;
                    return true;
                }
                else
                {
                    if (actor.Rage.Value >= info.Refdata.AngerRequirement && IsCheckRage && IsRangeUseTimeLimit(0, actor))
                    {
                      
                        ActorObj.AI.RageSkillId = info.SkillId;
                        return true;
                    }
                }
            }
        }

        return false;
    }
}
