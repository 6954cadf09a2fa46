/*
 * Checks whether a teammate lies within Act_AlertRange, measured edge to edge. When AI.NearestMate
 * is unset, it searches the list from GetGroupActorListExSummon and stores the nearest live result
 * there. Once a mate is stored, later calls reuse it without a new search or a death check.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AICondition_CheckTeammateDistance : AIConditionNode
{
    [SerializeField]
    public float Act_AlertRange = 10f;

    private DungeonStage stage;
    private float sqrAlertRange;


    public AICondition_CheckTeammateDistance(float _alertRange) :
        base("AICondition_CheckTeammateDistance")
    {
        Act_AlertRange = _alertRange;
    }

    public AICondition_CheckTeammateDistance() :
        this(10f)
    {

    }


    protected override bool DoCheckCondition(Actor ActorObj)
    {
        ActorInfo actor = ActorObj.ActorData;
        if (ActorObj.AI.NearestMate == null)
        {
            stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
            sqrAlertRange = Act_AlertRange * Act_AlertRange;
            List<ActorInfo> actorList = stage.BattleMgr.GetGroupActorListExSummon(actor.GroupID, actor);
            // The search limit uses centre distance, while the result subtracts both radii: mates
            // 11 apart with radii summing to 2 measure 9, which passes a range of 10.
            ActorInfo _ActorInfo = BaseBattleManager.GetActorByMinDistance(actorList, actor.Position, sqrAlertRange);
            if (_ActorInfo != null && !_ActorInfo.IsDead())
            {
                ActorObj.AI.NearestMate = _ActorInfo;

                float distance = VectorUtil.GetMagnitudeFromXZ(_ActorInfo.Position, actor.Position);
                distance -= BaseGameObject.GetRadiusBetweenTowObj(ActorObj, _ActorInfo.Actor);
                return distance < Act_AlertRange;
            }
        }
        else
        {
           
            float distance = VectorUtil.GetMagnitudeFromXZ(ActorObj.AI.NearestMate.Position, actor.Position);
             
            distance -= BaseGameObject.GetRadiusBetweenTowObj(ActorObj, ActorObj.AI.NearestMate.Actor);
            return distance < Act_AlertRange;
        }
        // Reached when no mate is within the search range or the nearest one is dead.
        return false;
    }


}
