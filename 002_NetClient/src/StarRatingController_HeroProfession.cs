/*
 * Decides a star-rating slot once, at Init, by counting attacker-team heroes whose class equals
 * heroClass and checking that at least needNum match. No message is subscribed, so the result does
 * not change during the stage.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarRatingController_HeroProfession : MonoBehaviour {
	bool isFinish = false;
	string content;
	int index;
	int needNum;
	int curNum;
	int heroClass;

	public void Init(DungeonStage _stage,int _index,int _needNum,int _heroClass)
	{
		index=_index;
		needNum=_needNum;
		heroClass=_heroClass;

		int battleTeamId = DungeonTeamIds.Get(DungeonMgr.Instance.EDungeonType, EDungeonTeamType.Attacker);
		BattleTeamBiz battleTeamBiz = BattleTeamMgr.Instance.GetBattleTeamBiz (battleTeamId);

		List<int> battleTeamHeroList=new List<int>();
		if (battleTeamBiz != null) {
			for (int i = 0; i < battleTeamBiz.HeroList.Count; i++) {
				battleTeamHeroList.Add (battleTeamBiz.HeroList [i]);
			}
			// Tower stages also count the substitutes.
			if (_stage is TowerDungeonStage) {
				for (int i = 0; i < battleTeamBiz.SubstitutionList.Count; i++) {
					battleTeamHeroList.Add (battleTeamBiz.SubstitutionList [i]);
				}
			}
		} else {
			// Without team data, no message is sent and the stage flag for this slot is not set.
			CatDebugger.LogError ("找不到队伍信息!");
			return;
		}

		RefActor actor = null;
		for (int i = 0; i < battleTeamHeroList.Count; i++) {
			actor = RefActor.GetRefData (battleTeamHeroList [i]);
			// Each hero id is looked up in RefActor and matched by class number.
			if (actor.Class == heroClass) {
				curNum++;
			}
		}
		// Only classes 1 to 3 have a description text; other values still count heroes but send
		// content unset.
		if (_heroClass == 1) {
			content = GameMessage.GetLang("StageStarRatingProfession1",needNum);
		} else if (_heroClass == 2) {
			content = GameMessage.GetLang("StageStarRatingProfession2",needNum);
		} else if (_heroClass == 3) {
			content = GameMessage.GetLang("StageStarRatingProfession3",needNum);
		}
		// Example: needNum 2 with three heroes of class 1 gives curNum 3, so the goal is met.
		isFinish = curNum >= _needNum;
		this.SendMsgToBattleWin();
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
