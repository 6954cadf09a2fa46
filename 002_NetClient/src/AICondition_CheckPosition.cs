/*
 * A set of single-purpose conditions over the actor itself, its owner (ActorData.Parent) and its
 * current target: position and time-interval checks, owner and target presence, action state, HP,
 * summon count and distance. The value-based ones only supply GetTargetValue and leave the
 * comparison to AICondition_IntValue, AICondition_FloatValue, AICondition_EnumValue or
 * AICondition_FloatValueInRange. Several override DoCheckCondition to fail early when the target
 * or owner they read is missing. AICondition_CheckInterval also writes a new patrol point each
 * time it passes.
 */
using System;
using UnityEngine;

/// <summary>
/// 检查点检查条件
/// </summary>
[Serializable]
public class AICondition_CheckPosition : AIConditionNode
{
    /// <summary>
    /// 条件范围
    /// </summary>
    [SerializeField]
    public float Cnd_Range;
    /// <summary>
    /// 条件点
    /// </summary>
    [SerializeField]
    public Vector3 Cnd_Position;

    public AICondition_CheckPosition(Vector3 _position, float _range = 0.25f)
        : base("AICondition_CheckPosition", false)
    {
        Cnd_Position = _position;
        Cnd_Range = _range;
    }

    public AICondition_CheckPosition()
        :this(Vector3.zero, 0.25f)
    {
    }

    /// <summary>
    /// Delegates to IsArrivePosition with Cnd_Range as the tolerance, which is 0.25 by default.
    /// </summary>
    protected override bool DoCheckCondition(Actor ActorObj)
    {
        return ActorObj.IsArrivePosition(Cnd_Position, Cnd_Range);
    }
}

/// <summary>
/// 检查时间间隔条件
/// </summary>
[Serializable]
public class AICondition_CheckInterval : AIConditionNode
{
    /// <summary>
    /// 检查条件
    /// </summary>
    [SerializeField]
    public float Cnd_Interval;
    /// <summary>
    /// 最后一次检查的时间
    /// </summary>
    [NonSerialized]
    public float lastTime;

    /// <summary>
    /// Radius of the circle around the actor's current position from which a patrol point is drawn
    /// each time the interval passes.
    /// </summary>
    [SerializeField]
    public int Radius;

    public AICondition_CheckInterval(float _interval, int _radius)
        : base("AICondition_CheckInterval", false)
    {
        Cnd_Interval = _interval;
        Radius = _radius;
        Reset();
    }

    public AICondition_CheckInterval()
        : this(0, 0)
    {
    }

    /// <summary>
    /// Called by the constructor, so a new instance starts with lastTime 0.
    /// </summary>
    public override void Reset()
    {
        lastTime = 0;
    }

    /// <summary>
    /// Passes at most once per Cnd_Interval seconds. With interval 3 and lastTime 10, a check at
    /// 12.9 fails and one at 13 passes and sets lastTime to 13. Since lastTime starts at 0, the
    /// first pass comes once Time.time reaches Cnd_Interval; an interval of 0 passes on every
    /// check.
    /// </summary>
    protected override bool DoCheckCondition(Actor ActorObj)
    {
        ActorInfo info = ActorObj.ActorData;
        float curTime = Time.time;
        if (curTime - lastTime >= Cnd_Interval)
        {
            lastTime = curTime;
            // The circle's x and y map to world x and z and the actor's y is kept, so the patrol
            // point lies on the actor's horizontal plane; a Radius of 0 gives the actor's own
            // position.
            Vector2 randPos = UnityEngine.Random.insideUnitCircle * Radius;
            if (info != null)
                ActorObj.AI.Patrol = new Vector3(info.Position.x + randPos.x, info.Position.y, info.Position.z + randPos.y);
            return true;
        }
        return false;
    }
}

/// <summary>
/// 检查主人存在检查条件
/// </summary>
[Serializable]
public class AICondition_OwnerAlive : AIConditionNode
{
    public AICondition_OwnerAlive() : base("AICondition_OwnerAlive", false)
    {
    }

    /// <summary>
    /// Passes only while the actor has a parent that is not dead; a missing ActorData fails.
    /// </summary>
    protected override bool DoCheckCondition(Actor ActorObj)
    {
        ActorInfo info = ActorObj.ActorData;
        if (info != null)
            return info != null && info.Parent != null && !info.Parent.IsDead();
        return false;
    }
}

/// <summary>
/// 检查主人距离检查条件
/// </summary>
[Serializable]
public class AICondition_OwnerDistance : AICondition_FloatValue
{
    public AICondition_OwnerDistance(float _value, CatMathUtil.EValueCompareType _type = CatMathUtil.EValueCompareType.Less)
        : base("AICondition_OwnerDistance", _value, _type)
    {
    }
    public AICondition_OwnerDistance():this(0f, CatMathUtil.EValueCompareType.Less)
    {
    }

