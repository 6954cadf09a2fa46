/*
 * Counts scene buff pickups toward needNum for a star-rating slot. SceneBuffController sends
 * GetSceneBuff on each pickup; each message here adds one, clamps at needNum and resends the
 * progress text.
 */
using UnityEngine;

public class StarRatingController_GetSceneBuff : MonoBehaviour {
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
		content=  GameMessage.GetLang ("StageStarRatingTypeGetSceneBuff",needNum,curNum,needNum);
		SendMsgToBattleWin();
		MsgSender.RegisterMsg (SendType.GetSceneBuff, OnGetSceneBuff);
	}

	void OnDestroy()
	{
		MsgSender.UnregisterMsg (SendType.GetSceneBuff, OnGetSceneBuff);
	}

	void OnGetSceneBuff(params object[] _objs)
	{
		// Every message counts as one pickup whatever its arguments, and messages after completion
		// resend the finished text.
		curNum++;
		if (curNum >= needNum)
		{
			curNum = needNum;
			isFinish = true;
		}
		content=  GameMessage.GetLang ("StageStarRatingTypeGetSceneBuff",needNum,curNum,needNum);
		SendMsgToBattleWin ();
	}

	void SendMsgToBattleWin ()
	{
		// Index 1 to 3 chooses the message type and stage flag; other values send nothing.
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
