/*
 * Tracks a star goal that starts met and is lost when the boss arrives in intercept mode. Init
 * reports the met state, then registers for the boss-arrival message, whose handler sets isFinish
 * false and reports again; OnDestroy unregisters it.
 */
using UnityEngine;

public class StarRatingController_KillBossInInterceptMode : MonoBehaviour
{
    private string content;
    private int index;
    private bool isFinish = true;
    public void Init(DungeonStage _stage, int _index)
    {
        index = _index;
        // The goal counts as met until a boss-arrival message comes, and nothing here sets it back
        // to true.
        isFinish = true;
        // A fixed literal is used as the goal text, unlike the GameMessage lookups used by the
        // other goals.
        content = "在终点前击杀BOSS";
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.BossArriveInInterceptMode, OnBossArriveInInterceptMode);
    }

    private void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.BossArriveInInterceptMode, OnBossArriveInInterceptMode);
    }

    private void OnBossArriveInInterceptMode(params object[] _objs)
    {
        isFinish = false;
        SendMsgToBattleWin();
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
