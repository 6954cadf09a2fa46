/*
 * Star condition for siege stages that is reported as finished from the start and reported again
 * when the stage signals completion. Init shows the localized text, then subscribes to the stage's
 * IsCompleted stream. The subscription is kept in a list and disposed on destroy.
 */
using System;
using UniRx;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 攻城条件
/// </summary>
public class StarRatingController_SiegeMode : MonoBehaviour
{
    private string content = "";
    private int index = 0;                      //第几个星级条件控制器
    /// <summary>
    /// Starts true, and no code path here sets it false, so the condition shows as met from the
    /// first report.
    /// </summary>
    private bool isFinish = true;               //是否完成

    protected List<IDisposable> subscribe = new List<IDisposable>();

    public void Init(DungeonStage _stage, int _index)
    {
        content = GameMessage.GetLang("StageStarRatingTypeSiegeMode");
        index = _index;
        SendMsgToBattleWin();        
        subscribe.Add(
            _stage.IsCompleted.Subscribe(x => OnStageCompleted(x))
            );
    }

    private void OnStageCompleted(bool _value)
    {
        // Only a true value re-sends; false values from the stream are ignored.
        if (_value)
        {
            isFinish = true;
            SendMsgToBattleWin();
        }
    }


    private void OnDestroy()
    {
        DisposeSubscribe();
    }

    private void DisposeSubscribe()
    {
        // Disposes in reverse order and clears the list, so a second call does nothing.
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
