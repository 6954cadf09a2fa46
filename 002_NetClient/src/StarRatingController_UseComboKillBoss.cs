/*
 * Marks a star condition finished when a boss's HP reaches zero while a team skill is being cast
 * on a boss target. Init shows the text and subscribes to BossHpChange. The handler checks each HP
 * change, and OnDestroy unsubscribes.
 */
using UnityEngine;

/// <summary>
/// 使用合体技杀死boss
/// </summary>
public class StarRatingController_UseComboKillBoss : MonoBehaviour
{
    private bool isFinish = false;
    private string content = "";
    private int index = 0;        //第几个星级条件控制器


    public void Init(DungeonStage _stage, int _index)
    {
        content = GameMessage.GetLang("StageStarRatingTypeUseComboKillBoss");
        index = _index;
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.BossHpChange, OnBossHpChange);        
    }

    private void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.BossHpChange, OnBossHpChange);
    }

    private void OnBossHpChange(params System.Object[] _objs)
    {
        if (_objs != null && _objs.Length >= 1)
        {
            // The first argument is the boss HP as a boxed float. All three tests must hold
            // together: HP at or below zero, a team skill casting, and that skill's target being a
            // Boss-type actor.
            if ((float)_objs[0] <= 0 && TeamSkillManager.Instance.IsTeamSkillCasting && TeamSkillManager.Instance.TargetActor.ActorType == EActorType.Boss)
            {
                isFinish = true;
                SendMsgToBattleWin();
            }
            else
            {
                // Any other HP change clears the flag locally without sending, so the last
                // reported state stays until a later qualifying kill reports again.
                isFinish = false;
            }
        }
    }

    private void SendMsgToBattleWin()
    {
        if (index == 1)
        {
            MsgSender.SendMsg(SendType.StarRating1, content, isFinish);
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().starRatingIsFinish1 = isFinish;
        }
        else if (index == 2)
        {
            MsgSender.SendMsg(SendType.StarRating2, content, isFinish);
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().starRatingIsFinish2 = isFinish;
        }
        else if (index == 3)
        {
            MsgSender.SendMsg(SendType.StarRating3, content, isFinish);
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().starRatingIsFinish3 = isFinish;
        }
    }
    
}
