/*
 * Tracks a star goal of reaching a combo count of needNum. Each combo message carries the current
 * count, and only a value above the best seen so far is taken. Once that value reaches needNum the
 * goal is marked met and reported. Init reports the unmet state and registers the handler, which
 * OnDestroy unregisters.
 */
using UnityEngine;

public class StarRatingController_Lianji : MonoBehaviour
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
        content = GameMessage.GetLang("StageStarRatingTypeLianji", needNum);
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.StarRatingLianji, OnLianji);
    }

    private void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.StarRatingLianji, OnLianji);
    }

    private void OnLianji(params object[] _objs)
    {
        // Taking only larger values keeps curNum at the peak: counts 5, 2 and 8 leave curNum at 8.
        // After completion curNum equals needNum, so a higher count still passes and re-sends the
        // met state.
        if (_objs != null && _objs.Length > 0 && (int)_objs[0] > curNum)
        {
            curNum = (int)_objs[0];
            if (curNum >= needNum)
            {
                curNum = needNum;
                isFinish = true;
                // The text is rebuilt from the same key and argument as in Init, so only isFinish
                // differs in what is sent.
                content = GameMessage.GetLang("StageStarRatingTypeLianji", needNum);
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
