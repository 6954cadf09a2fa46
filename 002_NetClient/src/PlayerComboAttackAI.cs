/*
 * Player AI that runs every 0.2 seconds, finds the nearest actor from other groups within the
 * alert range, and pushes a command for it. If that actor is at or beyond AlertRange it pushes a
 * move-to command, otherwise an attack command. Dead or missing actor data skips the tick.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// player 近战、远程角色 combo 攻击
/// </summary>
public class PlayerComboAttackAI : PlayerAI
{

    protected override void OnInit()
    {

        base.OnInit();
        TrrigerInterval = 0.2f;
    }

    protected override void OnAITrriger(float deltaTime)
    {
        base.OnAITrriger(deltaTime);
        if (ActorData == null || ActorData.IsDead())
            return;


        // Squared range, matching the squared distances used for the search and the comparison
        // below.
        float r = PlayerObj.AlertRange * PlayerObj.AlertRange;

        DungeonStage stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        List<ActorInfo> attackObjectLists = stage.BattleMgr.GetOtherGroupActorList(ActorData.GroupID, false);
        //触发寻找好友范围内的敌人
        ActorInfo aInfo = BaseBattleManager.GetActorByMinDistance(attackObjectLists, ActorData.Position, r);
        if (aInfo != null)
        {
            // Squared comparison, so an actor exactly at AlertRange gets a move command rather
            // than an attack.
            if (aInfo.GetSqrDistance(ActorData.Position) >= PlayerObj.AlertRange * PlayerObj.AlertRange)
            {
                ActionCmd cmd = ActionCmd.MoveTo(aInfo.Actor.transform, PlayerObj.AlertRange, 0);
                ActorData.PushAct(cmd);
            }
            else
            {
                ActionCmd cmd = ActionCmd.Attack(aInfo.Actor, 0);
                ActorData.PushAct(cmd);
            }
        }
    }
}
