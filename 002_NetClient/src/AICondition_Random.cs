/*
 * Passes with a chance of Randomnumber percent on each check.
 */
using System;
using UnityEngine;

/// <summary>
/// 检查随机条件
/// </summary>
[Serializable]
public class AICondition_Random : AIConditionNode
{
    /// <summary>
    /// 检查条件
    /// </summary>
    [SerializeField]
    public int Randomnumber;
    /// <summary>
    /// 判断当前生成的值
    /// </summary>
    [NonSerialized]
    int NowRandomnumber;

    public AICondition_Random(int _interval)
        : base("AICondition_Random", false)
    {
        Randomnumber = _interval;
    }

    public AICondition_Random():this(0)
    {
    }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
        // Integer Range(0,100) yields 0 to 99, so a Randomnumber of 30 passes on 30 of 100
        // outcomes; 0 never passes and 100 or more always does.
        NowRandomnumber = UnityEngine.Random.Range(0,100);
        if (NowRandomnumber < Randomnumber)
        {
            return true;
        }
        return false;
    }
}
