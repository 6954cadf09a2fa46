/*
 * Tracks a star goal of keeping the stage's protected NPC at or above condition percent HP. Init
 * stops early when the stage has no protected NPC. Otherwise it stores the actor, builds the text
 * with its localized name, reports the met state and subscribes to the actor's HP property. Each
 * HP change recomputes the percentage, sets isFinish from it, rebuilds the text and reports. The
 * subscription is disposed on destroy.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class StarRatingController_ProtectTargetHP : MonoBehaviour
{
    private string content;
    private int index;
    private int condition;
    private ActorInfo protectActor;
    private bool isFinish = true;
    protected List<IDisposable> subscribe = new List<IDisposable>();
    public void Init(DungeonStage _stage, int _index, int _condition)
    {
        // Without a protected NPC nothing is reported or subscribed, and index stays 0, so
        // SendMsgToBattleWin would report nothing anyway.
        if(_stage.protect_npc == null)
        {
            return;
        }
        protectActor = _stage.protect_npc;

        condition = _condition;
        if(condition == 0)
        {
            content = string.Format(GameMessage.GetLang("StageStarRatingTypeProtectTargetHP_OutSide01"), GameMessage.GetLang(protectActor.Refdata.Name));
        }
        else
        {
            content = string.Format(GameMessage.GetLang("StageStarRatingTypeProtectTargetHP"), GameMessage.GetLang(protectActor.Refdata.Name), condition, 100, condition);
        }
        index = _index;
        SendMsgToBattleWin();

        // The subscription is stored so DisposeSubscribe can end it when the component is
        // destroyed.
        subscribe.Add(protectActor.Properties.Hp.Subscribe(x => { OnProtectActorHPChange(x); }));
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

    private void OnProtectActorHPChange(int _hp)
    {
        // The percentage is computed in float and truncated: 149 of 300 HP gives 49.67, stored as
        // 49, so a condition of 50 fails.
        int curValue = (int)((float)_hp / protectActor.Properties.MaxHp.Value * 100);
        if (curValue >= condition)
        {
            isFinish = true;
        }
        else
        {
            isFinish = false;
        }
        // The 0 case uses a text without percentages, so only the status changes in what is shown.
        if (condition == 0)
        {
            content = string.Format(GameMessage.GetLang("StageStarRatingTypeProtectTargetHP_OutSide01"), GameMessage.GetLang(protectActor.Refdata.Name));
        }
        else
        {
            content = string.Format(GameMessage.GetLang("StageStarRatingTypeProtectTargetHP"), GameMessage.GetLang(protectActor.Refdata.Name), condition, curValue, condition);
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