    /// <summary>
    /// Returns the gap between actor and owner: the distance minus the pair radius from
    /// GetRadiusBetweenTowObj. With distance 5 and radius 1.5 the value is 3.5, so Less with a
    /// Cnd_Value of 4 passes. Missing data yields 0.
    /// </summary>
    public override float GetTargetValue(Actor ActorObj)
    {
        if (ActorObj == null || ActorObj.ActorData == null)
            return 0;
        ActorInfo info = ActorObj.ActorData;
        if (info == null || info.Parent == null || info.Parent.Actor == null)
            return 0;
        float dis = info.GetDistance(info.Parent.Position);
        float radius = BaseGameObject.GetRadiusBetweenTowObj(ActorObj, info.Parent.Actor);
        return dis - radius;
    }
    protected override bool DoCheckCondition(Actor ActorObj)
    {
        // Actors flagged IsNonecaptain pass without any distance check; otherwise a missing owner
        // fails instead of comparing the 0 fallback.
        if(ActorObj.AI.IsNonecaptain)
        {
            return true;
        }
        ActorInfo info = ActorObj.ActorData;
        if (info.Parent == null)
            return false;
        return base.DoCheckCondition(ActorObj);
    }
}

/// <summary>
/// 检查目标存在检查条件
/// </summary>
[Serializable]
public class AICondition_TargetExist : AIConditionNode
{
    public AICondition_TargetExist()
        : base("AICondition_TargetExist", false)
    {
    }

    /// <summary>
    /// Passes whenever a target is set, whether or not it is alive.
    /// </summary>
    protected override bool DoCheckCondition(Actor ActorObj)
    {
        return ActorObj != null && ActorObj.TargetActor != null;
    }
}

/// <summary>
/// 检查目标存活检查条件
/// </summary>
[Serializable]
public class AICondition_TargetAlive : AIConditionNode
{
    public AICondition_TargetAlive()
        : base("AICondition_TargetAlive", false)
    {
    }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
        // Passes only for a live target; a null actor or target fails before IsDead is read.
        return ActorObj != null && ActorObj.TargetActor != null && !ActorObj.TargetActor.ActorData.IsDead();
    }
}

/// <summary>
/// 自身状态检查条件
/// </summary>
[Serializable]
public class AICondition_ActionState : AICondition_EnumValue
{
    public AICondition_ActionState(string _name, EAIActionState _value = EAIActionState.None)
        : base(_name, _value)
    {
    }

    public AICondition_ActionState() :this("AICondition_ActionState", EAIActionState.None)
    {
    }

    /// <summary>
    /// States are tested in priority order, so an actor casting a skill reports CastSkill even if
    /// it is also moving. None means no flag holds or there is no actor.
    /// </summary>
    public override Enum GetTargetValue(Actor ActorObj)
    {
        if (ActorObj == null)
            return EAIActionState.None;
        if (ActorObj.IsCastSkill)
            return EAIActionState.CastSkill;
        else if (ActorObj.IsComboing)
            return EAIActionState.AttackCombo;
        else if (ActorObj.IsIdle)
            return EAIActionState.Idle;
        else if (ActorObj.IsMoving)
            return EAIActionState.Move;
        return EAIActionState.None;
    }
}

/// <summary>
/// 自身血量检查条件
/// </summary>
[Serializable]
public class AICondition_SelfHP : AICondition_IntValue
{
    public AICondition_SelfHP(int _value, CatMathUtil.EValueCompareType _type = CatMathUtil.EValueCompareType.Less)
        : base("AICondition_SelfHP", _value, _type)
    {
    }

    public AICondition_SelfHP():this(0, CatMathUtil.EValueCompareType.Less)
    {
    }

    public override int GetTargetValue(Actor ActorObj)
    {
        ActorInfo info = ActorObj.ActorData;
        if (info == null)
            return 0;
        // Compares the raw current HP value, not a percentage.
        return info.Properties.Hp.Value;
    }
}

/// <summary>
/// 自身血量百分比检查条件
/// </summary>
[Serializable]
public class AICondition_SelfPercentHP : AICondition_FloatValue
{
    public AICondition_SelfPercentHP(float _value, CatMathUtil.EValueCompareType _type = CatMathUtil.EValueCompareType.Less)
        : base("AICondition_SelfPercentHP", _value, _type)
    {
    }

    public AICondition_SelfPercentHP() : this(0, CatMathUtil.EValueCompareType.Less)
    {
    }

    public override float GetTargetValue(Actor ActorObj)
    {
        ActorInfo info = ActorObj.ActorData;
        if (info == null)
            return 0;

        // Yields a fraction from 0 to 1, not a percentage: 300 of 1200 HP gives 0.25, which passes
        // Less with a Cnd_Value of 0.3.
        return ((float)info.Properties.Hp.Value) / info.Properties.MaxHp.Value;
    }
}

/// <summary>
/// 目标血量检查条件
/// </summary>
[Serializable]
public class AICondition_TargetHP : AICondition_IntValue
{
    public AICondition_TargetHP(int _value, CatMathUtil.EValueCompareType _type = CatMathUtil.EValueCompareType.Less)
        : base("AICondition_TargetHP", _value, _type)
    {
    }

    public AICondition_TargetHP() : this(0, CatMathUtil.EValueCompareType.Less)
    {
    }

