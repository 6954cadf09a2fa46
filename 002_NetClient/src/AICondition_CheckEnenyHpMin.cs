/*
 * Targets the lowest-HP hittable enemy within Act_AlertRange and reports whether the actor has any
 * target. Each call rebuilds the in-range list from other groups' actors. It keeps the enemy with
 * the smallest raw HP that is neither invincible nor dead and makes it the target. If no enemy
 * qualifies, it still returns true while an earlier target remains set.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AICondition_CheckEnenyHpMin : AIConditionNode
{
    [SerializeField]
    public float Act_AlertRange = 10f;

    private DungeonStage stage;
    private float sqrAlertRange;
    private List<ActorInfo> actorListwithin = new List<ActorInfo>();

    public AICondition_CheckEnenyHpMin(float _alertRange) :
        base("AICondition_CheckEnenyHpMin")
    {
        Act_AlertRange = _alertRange;
    }

    public AICondition_CheckEnenyHpMin() :
        this(10f)
    {

    }


    protected override bool DoCheckCondition(Actor ActorObj)
    {
        ActorInfo actor = ActorObj.ActorData;
        stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        // Unlike AICondition_CheckComposite, the range is not widened by the actor's own radius: a
        // range of 10 gives a squared limit of 100.
        sqrAlertRange = Act_AlertRange * Act_AlertRange;
        List<ActorInfo> actorList = stage.BattleMgr.GetOtherGroupActorList(actor.GroupID);
        BaseBattleManager.GetActorListByDistance(actorList, actor, ref actorListwithin, sqrAlertRange, int.MaxValue);
        ActorInfo _t = null;
        // Every hittable enemy is compared, and _t keeps the one with the lowest HP.
        // No hittable enemy gives null.
        for (int i = 0; i < actorListwithin.Count; i++)
        {
            if (EmenyCanHit(actorListwithin[i]) && (_t == null || actorListwithin[i].Properties.Hp.Value < _t.Properties.Hp.Value))
            {
                _t = actorListwithin[i];
            }
        }


        // _t is still null when no enemy qualified, and EmenyCanHit(null) is false.
        if (EmenyCanHit(_t))
        {
            if (ActorObj.TargetActor != _t.Actor)
            {
                ActorObj.TargetActor = _t.Actor;
            }
            actorListwithin.Clear();
            return true;
        }
        else
        {
            actorListwithin.Clear();
            // A target kept from an earlier call lets the condition pass even though nothing in
            // range was hittable.
            return ActorObj.TargetActor != null;
        }



    }





    /// <summary>
    /// Hittable means non-null, with a live Actor object, not invincible and not dead.
    /// </summary>
    bool EmenyCanHit(ActorInfo _info)
    {
        return _info != null && _info.Actor != null && _info.Actor.IsInvincible() == false && _info.IsDead() == false;
    }
}
