/*
 * Marks a star condition finished when the stage completes while a chosen hero is on the field and
 * alive. Init shows the text with the hero's localized name and subscribes to the stage's
 * IsCompleted stream. On a true value, the handler checks the player's three hero slots. The
 * subscription is held in a list and disposed on destroy.
 */
using System;
using UniRx;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 使用指定英雄通关副本
/// </summary>
public class StarRatingController_UseHeroPassDungeon : MonoBehaviour
{
    private bool isFinish = false;
    private string content = "";
    private int index = 0;      //第几个星级条件控制器
    private int actorID = 0;


    /// <summary>
    /// Holds the IsCompleted subscription so OnDestroy can dispose it; until then the stream keeps
    /// a reference to this component's handler.
    /// </summary>
    protected List<IDisposable> subscribe = new List<IDisposable>();

    public void Init(DungeonStage _stage, int _index, int _actorId)
    {
        actorID = _actorId;  
        content = GameMessage.GetLang("StageStarRatingTypeUseHeroPassDungeon", GameMessage.GetLang(RefActor.GetRefData(actorID).Name));
        index = _index;
        SendMsgToBattleWin();
        subscribe.Add(
            _stage.IsCompleted.Subscribe(x => OnStageCompleted(x))
            );
    }

    private void OnStageCompleted(bool _value)
    {
        if(_value)
        {
            // The hero counts if its slot is the main, second or third one, the slot is not null,
            // and the hero is not dead. A false result leaves isFinish unchanged and sends
            // nothing, so the condition stays unmet.
            if (Singleton<PlayerMgr>.Instance.GetMainHero() != null && Singleton<PlayerMgr>.Instance.GetMainHero().ActorData.Refdata.Id == actorID && !Singleton<PlayerMgr>.Instance.GetMainHero().IsDead ||
                (Singleton<PlayerMgr>.Instance.GetSecondHero() != null && Singleton<PlayerMgr>.Instance.GetSecondHero().ActorData.Refdata.Id == actorID && !Singleton<PlayerMgr>.Instance.GetSecondHero().IsDead) ||
                (Singleton<PlayerMgr>.Instance.GetThirdHero() != null && Singleton<PlayerMgr>.Instance.GetThirdHero().ActorData.Refdata.Id == actorID && !Singleton<PlayerMgr>.Instance.GetThirdHero().IsDead))
            {
                isFinish = true;
                SendMsgToBattleWin();
            }
        }
    }


    private void OnDestroy()
    {        
        DisposeSubscribe();
    }

    private void DisposeSubscribe()
    {
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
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
