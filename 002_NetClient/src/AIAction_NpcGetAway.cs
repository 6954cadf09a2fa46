/*
 * Action node that walks an NPC to the stage's player position. It flags the actor as protecting
 * and queues TrackingPositionStand toward that point at 1.5. Once within 2 units, it deactivates
 * the game object and has the actor die by itself.
 */
using System;

[Serializable]
public class AIAction_NpcGetAway : AIActionNode
{
    /// <summary>
    /// Re-read from StageMgr on every action step; the field holds only the latest cast.
    /// </summary>
    DungeonStage stage;
    public AIAction_NpcGetAway() : base("AIAction_NpcGetAway")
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



    protected override bool DoExecuteAction(ActorInfo _actorInfo)
    {
        stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        UnityEngine.Vector3 playerPos = stage.StageData.playerPosition;
        Actor attackerActor = _actorInfo.Actor;
        attackerActor.IsProtecting = true;
        if (attackerActor.IsArrivePosition(playerPos, 2))
        {
            attackerActor.gameObject.SetActive(false);
            attackerActor.ActorData.DeadBySelf();
            return true;
        }
        return attackerActor.PushAct(ActionCmd.TrackingPositionStand(playerPos, 1.5f));
    }
}
