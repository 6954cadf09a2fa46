/*
 * Marks a star-rating slot as done when the stage completes. Init sends the unfinished text, then
 * subscribes to the stage's IsCompleted stream and sends again when a true value arrives.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UniRx;

public class StarRatingController_CompleteStage : MonoBehaviour {
	bool isFinish = false;
	string content;
	int index;
	/// <summary>
	/// Holds the stream subscriptions so OnDestroy can dispose them and stop callbacks into a
	/// destroyed component.
	/// </summary>
	protected List<IDisposable> subscribe = new List<IDisposable> ();

	public void Init(DungeonStage _stage,int _index)
	{
		content = GameMessage.GetLang ("StageStarRatingTypeCompleteStage");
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
		// False values are ignored, so once finished the slot is never reported unfinished again.
		if(_value)
		{
			isFinish=true;
			this.SendMsgToBattleWin();
		}
	}

	void DisposeSubscribe()
	{
		// Subscriptions are disposed newest first, and the list is cleared so a repeat call does
		// nothing.
		for(int i= subscribe.Count -1;i>=0;i--)
		{
			subscribe[i].Dispose ();
		}
		subscribe.Clear ();
	}
}
