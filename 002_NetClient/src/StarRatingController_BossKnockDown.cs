/*
 * Counts boss knockdowns toward needNum for a star-rating slot, resending a count-out-of-needed
 * text after each knockdown so the battle window shows progress.
 */
using UnityEngine;

public class StarRatingController_BossKnockDown : MonoBehaviour {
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
		content = GameMessage.GetLang ("StageStarRatingBossKnockDown", needNum, curNum, needNum);
		SendMsgToBattleWin();
		MsgSender.RegisterMsg (SendType.StarRatingBossKnockDown, OnBossKnockDown);
	}

	void OnDestroy()
	{
		MsgSender.UnregisterMsg (SendType.StarRatingBossKnockDown, OnBossKnockDown);
	}

	void OnBossKnockDown(params object[] _objs)
	{
		// There is no early return once finished, so later knockdowns resend the finished state
		// with the count held at needNum; with needNum 3 a fourth knockdown still shows 3 of 3.
		curNum++;
		if (curNum >= needNum)
		{
			curNum = needNum;
			isFinish = true;
		}
		content = GameMessage.GetLang ("StageStarRatingBossKnockDown", needNum, curNum, needNum);
		SendMsgToBattleWin ();
	}

	void SendMsgToBattleWin ()
	{
		// Index 1 to 3 selects the message and the matching stage flag; other values send nothing.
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
