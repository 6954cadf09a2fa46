/*
 * Holds the runtime state of one actor skill: its RefSkill data, a cooldown timestamp, a use
 * counter and the current target. When CumulativeTimes is N, lastUseSkillTime is the point from
 * which charges build up, one per SkillCDms, up to N. Spending a charge moves the timestamp
 * forward one cooldown. GetLeftUseSkillTimes, GetLeftSkillCDTime and CheckSkillCanUse read the
 * charge count and wait time from this timestamp, and SetSkillCDTime spends a charge. The
 * overloads without a time argument pass Time.time.
 */
using UnityEngine;


/// <summary>
///
/// ActorSkillInfo
///
/// </summary>
public class ActorSkillInfo 
{
    // 技能静态数据
    private RefSkill refdata;
    // 技能特效
    public string skillEffectName;
    // 技能CD时间戳
    protected float lastUseSkillTime;
    protected int useSkillTimes;
    //技能目标位置
    protected Vector3 targetPos;
    //技能目标方向
    protected Vector3 targetRot;
    //技能目标对象
    protected Transform targetObj;

    private ActorInfo owner;

    /// <summary>
    /// owner is set before Init, so the backdating in Init already includes the owner's CoolDown
    /// reduction.
    /// </summary>
    private ActorSkillInfo(int _refDataID, ActorInfo _owner)
    {
        owner = _owner;
        Init(RefSkill.GetRefData(_refDataID));
    }

    /// <summary>
    /// This path leaves owner null, so SkillCD is the unreduced configured value.
    /// </summary>
    protected ActorSkillInfo(RefSkill _refData)
    {
        Init(_refData);
    }

    public static ActorSkillInfo Create(int _refDataID, ActorInfo _owner)
    {
        ActorSkillInfo skillInfo = new ActorSkillInfo(_refDataID, _owner);

        return skillInfo;
    }

    public RefSkill Refdata
    {
        get
        {
            return refdata;
        }
    }

    public int SkillId
    {
        get
        {
            return refdata.Id;
        }
    }

    public string SkillIconName
    {
        get
        {
            return refdata.Icon;
        }
    }

    public float LastUseSkillTime
    {
        get { return lastUseSkillTime; }
    }

    public int SkillCD
    {
        get
        {
            if (owner != null)
            {
                // CoolDown is in ten-thousandths: SkillCD 6000 ms with CoolDown 1000 gives 5400
                // ms.
                return (int)(refdata.SkillCD * (1f - owner.Properties.CoolDown / 10000f));
            }

            return refdata.SkillCD;
        }
    }

    public float SkillCDms
    {
        get
        {
            return SkillCD / 1000f;
        }
    }

    public int CumulativeTimes
    {
        get
        {
            return refdata.CumulativeTimes;
        }
    }

    public ActorInfo Owner
    {
        get
        {
            return owner;
        }
    }

    protected virtual void Init(RefSkill _refData)
    {
        refdata = _refData;
        useSkillTimes = 0; //现在已经使用技能次数
        // Backdating by N full cooldowns makes every charge available at start: N = 3 and a 5 s
        // cooldown give lastUseSkillTime = now - 15, which is 3 charges.
        lastUseSkillTime = Time.time - refdata.CumulativeTimes * SkillCDms;
        targetPos = Vector3.zero;
        targetObj = null;
    }

    /// <summary>
    /// 设置技能目标对象
    /// </summary>
    public void SetTarget(Transform _targetObj)
    {
        targetObj = _targetObj;
    }

    /// <summary>
    /// 设置技能目标位置
    /// </summary>
    public void SetTargetPos(Vector3 _targetPos)
    {
        targetPos = _targetPos;
    }

    /// <summary>
    /// 获取技能目标位置
    /// </summary>
    public Vector3 GetTargetPos()
    {
        return targetPos;
    }

    /// <summary>
    /// 设置技能目标方向
    /// </summary>
    public void SetTargetRot(Vector3 _targetRot)
    {
        targetRot = _targetRot;
    }

    /// <summary>
    /// 获取技能目标方向
    /// </summary>
    public Vector3 GetTargetRot()
    {
        return targetRot;
    }

    /// <summary>
    /// 获取技能目标对象
    /// </summary>
    public Transform GetTargetObj()
    {
        return targetObj;
    }

    /// <summary>
    /// 获取技能目标对象位置
    /// </summary>
    public Vector3 GetSkillTargetPos()
    {
        // Ground skills always use the stored position. All other types prefer the live transform
        // position and fall back to targetPos when no object is set.
        switch (refdata.SkillType)
        {
            case SkillType.Ground:
                return targetPos;
            case SkillType.Directional:
            case SkillType.Target:
            case SkillType.Self:
            default:
                if (targetObj != null)
                    return targetObj.position;

                return targetPos;
        }   
    }

    /// <summary>
    /// 获取当前cd时间
    /// </summary>
    public float GetSkillCDTime(float _now)
    {
        // Elapsed time since the timestamp, capped at one cooldown.
        float cdTime = _now - lastUseSkillTime;

        if (cdTime > SkillCDms)
            return SkillCDms;
        return cdTime;
    }

    public float GetSkillCDTime()
    {
        return  GetSkillCDTime(Time.time);
    }

