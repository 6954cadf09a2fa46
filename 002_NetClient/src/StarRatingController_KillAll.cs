/*
 * Sends the kill-all text as unfinished at Init and marks the slot finished only when the stage's
 * IsCompleted stream yields true.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UniRx;

public class StarRatingController_KillAll : MonoBehaviour {
	bool isFinish = false;
	string content;
	int index;
	protected List<IDisposable> subscribe = new List<IDisposable> ();

	public void Init(DungeonStage _stage,int _index)
	{
		content = GameMessage.GetLang ("StageStarRatingTypeKillAll");
		index=_index;
		this.SendMsgToBattleWin();
		subscribe.Add(_stage.IsCompleted.Subscribe(
			x => OnStageCompleted(x)
		));
	}

	void OnDestroy()
	{
		DisposeSubscribe ();
	}

	void SendMsgToBattleWin ()
	{
		if (index == 1) {
			MsgSender.SendMsg (SendType.StarRating1, content, isFinish);
			DungeonMgr.Instance.GetCurrentDungeonStage ().starRatingIsFinish1 = isFinish;
		}
		else if (index == 2) {
			MsgSender.SendMsg (SendType.StarRating2, content, isFinish);
			DungeonMgr.Instance.GetCurrentDungeonStage ().starRatingIsFinish2 = isFinish;
		}
		else if (index == 3) {
			MsgSender.SendMsg (SendType.StarRating3, content, isFinish);
			DungeonMgr.Instance.GetCurrentDungeonStage ().starRatingIsFinish3 = isFinish;
		}
	}

	void OnStageCompleted(bool _value)
	{
		// False values are ignored, so a finished slot is not reported unfinished again.
		if(_value)
		{
			isFinish=true;
			this.SendMsgToBattleWin();
		}
	}

	void DisposeSubscribe()
	{
		// Subscriptions are disposed newest first, and the list is then cleared so a second call
		// does nothing.
		for(int i= subscribe.Count -1;i>=0;i--)
		{
			subscribe[i].Dispose ();
		}
		subscribe.Clear ();
	}
}
