/*
 * Tracks a star goal of finishing the stage within condition seconds. The goal starts met and is
 * reported at once; Init then starts a coroutine that adds each frame's time to stageTime while
 * BattleWinMgr's StartTiming is set. Passing the limit marks the goal lost, reports it and ends
 * the coroutine, while stage completion ends it with no change.
 */
using System.Collections;
using UnityEngine;

public class StarRatingController_LimitTime : MonoBehaviour
{
    private string content;
    private int index;
    private int condition;
    private float stageTime;
    private DungeonStage stage;
    private bool isFinish = true;
    public void Init(DungeonStage _stage, int _index, int _condition)
    {
        stage = _stage;
        content = GameMessage.GetLang("StageStarRatingTypeLimitTime",_condition);
        index = _index;
        condition = _condition;
        SendMsgToBattleWin();

        // Unity starts this coroutine by method name, so the string must match Co_LimitTiming.
        StartCoroutine("Co_LimitTiming");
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

    private IEnumerator Co_LimitTiming()
    {
        while (true)
        {
            // Frames where StartTiming is off are not added, so they do not count against the
            // limit.
            if (Singleton<BattleWinMgr>.Instance.StartTiming)
            {
                stageTime += Time.deltaTime;
                // The test is strictly greater: with condition 60, the goal is lost only once
                // stageTime passes 60.0 seconds.
                if (stageTime > condition)
                {
                    isFinish = false;
                    SendMsgToBattleWin();
                    break;
                }
            }

            // This check runs after the time test, so in a frame where both hold, the limit is
            // applied first.
            if (stage.IsCompleted.Value)
            {
                break;
            }

            yield return null;
        }
    }
}
