/*
 * Tracks a star goal of dealing a total amount of knock-down damage. Init zeroes the tally,
 * reports zero progress and registers for damage messages. Each message adds its first argument to
 * curDamage, clamps the total at needDamage, marks the goal met once it is reached and re-sends
 * the progress text. OnDestroy unregisters the handler.
 */
using UnityEngine;

public class StarRatingController_KnockDownDamage : MonoBehaviour
{
    private bool isFinish;
    private string content;
    private int index;
    private int needDamage;
    private int curDamage;
    public void Init(DungeonStage _stage, int _index, int _needDamage)
    {
        index = _index;
        needDamage = _needDamage;
        curDamage = 0;
        // The template gets the goal, the current total and the goal again, e.g. 1000, 0, 1000 at
        // the start.
        content = GameMessage.GetLang("StageStarRatingKnockDownDamage", needDamage, curDamage, needDamage);
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.StarRatingKnockDownDamage, OnKnockDownDamage);
    }

    private void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.StarRatingKnockDownDamage, OnKnockDownDamage);
    }

    private void OnKnockDownDamage(params object[] _objs)
    {
        // Messages without arguments are ignored; the first argument is unboxed as int, so any
        // other type throws.
        if (_objs != null && _objs.Length > 0)
        {
            curDamage += (int)_objs[0];
            // Clamping keeps the shown progress at the target: with needDamage 1000, hits of 700
            // and 500 leave curDamage at 1000, not 1200. Later messages keep re-sending the met
            // state.
            if (curDamage >= needDamage)
            {
                curDamage = needDamage;
                isFinish = true;
            }
            content = GameMessage.GetLang("StageStarRatingKnockDownDamage", needDamage, curDamage, needDamage);
            SendMsgToBattleWin();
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
