/*
 * Tracks a star goal of landing needNum qualifying hits inside one short window. A knock-down
 * message whose skill id belongs to the main hero opens a 0.5-second window if none is open, and
 * counts the hit if one is. GameTimer's update callback runs the countdown; when the window lapses
 * it resets the count and removes itself. Reaching needNum marks the goal met and reports it,
 * after which messages are ignored.
 */
using UnityEngine;

public class StarRatingController_KnockDownNumber : MonoBehaviour
{
    private bool isFinish;
    private string content;
    private int index;
    private int needNum;
    private int curNum;
    /// <summary>
    /// isTiming is true while a window is open; time holds the seconds left in it.
    /// </summary>
    private bool isTiming;
    private float time;

    public void Init(DungeonStage _stage, int _index, int _needNum)
    {
        index = _index;
        needNum = _needNum;
        curNum = 0;
        content = GameMessage.GetLang("StageStarRatingKnockDownNumber", needNum);
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.StarRatingKnockDownNumber, OnKnockDownNumber);
    }

    private void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.StarRatingKnockDownNumber, OnKnockDownNumber);
    }

    private void OnKnockDownNumber(params object[] _objs)
    {
        // Once met, the goal cannot be lost, so further messages are dropped.
        if (isFinish)
        {
            return;
        }
        if (_objs != null && _objs.Length > 0)
        {
            int skillID = (int)_objs[0];
            RefActor refActor = Singleton<PlayerMgr>.Instance.GetMainHero().ActorData.Refdata;
            // Only ids in the main hero's rage, normal attack or moba skill lists, or its
            // offsetting skill id, count; other ids are ignored.
            if (refActor.RageSkill_1_Ids.Contains(skillID) || refActor.RageSkill_2_Ids.Contains(skillID) || refActor.normalAttack.Contains(skillID) ||
                refActor.mobaSkillIds.Contains(skillID) || refActor.OffsettingSkillId == skillID)
            {
                // The hit that opens a window is not counted: with needNum 3, four qualifying hits
                // within 0.5 seconds are needed, one to open the window and three to count. Hits
                // do not extend the window.
                if (isTiming)
                {
                    curNum++;
                    if (curNum >= needNum)
                    {
                        curNum = needNum;
                        isFinish = true;
                        content = GameMessage.GetLang("StageStarRatingKnockDownNumber", needNum);
                        SendMsgToBattleWin();
                    }
                }
                else
                {
                    isTiming = true;
                    time = 0.5f;
                    // The callback is added only when a window opens and removed when it lapses,
                    // so it is registered at most once at a time.
                    GameTimer.Instance.UpdateCallBack.Add(UpdateCallBack);
                }
            }
        }
    }

    private void UpdateCallBack(float _deltaTime)
    {
        time -= Time.deltaTime;
        // When the window lapses short of needNum, progress is discarded and the next qualifying
        // hit opens a new window.
        if (time < 0)
        {
            time = 0;
            isTiming = false;
            curNum = 0;
            GameTimer.Instance.UpdateCallBack.Del(UpdateCallBack);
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
