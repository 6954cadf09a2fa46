/*
 * Tracks a star goal of at most condition Pobati events for the hero. The goal starts met, and
 * each event message raises heroPobatiTimes, keeps the goal met while the count is within
 * condition, rebuilds the text and reports. Condition 0 uses a plain text key, while other limits
 * use a template that shows the limit and the current count.
 */
using UnityEngine;

public class StarRatingController_PobatiTime : MonoBehaviour
{
    private string content;
    private int index;
    private int condition;
    private int heroPobatiTimes;
    private bool isFinish = true;
    public void Init(DungeonStage _stage, int _index, int _condition)
    {
        heroPobatiTimes = 0;
        condition = _condition;
        // With condition 0 any event fails the goal, so no count is shown.
        if(condition == 0)
        {
            content = GameMessage.GetLang("StageStarRatingPobatiTime");
        }
        else
        {
            content = GameMessage.GetLang("StageStarRatingPobatiTime01", condition, heroPobatiTimes , condition);
        }
        
        index = _index;
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.StarRatingPobatiTime, OnHeroPobatiTime);
    }

    private void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.StarRatingPobatiTime, OnHeroPobatiTime);
    }

    private void OnHeroPobatiTime(params object[] _objs)
    {
        heroPobatiTimes++;
        // With condition 1, the first event still passes and the second fails; the count keeps
        // rising, so the goal does not return to met.
        if (heroPobatiTimes <= condition)
        {
            isFinish = true;
        }
        else
        {
            isFinish = false;
        }
        if (condition == 0)
        {
            content = GameMessage.GetLang("StageStarRatingPobatiTime");
        }
        else
        {
            // The shown count is not clamped, so with condition 2 and three events the template
            // receives 2, 3, 2.
            content = GameMessage.GetLang("StageStarRatingPobatiTime01", condition, heroPobatiTimes, condition);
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