    public override int GetTargetValue(Actor ActorObj)
    {
        ActorInfo info = ActorObj.ActorData;
        if (info == null || ActorObj.TargetActor == null)
            return 0;

        return ActorObj.TargetActor.ActorData.Properties.Hp.Value;
    }

    /// <summary>
    /// Failing early without a target keeps the 0 returned by GetTargetValue from passing a Less
    /// comparison.
    /// </summary>
    protected override bool DoCheckCondition(Actor ActorObj)
    {
        if (ActorObj.TargetActor == null)
            return false;
        return base.DoCheckCondition(ActorObj);
    }
}

/// <summary>
/// 目标血量百分比检查条件
/// </summary>
[Serializable]
public class AICondition_TargetPercentHP : AICondition_FloatValue
{
    public AICondition_TargetPercentHP(float _value, CatMathUtil.EValueCompareType _type = CatMathUtil.EValueCompareType.Less)
        : base("AICondition_TargetPercentHP", _value, _type)
    {
    }

    public AICondition_TargetPercentHP():this(0f, CatMathUtil.EValueCompareType.Less)
    {
    }

    public override float GetTargetValue(Actor ActorObj)
    {
        ActorInfo info = ActorObj.ActorData;
        if (info != null && ActorObj.TargetActor != null)
        {
            ActorPropertiesInfo tarProperties = ActorObj.TargetActor.ActorData.Properties;
            // Same fraction as the self check, read from the target's properties.
            return (float)tarProperties.Hp.Value / (float)tarProperties.MaxHp.Value;
        }

        return 0;
    }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
        if (ActorObj.TargetActor == null)
            return false;
        return base.DoCheckCondition(ActorObj);
    }
}

/// <summary>
/// 召唤数量检查条件
/// </summary>
[Serializable]
public class AICondition_SummonCount : AICondition_IntValue
{
    public AICondition_SummonCount(int _value, CatMathUtil.EValueCompareType _type = CatMathUtil.EValueCompareType.Less)
        : base("AICondition_SummonCount", _value, _type)
    {
    }
    public AICondition_SummonCount() : this(0, CatMathUtil.EValueCompareType.Less)
    {
    }

    public override int GetTargetValue(Actor ActorObj)
    {
        ActorInfo info = ActorObj.ActorData;
        if (info == null)
            return 0;
        // Counts the summons held by the actor's SummonMgr.
        return info.SummonMgr.GetSummonCount();
    }
}

/// <summary>
/// 目标距离检查条件
/// </summary>
[Serializable]
public class AICondition_TargetDistance : AICondition_FloatValue
{
    public AICondition_TargetDistance(float _value, CatMathUtil.EValueCompareType _type = CatMathUtil.EValueCompareType.Less)
        : base("AICondition_TargetDistance", _value, _type)
    {
    }

    public AICondition_TargetDistance():this(0f, CatMathUtil.EValueCompareType.Less)
    {
    }

    /// <summary>
    /// Returns the distance to the target minus the pair radius, the same measure used for owner
    /// distance; a missing actor, target or data yields 0.
    /// </summary>
    public override float GetTargetValue(Actor ActorObj)
    {
        if (ActorObj == null || ActorObj.TargetActor == null || ActorObj.ActorData == null)
            return 0;
        ActorInfo info = ActorObj.ActorData;
        float radius = BaseGameObject.GetRadiusBetweenTowObj(ActorObj, ActorObj.TargetActor);
        float dis = info.GetDistance(ActorObj.TargetActor.Position);
        if (info == null || ActorObj.TargetActor == null)
            return 0;
        return dis - radius;
    }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
        if (ActorObj.TargetActor == null)
            return false;
        return base.DoCheckCondition(ActorObj);
    }
}

/// <summary>
/// 目标距离范围检查条件
/// </summary>
[Serializable]
public class AICondition_TargetInDistance : AICondition_FloatValueInRange
{
    /// <summary>
    /// Tests the same target gap against the range Cnd_Min to Cnd_Max, which defaults to 0 to 1
    /// with IN_LCRC.
    /// </summary>
    public AICondition_TargetInDistance(float _min, float _max, CatMathUtil.EValueCompareRangeType _type = CatMathUtil.EValueCompareRangeType.IN_LCRC)
        : base("AICondition_TargetInDistance", _min, _max, _type)
    {
    }

    public AICondition_TargetInDistance() : this(0,1, CatMathUtil.EValueCompareRangeType.IN_LCRC)
    {
    }

    public override float GetTargetValue(Actor ActorObj)
    {
        ActorInfo info = ActorObj.ActorData;
        if (info == null || ActorObj.TargetActor == null)
            return 0;
        float dis = info.GetDistance(ActorObj.TargetActor.Position);
        float radius = BaseGameObject.GetRadiusBetweenTowObj(ActorObj, ActorObj.TargetActor);
        return dis - radius;
    }

    /// <summary>
    /// Without a target this fails rather than testing the 0 fallback against the range.
    /// </summary>
    protected override bool DoCheckCondition(Actor ActorObj)
    {
        if (ActorObj.TargetActor == null)
            return false;
        return base.DoCheckCondition(ActorObj);
    }
}
