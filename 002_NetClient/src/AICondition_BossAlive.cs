/*
 * Passes when there is no current dungeon stage, the stage has no progress manager, or its
 * progress reports that not all bosses are dead.
 */
using System;
using UnityEngine;


/// <summary>
/// 检查普通BOSS存活检查条件
/// </summary>
[Serializable]
public class AICondition_BossAlive : AIConditionNode
{
    public AICondition_BossAlive()
        : base("AICondition_BossAlive", false)
    {
    }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
        DungeonStage stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        DungeonProgress progress = null;
        if (stage != null)
        {
            progress = stage.CurProgressMgr;
        }
        return progress == null || !progress.JudgeAllBossDead();
    }
}
