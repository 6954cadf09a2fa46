/*
 * Tracks a star goal of at most condition hero deaths. The goal starts met, is reported, and the
 * component registers for the hero-death message. Each message increments heroDeathTimes, and the
 * goal stays met only while the count is no more than condition. Condition 0 picks a text with no
 * number, and then the first death fails the goal.
 */
using UnityEngine;

public class StarRatingController_PlayerSurvive: MonoBehaviour
{
    private string content;
    private int index;
    private int condition;
    /// <summary>
    /// Starts at the field default of 0; the death message's arguments are not read, so each
    /// message counts as one death.
    /// </summary>
    private int heroDeathTimes;
    private bool isFinish = true;
    public void Init(DungeonStage _stage, int _index, int _condition)
    {
        condition = _condition;
        if (condition == 0)
        {
            content = GameMessage.GetLang("StageStarRatingTypePlayerSurvive_OutSide01");
        }
        else
        {
            content = GameMessage.GetLang("StageStarRatingTypePlayerSurvive", _condition);
        }
        
        index = _index;
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.HeroDeath, OnHeroDeath);
    }

    private void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.HeroDeath, OnHeroDeath);
    }

    private void OnHeroDeath(params object[] _objs)
    {
        heroDeathTimes++;
        // The count never decreases, so once it passes condition the goal stays lost for the rest
        // of the stage.
        if(heroDeathTimes <= condition)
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
            MsgSender.SendMsg(SendType.StarRating1, content,isFinish);
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().starRatingIsFinish1 = isFinish;
        }
        else if (index == 2)
        {
            MsgSender.SendMsg(SendType.StarRating2, content,isFinish);
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().starRatingIsFinish2 = isFinish;
        }
        else if (index == 3)
        {
            MsgSender.SendMsg(SendType.StarRating3, content,isFinish);
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().starRatingIsFinish3 = isFinish;
        }
    }
}