    /// <summary>
    /// 获取剩余CD时间
    /// </summary>
    public float GetLeftSkillCDTime(float _now, float _extra = 0)
    {
        float leftCDTime = 0.0f;
        if(SkillCD > 0)
        {
            // With charges, leftCost is the time until every charge is refilled, and taking it
            // modulo one cooldown gives the wait for the next charge. Example: cooldown 5000 ms, N
            // = 3, lastUse 10, now 14 gives leftCost 11 s, 11000 % 5000 = 1000, so 1 s.
            if(Refdata.CumulativeTimes > 1)
            {
                float totalCost = SkillCDms* Refdata.CumulativeTimes;
                float leftCost = lastUseSkillTime + totalCost - _now;
                if(leftCost > 0)
                    leftCDTime = ((int)(leftCost * 1000) % SkillCD) / 1000f;
            }
            else
            {
                // _extra lengthens only this single-charge wait; the charges branch ignores it.
                float epochTime = lastUseSkillTime + SkillCDms + _extra;
                if(epochTime > _now)
                    leftCDTime = epochTime - _now;
            }
        }

        return leftCDTime;
    }

    /// <summary>
    /// 获取当前剩余CD时间
    /// </summary>
    public float GetLeftSkillCDTime()
    {
        return GetLeftSkillCDTime(Time.time, 0);
    }

    public int GetLeftUseSkillTimes(float _now)
    {
        int leftUseSkillTime = 0;

        if(SkillCD > 0)
        {
            // Charges are the whole cooldowns elapsed: 12 s at a 5 s cooldown gives 2, capped at
            // CumulativeTimes when that is positive.
            leftUseSkillTime = (int)((_now - lastUseSkillTime) / SkillCDms);

            if(leftUseSkillTime > Refdata.CumulativeTimes && Refdata.CumulativeTimes > 0)
                leftUseSkillTime = Refdata.CumulativeTimes;
        }
        else
        {
            // A skill with no cooldown counts charges from useSkillTimes instead of from time;
            // otherwise it reports 1.
            if(Refdata.CumulativeTimes > 1)
                leftUseSkillTime = Refdata.CumulativeTimes - useSkillTimes;
            else
                leftUseSkillTime = 1;
        }

        return leftUseSkillTime;
    }

    public int GetLeftUseSkillTimes()
    {
        return GetLeftUseSkillTimes(Time.time);
    }

    /// <summary>
    /// 检查该技能是否可以使用
    /// </summary>
    public bool CheckSkillCanUse(float _now, float _extra = 0)
    {
        // For an assembled CombinedActor in a CombinedState, readiness comes from the assembled
        // actor's skill with id SkillId + 100 when it exists. Otherwise the check falls through to
        // this skill's own cooldown.
        if (owner != null && owner.Actor is CombinedActor)
        {
            var actor = owner.Actor as CombinedActor;
            if (actor.Assembled && actor.GetCurrentAnimatorState() is CombinedState)
            {
                var skillInfo = actor.AssembleActor.ActorData.SkillMgr.GetSkillInfo(SkillId + 100);
                if (skillInfo != null)
                    return skillInfo.GetLeftSkillCDTime(_now, _extra) <= 0f;
            }
        }

        float leftCDTime = GetLeftSkillCDTime(_now, _extra);
        if(leftCDTime > 0)
            return false;
        return true;       
    }

    /// <summary>
    /// 使用技能
    /// </summary>
    public void SetSkillCDTime()
    {
        SetSkillCDTime(Time.time);
    }

    /// <summary>
    /// 练习技能释放中转方法
    /// </summary>
    /// <param name="_now"></param>
    public void SetSkillCDTime(float _now)
    {
        if(SkillCD > 0 && Refdata.CumulativeTimes > 0)
        {
            // index is the number of whole charges built up, using millisecond arithmetic.
            // Example: N = 3, cooldown 5 s, lastUse 90, now 97 gives index 1, so lastUse becomes
            // 95 and the next charge comes in 3 s. At now 120, index 6 is capped to 2 and lastUse
            // becomes 110, which leaves 2 charges.
            int index = (int)((_now - lastUseSkillTime) * 1000 / SkillCD);

            // 有连续技能cd，且使用次数被消耗完
            if(index >= Refdata.CumulativeTimes)
            {
                index = Refdata.CumulativeTimes - 1;
                // 将时间戳调整一次cd
                lastUseSkillTime = _now - index * SkillCDms;
            }
            else
            {
                lastUseSkillTime += SkillCDms;
            }
        }
        else
        {
            // With no cooldown or no charges, the timestamp is simply the time of use.
            lastUseSkillTime = _now;
        }

        // The counter is read only by the zero-cooldown branch of GetLeftUseSkillTimes and cleared
        // by Reset.
        useSkillTimes++;
    }

    /// <summary>
    /// 检查是否全部刷新,技能
    /// </summary>
    /// <param name="_now"></param>
    /// <returns></returns>   
    public bool CheckSkillRefumeAll(float _now)
    {        
        // True when the charge count has reached its cap.
        return GetLeftUseSkillTimes(_now) >= Refdata.CumulativeTimes;
    }

    public bool CheckSkillRefumeAll()
    {
        return CheckSkillRefumeAll(Time.time);
    }


    /// <summary>
    /// 重置
    /// </summary>
    public void Reset()
    {
        useSkillTimes = 0;
        // A zero timestamp counts charges from the start of the game clock, not from a backdated
        // point.
        lastUseSkillTime = 0;
        targetPos = Vector3.zero;
        targetObj = null;
    }

    public void ReSetLastUseTime(float _time)
    {
        // A positive _time delays both charges and cooldown, and a negative one brings them
        // forward.
        lastUseSkillTime += _time;
    }
};
