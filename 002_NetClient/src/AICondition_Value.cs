/*
 * Generic base conditions that compare a live value, supplied by a subclass's GetTargetValue, with
 * configured values through CatMathUtil. They compare either against one value with a compare type
 * or against a min and max with a range type. The int and float subclasses only fix the type
 * parameter so that concrete conditions can derive from them.
 */
using System;
using UnityEngine;

/// <summary>
/// 同属性值检查条件
/// </summary>
/// <typeparam name="T"></typeparam>
public abstract class AICondition_Value<T> : AIConditionNode where T : IEquatable<T>, IComparable<T>
{
    /// <summary>
    /// 检查条件＝
    /// </summary>
    [SerializeField]
    public T Cnd_Value;
    /// <summary>
    /// 检查类型
    /// </summary>
    [SerializeField]
    public CatMathUtil.EValueCompareType Cnd_Type;

    public abstract T GetTargetValue(Actor ActorObj);

    public AICondition_Value(string _name, T _value, CatMathUtil.EValueCompareType _type)
        : base(_name, false)
    {
        Cnd_Value = _value;
        Cnd_Type = _type;
    }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
        // The live value is passed before Cnd_Value, and GetTargetValue is called anew on every
        // check.
        return CatMathUtil.CompareValue<T>(Cnd_Type, GetTargetValue(ActorObj), Cnd_Value);
    }
}


/// <summary>
/// Int specialisation, used here by the count and raw HP conditions.
/// </summary>
public abstract class AICondition_IntValue : AICondition_Value<int>
{
    public AICondition_IntValue(string _name, int _value, CatMathUtil.EValueCompareType _type)
        : base(_name, _value, _type)
    {
    }
}

public abstract class AICondition_FloatValue : AICondition_Value<float>
{
    public AICondition_FloatValue(string _name, float _value, CatMathUtil.EValueCompareType _type)
        : base(_name, _value, _type)
    {
    }
}

public abstract class AICondition_ValueInRange<T> : AIConditionNode where T : IEquatable<T>, IComparable<T>
{
    /// <summary>
    /// 检查条件Min
    /// </summary>
    [SerializeField]
    public T Cnd_Min;
    /// <summary>
    /// 检查条件Max
    /// </summary>
    [SerializeField]
    public T Cnd_Max;
    public abstract T GetTargetValue(Actor ActorObj);

    /// <summary>
    /// 检查类型
    /// </summary>
    [SerializeField]
    public CatMathUtil.EValueCompareRangeType Cnd_Type = CatMathUtil.EValueCompareRangeType.IN_LCRC;

    public AICondition_ValueInRange(string _name, T _min, T _max, CatMathUtil.EValueCompareRangeType _type)
        : base(_name, false)
    {
        Cnd_Min = _min;
        Cnd_Max = _max;
        Cnd_Type = _type;
    }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
        // Same pattern as the single-value check, with the live value passed before Cnd_Min and
        // Cnd_Max.
        return CatMathUtil.CompareValueRange<T>(Cnd_Type, GetTargetValue(ActorObj), Cnd_Min, Cnd_Max);
    }
}

public abstract class AICondition_FloatValueInRange : AICondition_ValueInRange<float>
{
    public AICondition_FloatValueInRange(string _name, float _min, float _max, CatMathUtil.EValueCompareRangeType _type)
        : base(_name, _min, _max, _type)
    {
    }
}
