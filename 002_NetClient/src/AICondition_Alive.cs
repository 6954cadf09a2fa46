/*
 * Condition that passes while the actor's own ActorData does not report it as dead; it reads no
 * target.
 */
using System;
using UnityEngine;


/// <summary>
/// 检查自己存活检查条件
/// </summary>
[Serializable]
public class AICondition_Alive : AIConditionNode
{
    public AICondition_Alive()
        : base("AICondition_Alive", false)
    {
    }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
        ActorInfo info = ActorObj.ActorData;
        return !info.IsDead();
    }
}
