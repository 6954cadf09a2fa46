/*
 * Tracks a star-rating goal counted in boss debuff events and reports it to the battle window slot
 * chosen by index, sending once from Init and once more when the count reaches needNum.
 */
using UnityEngine;

public class StarRatingController_BossDebuff : MonoBehaviour {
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
		content=  GameMessage.GetLang("StageStarRatingBossDebuff",needNum);
		SendMsgToBattleWin();
		MsgSender.RegisterMsg (SendType.StarRatingBossDebuff, OnBossDebuff);
	}

	void OnDestroy()
	{
		MsgSender.UnregisterMsg (SendType.StarRatingBossDebuff, OnBossDebuff);
	}

	void OnBossDebuff(params object[] _objs)
	{
		// The text carries no progress count, so events below needNum only count without sending,
		// and events after the goal is met are ignored.
		if (isFinish)
			return;
		curNum++;
		if (curNum >= needNum)
		{
			curNum = needNum;
			isFinish = true;
			content=  GameMessage.GetLang("StageStarRatingBossDebuff",needNum);
			SendMsgToBattleWin ();
		}
	}

	void SendMsgToBattleWin ()
	{
		// Index 1, 2 or 3 picks both the message type and the stage flag that mirrors isFinish;
		// any other index sends and stores nothing.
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
