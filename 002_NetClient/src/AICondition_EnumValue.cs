/*
 * Passes when the value from GetTargetValue equals Cnd_Value. Boxed enums compare equal only when
 * both type and value match, so a subclass must return the same enum type it is configured with.
 */
using System;
using UnityEngine;

/// <summary>
/// 枚举值类型检查条件
/// </summary>
public abstract class AICondition_EnumValue : AIConditionNode
{
    /// <summary>
    /// 检查条件＝
    /// </summary>
    [SerializeField]
    public Enum Cnd_Value;
    public abstract Enum GetTargetValue(Actor ActorObj);


    public AICondition_EnumValue(string _name, Enum _value)
        : base(_name, false)
    {
        Cnd_Value = _value;
    }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
        return GetTargetValue(ActorObj).Equals(Cnd_Value);
    }
}
