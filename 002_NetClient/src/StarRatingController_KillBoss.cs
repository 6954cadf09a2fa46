/*
 * Tracks a star-rating goal that is met when the dungeon stage completes. Init builds the goal
 * text from a localized template and the name of the actor looked up by _condition, reports the
 * unmet state at once, then subscribes to the stage's IsCompleted stream. A true value on that
 * stream sets isFinish and reports again. The subscription is kept in a list and disposed when the
 * component is destroyed.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class StarRatingController_KillBoss : MonoBehaviour
{
    private bool isFinish;
    private string content;
    private int index;
    /// <summary>
    /// Holds each UniRx subscription made in Init so OnDestroy can dispose it; otherwise the stage
    /// stream would keep calling into a destroyed component.
    /// </summary>
    protected List<IDisposable> subscribe = new List<IDisposable>();
    public void Init(DungeonStage _stage, int _index, int _condition)
    {
        RefActor refActor = RefActor.GetRefData(_condition);
        content = string.Format(RefLanguage.GetLanguage("StageStarRatingTypeKillBoss").Content, GameMessage.GetLang(refActor.Name));
        index = _index;
        SendMsgToBattleWin();

        subscribe.Add(_stage.IsCompleted.Subscribe(x => { OnStageCompleted(x); }));
    }

    private void OnDestroy()
    {
        DisposeSubscribe();
    }

    private void SendMsgToBattleWin()
    {
        // index picks one of three star slots for both the message and the flag on the dungeon
        // manager's current stage, not the _stage given to Init; any index other than 1, 2 or 3
        // reports nothing.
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

    private void OnStageCompleted(bool _value)
    {
        // A false value is ignored, so once set, isFinish is not cleared by this handler.
        if (_value)
        {
            isFinish = true;
            SendMsgToBattleWin();
        }
    }

    private void DisposeSubscribe()
    {
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }

        subscribe.Clear();
    }
}
