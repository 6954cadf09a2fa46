/*
 * Tracks a star goal of needNum rage kills. Init zeroes the count, reports zero progress and
 * registers the handler. Each rage-kill message adds one whatever its arguments, clamps the count
 * at needNum, marks the goal met when reached and re-sends the progress text. OnDestroy
 * unregisters the handler.
 */
using UnityEngine;

public class StarRatingController_RageKill : MonoBehaviour
{
    private bool isFinish;
    private string content;
    private int index;
    private int needNum;
    private int curNum;

    public void Init(DungeonStage _stage, int _index, int _needNum)
    {
        index = _index;
        needNum = _needNum;
        curNum = 0;
        content = GameMessage.GetLang("StageStarRatingRageKill", needNum, curNum, needNum);
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.StarRatingRageKill, OnRageKill);
    }

    private void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.StarRatingRageKill, OnRageKill);
    }

    private void OnRageKill(params object[] _objs)
    {
        curNum++;
        // With needNum 3 the third message completes the goal; later messages keep the count at 3
        // and re-send the met state.
        if (curNum >= needNum)
        {
            curNum = needNum;
            isFinish = true;
        }
        content = GameMessage.GetLang("StageStarRatingRageKill", needNum, curNum, needNum);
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
