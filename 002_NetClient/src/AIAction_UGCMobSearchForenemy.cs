/*
 * Keeps a mob's enmity table in step with the enemies inside its alert range and picks a fallback
 * target. Each call gathers other-group actors within Act_AlertRange and drops enmity entries for
 * actors no longer in range. It adds distance-scored entries for new in-range actors that are
 * alive, not invincible and have path finding. When the current target is missing, dead or
 * invincible, it assigns the nearest hit actor. The node always returns false.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class AIAction_UGCMobSearchForenemy : AIActionNode
{
    [SerializeField]
    public float Act_AlertRange = 3;
    private DungeonStage stage;
    private float sqrAlertRange;
    /// <summary>
    /// Snapshot of the enmity keys, so entries can be removed from EnmityList while the loop walks
    /// this copy instead of the dictionary itself.
    /// </summary>
    List <int> Keylist = new List<int>();
    List<ActorInfo> actorListwithin = new List<ActorInfo>();
    public AIAction_UGCMobSearchForenemy(
        string _name,
        float _alertRange) 
        : base(_name)
    {
        this.Act_AlertRange = _alertRange;
    }

    public AIAction_UGCMobSearchForenemy(
        float _alertRange)
        : this("AIAction_UGCMobSearchForenemy", _alertRange)
    {

    }


    public AIAction_UGCMobSearchForenemy() : this(3)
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
       return actor != null && !actor.ActorData.IsDead() && !actor.IsInvincible() && actor.PathFindingAI!=null;
    }
    protected override bool DoExecuteAction(ActorInfo _actorInfo)
    {
        stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        sqrAlertRange = Act_AlertRange * Act_AlertRange;
        ActorInfo attacker = _actorInfo;
        Actor attackerActor = _actorInfo.Actor;
        List<ActorInfo> actorListwithinTemp = stage.BattleMgr.GetOtherGroupActorList(attacker.GroupID, false);

        BaseBattleManager.GetActorListByDistance(actorListwithinTemp, attacker, ref actorListwithin, sqrAlertRange, int.MaxValue);

        Keylist.Clear();

        Keylist.AddRange(attacker.EnmityList.Keys);

        // Matching is by InstId, and a key survives only if some in-range actor has it. For
        // example, keys {4, 7} with in-range ids {7, 9} drop 4.
        for (int i = 0; i < Keylist.Count; i++)
        {
            bool isremove = true;
            for (int j = 0; j < actorListwithin.Count; j++)
            {
                if (Keylist[i] == actorListwithin[j].InstId)
                {
                    isremove = false;
                    break;
                }
            }
            if (isremove)
            {
                attacker.EnmityList.Remove(Keylist[i]);
            }
        }
        for (int i = 0; i < actorListwithin.Count; i++)
        {
            // Existing entries keep their old enmity; only newcomers receive a score.
            if (!attacker.EnmityList.ContainsKey(actorListwithin[i].InstId))
            {
                if(isCanattack(actorListwithin[i].Actor))
                {
                    ActorInfo.RelativelyEnmity r;
                    r.Enmity = attackerActor.ActorData.CheckDistanceEnmity(actorListwithin[i]);
                    attacker.EnmityList.Add(actorListwithin[i].InstId, r);
                }
            }
        }

        if (attackerActor.TargetActor == null || attackerActor.TargetActor.ActorData.IsDead()
            || attackerActor.TargetActor.IsInvincible())
        {
            // With nobody in range, the current target is kept even if it is dead or invincible.
            if (actorListwithin.Count > 0)
            {
                // The nearest-hit pick is drawn from the whole in-range list.
                var actorInfo = BaseBattleManager.GetActorByMinDistanceHit(actorListwithin, attacker.Position, sqrAlertRange);
                attackerActor.TargetActor = actorInfo.Actor;
            }
        }
        actorListwithin.Clear();

        return false;
    }
}
