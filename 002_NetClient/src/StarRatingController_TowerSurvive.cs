/*
 * Star condition that holds while the defended tower survives. It is reported as met at Init and
 * switched to failed on a DefendTowerDeath event. Init sends the text and subscribes; OnDestroy
 * unsubscribes.
 */
using UnityEngine;

/// <summary>
/// 大本存活控制器
/// </summary>
public class StarRatingController_TowerSurvive : MonoBehaviour
{
    private string content = "";
    private int index = 0;                      //第几个星级条件控制器
    private bool isFinish = true;               //是否完成

    public void Init(DungeonStage _stage, int _index)
    {
        content = GameMessage.GetLang("StageStarRatingTypeTowerSurvive");
        index = _index;
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.DefendTowerDeath, OnDefendTowerDeath); 
    }

    private void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.DefendTowerDeath, OnDefendTowerDeath);
    }


    private void OnDefendTowerDeath(params System.Object[]  _objs)
    {
        // Any tower death event fails it, and nothing sets the flag back, so later events only
        // re-send the failed state.
        isFinish = false;
        SendMsgToBattleWin();
    }



    /// <summary>
    /// Index 1 to 3 picks the message and stage flag; other values report nothing.
    /// </summary>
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
