/*
 * Finishes a star-rating slot once needNum monsters die within time seconds of each other, using
 * the stage clock recorded at each MobDeath message.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarRatingController_FastKill : MonoBehaviour {
	bool isFinish = false;
	string content;
	int index;
	float time;
	int needNum;

	List<float> mobDeadTime=new List<float>();

	public void Init(DungeonStage _stage,int _index,int _needNum,float _time)
	{
		index=_index;
		needNum=_needNum;
		time=_time;
		content =  GameMessage.GetLang ("StageStarRatingFastKill",time,needNum);
		this.SendMsgToBattleWin();
		MsgSender.RegisterMsg (SendType.MobDeath, OnMobDeath);
	}

	void OnDestroy()
	{
		MsgSender.UnregisterMsg (SendType.MobDeath, OnMobDeath);
	}

	void OnMobDeath(params object[] _objs)
	{
		// Once finished, further deaths are neither recorded nor reported.
		if (isFinish)
			return;
		//将怪物死亡的时间列表存下来 每当杀死怪物的时候 判断最近一定数量怪物的死亡情况
		mobDeadTime.Add (DungeonMgr.Instance.GetCurrentDungeonStage().StageTime);
		// Each death compares only the newest time with the one needNum-1 entries earlier, but
		// because this runs on every death, every run of needNum consecutive deaths is checked.
		// With needNum 3 and time 5, deaths at 1, 8, 10 and 12 fail at 10 (gap 9) and pass at 12
		// (gap 4).
		if ( mobDeadTime.Count >= needNum && mobDeadTime[mobDeadTime.Count-1] - mobDeadTime[mobDeadTime.Count -needNum] < time) {
			isFinish = true;
		} 
		content =  GameMessage.GetLang ("StageStarRatingFastKill",time,needNum);
		SendMsgToBattleWin ();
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
}
