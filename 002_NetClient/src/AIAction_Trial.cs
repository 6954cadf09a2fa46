/*
 * Drives an actor along the current dungeon stage's MonsterNavigationPath one waypoint group at a
 * time. Each tick it picks a random point from the current group if none is chosen, walks toward
 * it, and advances CurTrialIndex on arrival. Reaching the last group stops pathfinding, plays an
 * effect and sets IsFinish. After that, FinishTime counts down, and once it drops below zero the
 * actor is moved to a fixed far-off position and killed. All progress lives on actor.AI, so it
 * carries over between ticks.
 */
using System;
using UnityEngine;
using System.Linq;

/// <summary>
/// 历练行动
/// </summary>
[Serializable]
public class AIAction_Trial : AIActionNode
{
    /// <summary>
    /// 副本
    /// </summary>
    [SerializeField]
    DungeonStage stage;
    /// <summary>
    /// 传送门
    /// </summary>
    Vector3 portal = new Vector3(10000, 0, 10000);
    public AIAction_Trial(string _name) : base(_name)
    {
    }

    public AIAction_Trial() : this("AIAction_Trial")
    {
    }

    protected override bool DoExecuteEnter(ActorInfo _actorInfo)
    {
        // Marks pathfinding as finished so that the first action tick is free to issue a
        // TrackingTargetPosition toward the chosen point.
        _actorInfo.Actor.PathFindingAI.IsPathFindingFinished = true;
        return true;
    }

    protected override bool DoExecuteActionCompleted(ActorInfo _actorInfo)
    {
        return true;
    }

    protected override bool DoExecuteAction(ActorInfo _actorInfo)
    {
        stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        var actor = _actorInfo.Actor;
        if (actor.AI.IsFinish) 
        {
            if (actor.AI.FinishTime>0)
            {
                // Counts down faster than real time: with FinishTime 1.0 and deltaTime 0.016, each
                // tick removes 0.216, so the value falls below zero on the fifth tick.
                actor.AI.FinishTime -= Time.deltaTime + 0.2f;
                if (actor.AI.FinishTime <0)
                {
                    actor.Position = portal;
                    actor.ActorData.DeadBySelf();
                }
            }
            return false;
        } 
        if (actor.AI.CurTrialIndex < stage.MonsterNavigationPath.Count && actor.AI.IsTrialInit == false)
        {
            actor.AI.Trialpos = stage.MonsterNavigationPath[actor.AI.CurTrialIndex][UnityEngine.Random.Range(0, stage.MonsterNavigationPath[actor.AI.CurTrialIndex].Count-1)];
            var index = PF.MovingObject.GetPointInPolygonIndex(actor.AI.Trialpos);
            if (index==-1)
            {
                CatDebugger.Log("点不在多边形内");
            }
            actor.AI.IsTrialInit = true;
        }

        var dis = Vector3.SqrMagnitude(actor.AI.Trialpos - actor.Position);
        if (actor.AI.CurTrialIndex== stage.MonsterNavigationPath.Count-1)
        {
            actor.AI.TrialDis = 2f; 
        }
        // The squared distance is compared directly with radius plus TrialDis, and IsTrialInit
        // keeps a tick with no chosen point from counting as arrival.
        if (dis <= actor.GetRadius() + actor.AI.TrialDis && actor.AI.IsTrialInit)//到达目标点
        {
            actor.AI.IsTrialInit = false;
            actor.AI.CurTrialIndex++;
            if (actor.AI.CurTrialIndex == stage.MonsterNavigationPath.Count)//是否为最终点
            {
                actor.PathFindingAI.Stop();
                Singleton<SFXPlay>.Instance.Play(actor.gameObject, "E_Getway_2", new Vector3(0, actor.GetHeight(), 0), actor.transform.localScale.y, true);
                actor.AI.IsFinish = true;
            }
        }
        else
        {
            if (actor.PathFindingAI.IsPathFindingFinished)
                actor.TrackingTargetPosition(actor.AI.Trialpos);
        }
        return false;
    }
}
