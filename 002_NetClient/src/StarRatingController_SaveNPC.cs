/*
 * Counts NPC rescues reported through SaveNpc and marks a star condition finished once enough have
 * been saved. Init shows 0 of needNum. Each event then adds one, clamps, rebuilds the text and
 * reports to the battle window. OnDestroy unsubscribes.
 */
using UnityEngine;

/// <summary>
/// 救出指定数量NPC控制器
/// </summary>
public class StarRatingController_SaveNPC : MonoBehaviour
{
    private bool isFinish = false;
    private string content = "";
    private int index = 0;          //第几个星级条件控制器
    private int needNum = 0;       //需要解救的数量
    private int curNum = 0;       //当前解救数量

    public void Init(DungeonStage _stage, int _index, int _needNum)
    {
        index = _index;
        needNum = _needNum;
        curNum = 0;
        content = GameMessage.GetLang("StageStarRatingTypeSaveNPC", needNum, curNum, needNum);
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.SaveNpc, OnSaveNpc);
    }

    private void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.SaveNpc, OnSaveNpc);
    }

    private void OnSaveNpc(params System.Object[] _objs)
    {
        // Each SaveNpc event counts as one rescue regardless of its arguments; with needNum 4, the
        // fifth rescue still displays 4/4.
        curNum++;
        if(curNum>=needNum)
        {
            curNum = needNum;
            isFinish = true;
        }
        content = GameMessage.GetLang("StageStarRatingTypeSaveNPC", needNum, curNum, needNum);
        SendMsgToBattleWin();
    }

    /// <summary>
    /// Index 1 to 3 picks the StarRating message and the matching starRatingIsFinish flag on the
    /// current stage; an index outside that range does neither.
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
