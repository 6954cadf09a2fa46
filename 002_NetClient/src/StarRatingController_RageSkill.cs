/*
 * Counts rage-skill events during a stage and marks one star condition finished once the count
 * reaches the required number. Init shows the starting progress and subscribes to
 * StarRatingRageSkill. Each event adds one to the count, rebuilds the text and reports it.
 * OnDestroy removes the subscription.
 */
using UnityEngine;

/// <summary>
/// 触发指定怒气技多次的星级条件控制器
/// </summary>
public class StarRatingController_RageSkill : MonoBehaviour
{
    private bool isFinish = false;
    private string content = "";
    private int index = 0;          //第几个星级条件控制器
    private int needNum = 0;       //需要次数
    private int curNum = 0;       //当前次数

    /// <summary>
    /// _stage is not read; _index picks which of the three star slots this instance reports to.
    /// </summary>
    public void Init(DungeonStage _stage, int _index, int _needNum)
    {
        index = _index;
        needNum = _needNum;
        curNum = 0;
        content = GameMessage.GetLang("StageStarRatingRageSkillTime", needNum, curNum, needNum);
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.StarRatingRageSkill,OnRageSkill);
    }

    private void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.StarRatingRageSkill, OnRageSkill);
    }

    private void OnRageSkill(params System.Object[] _objs)
    {
        // Every event counts as one use, whatever its arguments. The count is clamped, so with
        // needNum 3 a fourth use still shows 3/3, and once finished the condition stays finished.
        // With needNum 0 it is only marked finished on the first event.
        curNum++;
        if (curNum >= needNum)
        {
            curNum = needNum;
            isFinish = true;
        }
        content = GameMessage.GetLang("StageStarRatingRageSkillTime", needNum, curNum, needNum);
        SendMsgToBattleWin();
    }

    /// <summary>
    /// Index 1 to 3 selects the StarRating message and the matching stage flag; other indexes
    /// report nothing.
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
