/*
 * Tracks a star goal of reaching a combo evaluation grade of at least needNum. Init looks up the
 * grade's display name through a key built from needNum, places it into the goal text, reports the
 * unmet state and registers for evaluation messages. Each message carries a grade, and only grades
 * above the best so far are kept. Reaching needNum marks the goal met and reports it.
 */
using UnityEngine;

public class StarRatingController_LianjiEvaluate : MonoBehaviour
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
        // The grade name comes from a key formed from the number, e.g. needNum 3 gives the key
        // LianJiEvaluate_3, which is localized and then passed into the outer template.
        content = GameMessage.GetLang("StageStarRatingLianjiEvaluate", GameMessage.GetLang(string.Format("LianJiEvaluate_{0}", _needNum)));
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.StarRatingLianjiEvaluate, OnLianjiEvaluate);
    }

    private void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.StarRatingLianjiEvaluate, OnLianjiEvaluate);
    }

    private void OnLianjiEvaluate(params object[] _objs)
    {
        // Grades are compared as ints, so a message with a grade equal to or below the best so far
        // is ignored; only the highest grade seen is kept in curNum.
        if (_objs != null && _objs.Length > 0 && (int)_objs[0] > curNum)
        {
            curNum = (int)_objs[0];
            if (curNum >= needNum)
            {
                curNum = needNum;
                isFinish = true;
                content = GameMessage.GetLang("StageStarRatingLianjiEvaluate", GameMessage.GetLang(string.Format("LianJiEvaluate_{0}", needNum)));
                SendMsgToBattleWin();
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
