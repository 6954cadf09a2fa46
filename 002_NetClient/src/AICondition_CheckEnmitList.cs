/*
 * Conditions about surrounding actors: switching the current target by enmity, counting enemies or
 * teammates inside an alert range, and retargeting to the farthest enemy. The enmity checks work
 * by side effect on ActorObj.TargetActor, while the counting checks feed a number into the integer
 * comparison of AICondition_IntValue.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 检查当前仇恨目标是否仍有效，若无效则切换检查条件
/// </summary>
[Serializable]
public class AICondition_CheckEnmitList : AIConditionNode
{
    [SerializeField]
    public float Scaler;
    public AICondition_CheckEnmitList(float _interval)
        : base("AICondition_CheckEnmitList", false)
    {
       Scaler = _interval;
    }
    //阻挡权重默认，暂定0.2
    public AICondition_CheckEnmitList():this(0.2f)
    {
    }

    /// <summary>
    /// Always returns false. Its only effect is to replace TargetActor when CheckEnmityList, given
    /// the current target and Scaler, returns another actor, so a parent relying on its result
    /// always sees false.
    /// </summary>
    protected override bool DoCheckCondition(Actor ActorObj)
    {
        ActorInfo info = ActorObj.ActorData;
        //ugc模式下小怪与精英不进行仇恨转移
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
        {
            if (info.ActorType == EActorType.Mob || info.ActorType == EActorType.Elite)
            {
                return false;
            }
        }

        if (ActorObj.TargetActor == null || ActorObj.TargetActor.ActorData == null)
        {
            return false;
        }
        ActorInfo targetinfo = info.CheckEnmityList(ActorObj.TargetActor.ActorData, Scaler);
        if (targetinfo != null)
        {
            ActorObj.TargetActor = targetinfo.Actor;
            return false;
        }
        return false;
    }
}


/// <summary>
/// 范围内怪物数量检查条件
/// </summary>
[Serializable]
public class AICondition_CheckEnemyNumber : AICondition_IntValue
{
    /// <summary>
    /// 警戒范围距离
    /// </summary>
    [SerializeField]
    public float Act_AlertRange = 10.0f;
    /// <summary>
    /// Scratch list reused on every count and cleared afterwards, so the instance keeps no actors
    /// between checks.
    /// </summary>
    private List<ActorInfo> actorListwithin = new List<ActorInfo>();
    public AICondition_CheckEnemyNumber(int _value, CatMathUtil.EValueCompareType _type = CatMathUtil.EValueCompareType.Less)
        : base("AICondition_CheckEnemyNumber", _value, _type)
    {
    }
    public AICondition_CheckEnemyNumber(int _value, float _alertRange, CatMathUtil.EValueCompareType _type = CatMathUtil.EValueCompareType.Less)
        : this(_value, _type)
    {
        Act_AlertRange = _alertRange;
    }
    /// <summary>
    /// The defaults compare the count with 0 using Less, over a 10-unit range.
    /// </summary>
    public AICondition_CheckEnemyNumber() : this(0, 10.0f, CatMathUtil.EValueCompareType.Less)
    {
    }

    /// <summary>
    /// Collects other-group actors within the alert range and returns how many there are;
    /// Int32.MaxValue leaves the result count uncapped. Assumes the current stage is a
    /// DungeonStage.
    /// </summary>
    public override int GetTargetValue(Actor ActorObj)
    {
        ActorInfo info = ActorObj.ActorData;
        DungeonStage stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        // The range is squared before the lookup, so 10 becomes 100.
        float alertRange = Act_AlertRange * Act_AlertRange;
        List<ActorInfo> enemyActorList = stage.BattleMgr.GetOtherGroupActorList(info.GroupID, false);
        BaseBattleManager.GetActorListByDistance(enemyActorList, info, ref actorListwithin, alertRange, Int32.MaxValue);
        int count = actorListwithin.Count;
        actorListwithin.Clear();
        return count;
    }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
        return base.DoCheckCondition(ActorObj);
    }
}


/// <summary>
/// 范围内友军数量检查条件
/// </summary>
[Serializable]
public class AICondition_CheckTeammateNumber : AICondition_IntValue
{
    /// <summary>
    /// 警戒范围距离
    /// </summary>
    [SerializeField]
    public float Act_AlertRange = 10.0f;
    private List<ActorInfo> actorListwithin = new List<ActorInfo>();
    public AICondition_CheckTeammateNumber(int _value, CatMathUtil.EValueCompareType _type = CatMathUtil.EValueCompareType.Less)
        : base("AICondition_CheckTeammateNumber", _value, _type)
    {
    }
    public AICondition_CheckTeammateNumber(int _value, float _alertRange, CatMathUtil.EValueCompareType _type = CatMathUtil.EValueCompareType.Less)
        : this(_value, _type)
    {
        Act_AlertRange = _alertRange;
    }
    public AICondition_CheckTeammateNumber() : this(0, 10.0f, CatMathUtil.EValueCompareType.Less)
    {
    }

    public override int GetTargetValue(Actor ActorObj)
    {
        ActorInfo info = ActorObj.ActorData;
        DungeonStage stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        float alertRange = Act_AlertRange * Act_AlertRange;
        // Same counting as the enemy check, but over the actor's own group as returned by
        // GetGroupActorListExSummon.
        List<ActorInfo> enemyActorList = stage.BattleMgr.GetGroupActorListExSummon(info.GroupID,info);
        BaseBattleManager.GetActorListByDistance(enemyActorList, info, ref actorListwithin, alertRange, Int32.MaxValue);
        int count = actorListwithin.Count;
        actorListwithin.Clear();
        return count;
    }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
        return base.DoCheckCondition(ActorObj);
    }
}

/// <summary>
/// 是否更改仇恨对象至最远位置检查条件
/// </summary>
[Serializable]
public class AICondition_CheckEnmitfarthest : AIConditionNode
{
    /// <summary>
    /// 警戒范围距离
    /// </summary>
    [SerializeField]
    public float Act_AlertRange = 10.0f;
    [SerializeField]
    public bool IsChangEnmit = true;
    public AICondition_CheckEnmitfarthest(float _alertRange, bool _isChangEnmit)
        : base("AICondition_CheckEnmitfarthest", false)
    {
        Act_AlertRange = _alertRange;
        IsChangEnmit = _isChangEnmit;
    }
    public AICondition_CheckEnmitfarthest() : this(10.0f, true)
    {
    }

    /// <summary>
    /// Fails only when there is no current target. Otherwise it passes, switching TargetActor to
    /// whatever CheckEnmitfarthest returns for the alert range and IsChangEnmit, or keeping the
    /// target when that is null.
    /// </summary>
    protected override bool DoCheckCondition(Actor ActorObj)
    {
        ActorInfo info = ActorObj.ActorData;
        if (ActorObj.TargetActor == null)
        {
            return false;
        }

        ActorInfo targetinfo = info.CheckEnmitfarthest(Act_AlertRange, IsChangEnmit);
        if (targetinfo == null)
        {
            return true;
        }

        ActorObj.TargetActor = targetinfo.Actor;
        return true;
    }
}
