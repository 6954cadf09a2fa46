/*
 * Target selection for UGC mobs, in one of two modes chosen by IsRange. In range mode it gathers
 * other-group actors within Act_AlertRange and prefers the first UGC building among them,
 * otherwise the first actor listed. In the other mode, an attacker-side mob targets the defending
 * headquarters' turret nearest to it, or the headquarters itself once no turrets remain. The node
 * succeeds when the actor ends up with a target, which may be one left over from an earlier tick.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class AIAction_UGCMobSearchBuilding : AIActionNode
{
    public float Act_AlertRange = 10;
    [SerializeField]
    DungeonStage stage;
    public bool IsRange;
    /// <summary>
    /// The square of Act_AlertRange, recomputed on each range-mode call so it can be compared
    /// against squared distances.
    /// </summary>
    private float sqrAlertRange;
    /// <summary>
    /// Reusable result buffer, passed by ref to GetActorListByDistance.
    /// </summary>
    List<ActorInfo> actorListwithin = new List<ActorInfo>();
    public AIAction_UGCMobSearchBuilding(
        string _name,
        bool _IsRange,
        float _Act_AlertRange)
        : base(_name)
    {
        this.IsRange = _IsRange;
        this.Act_AlertRange = _Act_AlertRange;
    }

    public AIAction_UGCMobSearchBuilding(
          bool IsRange,
        float Act_AlertRange)
        : this("AIAction_UGCMobSearchBuilding", IsRange,  Act_AlertRange)
    {

    }

    public AIAction_UGCMobSearchBuilding() : this(false, 10)
    {

    }


    protected override bool DoExecuteEnter(ActorInfo _actorInfo)
    {
        return true;
    }

    protected override bool DoExecuteActionCompleted(ActorInfo _actorInfo)
    {
        return true;
    }
    bool isCanattack(Actor actor)
    {
        return actor != null && !actor.ActorData.IsDead() && !actor.IsInvincible() && actor.PathFindingAI != null;
    }
    protected override bool DoExecuteAction(ActorInfo _actorInfo)
    {
        stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        ActorInfo attacker = _actorInfo;
        Actor attackerActor = _actorInfo.Actor;
        if (IsRange)//公共的索敌
        {
            // For example, an Act_AlertRange of 10 gives 100.
            sqrAlertRange = Act_AlertRange * Act_AlertRange;
            List<ActorInfo> actorListwithinTemp = stage.BattleMgr.GetOtherGroupActorList(attacker.GroupID, true);
            BaseBattleManager.GetActorListByDistance(actorListwithinTemp, attacker, ref actorListwithin, sqrAlertRange, int.MaxValue);
            for (int i = 0; i < actorListwithin.Count; i++)
            {
                if (actorListwithin[i].Actor != null)
                {
                    // A building anywhere in the list wins over every other actor; the first
                    // building found is taken and the method returns at once.
                    if (actorListwithin[i].ActorType == EActorType.UGCBuild)
                    {
                        attackerActor.TargetActor = actorListwithin[i].Actor;
                        return true;
                    }
                }
            }
            // With no building, the node falls back to the list's first entry; when the list is
            // empty, the previous target is kept.
            if (actorListwithin.Count != 0)
            {
                if (actorListwithin[0].Actor != null)
                {
                    attackerActor.TargetActor = actorListwithin[0].Actor;
                }
            }
            actorListwithin.Clear();
            return attackerActor.TargetActor!=null;
        }
        else
        {
            // This branch requires the stage's battle manager to be a UGCModuleBattleManager. Only
            // attacker-side mobs pick a target here; any other side keeps its current target.
            UGCModuleBattleManager ugcModuleBattleManager = stage.BattleMgr as UGCModuleBattleManager;
            if (attacker.FighterType == EFighterType.Attacker)
            {
                if (ugcModuleBattleManager.defendHq == null)
                {
                    return false;
                }
                if (ugcModuleBattleManager.defendHq != null)
                {
                    if (ugcModuleBattleManager.defendHq.Turrents.Count > 0)
                    {
                        // Linear nearest search: turrets at distances 8, 3 and 5 leave distance at
                        // 3 and select that turret's actor.
                        float distance = float.MaxValue;
                        Actor actor = null;
                        for (int i = 0; i < ugcModuleBattleManager.defendHq.Turrents.Count; i++)
                        {
                            float dis = attacker.GetDistance(ugcModuleBattleManager.defendHq.Turrents[i].Position);
                            if (dis< distance)
                            {
                                distance = dis;
                                actor = ugcModuleBattleManager.defendHq.Turrents[i].GetActor();
                            }
                        }
                        attackerActor.TargetActor = actor;
                    }
                    else
                    {
                        // With every turret gone, the headquarters itself becomes the target.
                        attackerActor.TargetActor = ugcModuleBattleManager.defendHq.GetActor();
                    }


                }
            }
        }

        actorListwithin.Clear();

        return attackerActor.TargetActor != null;
    }
}
