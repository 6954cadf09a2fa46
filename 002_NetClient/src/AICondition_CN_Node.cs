/*
 * Holds two conditions: a child-condition set, combined with AND, that may succeed only a limited
 * number of times, and a check that holds an outgoing leader back until it reaches the new
 * leader's position.
 */
using System;
using UnityEngine;

/// <summary>
/// 组合条件
/// </summary>
[Serializable]
public class AICondition_TimesLimit : AICondition_SetNode
{
    /// <summary>
    /// 检查条件
    /// </summary>
    [SerializeField]
    public int Cnd_LimitTimes;
    /// <summary>
    /// 已执行的次数
    /// </summary>
    [NonSerialized]
    private int alreadyTimes;
    public AICondition_TimesLimit(int _imitTimes)
        : base("AICondition_TimesLimit", EAIConditionType.AND, false)
    {
        Cnd_LimitTimes = _imitTimes;
        Reset();
    }

    public AICondition_TimesLimit() : this(0)
    {
    }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
        // A Cnd_LimitTimes of 0 or less means unlimited, and once the count is reached the
        // children are not evaluated. With a limit of 2, the first two passing checks return true
        // and later ones return false until Reset.
        bool isTrue = (Cnd_LimitTimes <= 0 || alreadyTimes < Cnd_LimitTimes) && base.DoCheckCondition(ActorObj);
        if (isTrue)
        {
            alreadyTimes++;
        }
        return isTrue;
    }


    public override void Reset()
    {
        alreadyTimes = 0;
    }
}

//队长是否可以更换检查条件
[Serializable]
public class AICondition_ChaneTeam : AIConditionNode
{
    public AICondition_ChaneTeam(int _interval)
        : base("AICondition_ChaneTeam", false)
    {
        Reset();
    }
    public AICondition_ChaneTeam():this(0)
    {
    }

    public override void Reset()
    {
      
    }

    protected override bool DoCheckCondition(Actor ActorObj)
    {

        ActorInfo info = ActorObj.ActorData;
        Actor SelfActor = null;
        if (info.Parent != null)
        {
            SelfActor = info.Parent.Actor;
        }
        // Outside a leader change, or for an actor without a parent, the check always passes.
        if (Singleton<PlayerMgr>.Instance.IsChangeLeader == true && SelfActor != null)
        {
          
            if (ActorObj == Singleton<PlayerMgr>.Instance.OldLeader)
            {
                // Within 1.2 of the new leader's position the old leader stands and passes;
                // otherwise it keeps tracking that position and fails.
                if (ActorObj.IsArrivePosition(Singleton<PlayerMgr>.Instance.NowLeaderPos, 1.2f))
                {
                    ActorObj.PushAct(ActionCmd.Stand());
                    return true;
                }
                else
                {
                    ActorObj.PushAct(ActionCmd.TrackingPosition(Singleton<PlayerMgr>.Instance.NowLeaderPos));
                }
                return false;
            }
            else
            {
                return true;
            }
        }
        return true;
    }
}
