/*
 * Tracks a star goal of being knocked down at most condition times. The goal starts met, and each
 * knock-down message raises the count, sets isFinish by whether the count is still within
 * condition, and reports. A condition of 0 uses a separate text key with no number, and then any
 * knock-down fails the goal.
 */
using UnityEngine;

public class StarRatingController_PlayerKnockDown: MonoBehaviour
{
    private string content;
    private int index;
    private int condition;
    /// <summary>
    /// Counts messages received; the message arguments are not read.
    /// </summary>
    private int heroKnockDownTimes;
    private bool isFinish = true;
    public void Init(DungeonStage _stage, int _index, int _condition)
    {
        heroKnockDownTimes = 0;
        condition = _condition;
        if(condition == 0)
        {
            content = GameMessage.GetLang("StageStarRatingPlayerKnockDown_OutSide01");
        }
        else
        {
            content = GameMessage.GetLang("StageStarRatingPlayerKnockDown", _condition);
        }
        
        index = _index;
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.StarRatingPlayerKnockDown, OnPlayerKnockDown);
    }

    private void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.StarRatingPlayerKnockDown, OnPlayerKnockDown);
    }

    private void OnPlayerKnockDown(params object[] _objs)
    {
        heroKnockDownTimes++; 
        // With condition 2, the first two messages keep the goal met and the third loses it; the
        // count only grows, so the goal never comes back.
        if (heroKnockDownTimes <= condition)
        {
            isFinish = true;
        }
        else
        {
            isFinish = false;
        }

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
