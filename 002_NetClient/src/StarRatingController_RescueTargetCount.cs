/*
 * Counts kills of one actor type, from both ordinary mob deaths and boss deaths, and marks a star
 * condition finished when the required number is reached. Init renders the progress text and
 * subscribes to MobDeath and BossDead. Both handlers run the same steps: count, clamp, rebuild the
 * text and report. OnDestroy unsubscribes from both.
 */
using UnityEngine;

/// <summary>
/// 杀死指定数量小怪/BOSS计数器
/// </summary>
public class StarRatingController_RescueTargetCount : MonoBehaviour
{
    private bool isFinish = false;
    private string content = "";
    private int index = 0;        //第几个星级条件控制器
    /// <summary>
    /// Reference id of the actor to count. Mob events are compared with it directly, and boss
    /// events through the boss's Refdata.Id.
    /// </summary>
    private int actorId = 0;
    private int curNum = 0;       //当前击杀数量
    private int needNum = 0;       //需要击杀的数量


    public void Init(DungeonStage _stage, int _index, int _actorId, int _needNum)
    {
        index = _index;
        actorId = _actorId;
        needNum = _needNum;
        curNum = 0;
        // The localized pattern is filled with the required number, the actor's localized name,
        // then the current and required counts; with needNum 5 that starts as 5, name, 0, 5.
        content = string.Format(GameMessage.GetLang("StageStarRatingTypeRescueTargetCount"), needNum, GameMessage.GetLang(RefActor.GetRefData(actorId).Name), curNum, needNum);
        SendMsgToBattleWin();
        MsgSender.RegisterMsg(SendType.MobDeath, OnMobDeath);
        MsgSender.RegisterMsg(SendType.BossDead, OnBossDead);
    }

    private void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.MobDeath, OnMobDeath);
        MsgSender.UnregisterMsg(SendType.BossDead, OnBossDead);
    }

    private void OnMobDeath(params System.Object[] _objs)
    {
        if (_objs != null && _objs.Length > 0)
        {
            // MobDeath is expected to carry the dead actor's id as a boxed int in its first
            // argument; any other type makes this cast throw.
            int _aid = (int)_objs[0];
            if (_aid == actorId)
            {
                curNum++;
                if (curNum >= needNum)
                {
                    curNum = needNum;
                    isFinish = true;
                }
                content = string.Format(GameMessage.GetLang("StageStarRatingTypeRescueTargetCount"), needNum, GameMessage.GetLang(RefActor.GetRefData(actorId).Name), curNum, needNum);
                SendMsgToBattleWin();
            }
        }
    }

    private void OnBossDead(params System.Object[] _objs)
    {
        if (_objs != null && _objs.Length>0)
        {
            // BossDead carries an ActorInfo rather than an id, so the match goes through its
            // reference data.
            ActorInfo _boss = (ActorInfo)_objs[0];
            if (_boss.Refdata.Id == actorId)
            {
                curNum++;
                // Same clamp as for mobs: with needNum 2, a third matching death leaves curNum at
                // 2 and isFinish true.
                if (curNum >= needNum)
                {
                    curNum = needNum;
                    isFinish = true;
                }
                content = string.Format(GameMessage.GetLang("StageStarRatingTypeRescueTargetCount"), needNum, GameMessage.GetLang(RefActor.GetRefData(actorId).Name), curNum, needNum);
                SendMsgToBattleWin();
            }
        }        
    }

    /// <summary>
    /// Pushes the text and state to StarRating1, 2 or 3 and copies the state into the current
    /// stage's matching flag; other indexes do neither.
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
