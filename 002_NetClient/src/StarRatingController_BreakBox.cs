/*
 * Counts broken boxes for a star-rating slot: Init reports 0 of needNum, and each DungeonBreakBox
 * message adds one, refreshes the text and resends it.
 */
using UnityEngine;

public class StarRatingController_BreakBox : MonoBehaviour {
	bool isFinish = false;
	string content;
	int index;
	int needNum;
	int curNum;

	public void Init(DungeonStage _stage,int _index,int _needNum)
	{
		index=_index;
		needNum=_needNum;
		curNum=0;
		content= GameMessage.GetLang ("StageStarRatingTypeBreakBox",needNum,curNum,needNum);
		this.SendMsgToBattleWin();
		MsgSender.RegisterMsg (SendType.DungeonBreakBox, OnDungeonBreakBox);
	}

	void OnDestroy()
	{
		MsgSender.UnregisterMsg (SendType.DungeonBreakBox, OnDungeonBreakBox);
	}

	void OnDungeonBreakBox(params object[] _objs)
	{
		curNum++;
		// The count is clamped so the text never reads above needNum, and isFinish stays true once
		// set.
		if (curNum >= needNum) {
			curNum = needNum;
			isFinish = true;
		}
		content= GameMessage.GetLang ("StageStarRatingTypeBreakBox",needNum,curNum,needNum);
		SendMsgToBattleWin ();
	}

	void SendMsgToBattleWin ()
	{
		// The stage's starRatingIsFinish flag for this slot is overwritten on every send, so it
		// holds the latest state.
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
}
