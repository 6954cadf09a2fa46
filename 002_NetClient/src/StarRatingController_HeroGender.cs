/*
 * Decides a star-rating slot once, at Init, from the makeup of the team. It counts heroes of the
 * requested gender in the attacker team and reports whether at least needNum match. No message is
 * subscribed, so the result does not change during the stage.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarRatingController_HeroGender : MonoBehaviour {
	bool isFinish = false;
	string content;
	int index;
	int needNum;
	int curNum;
	int gender;

	public void Init(DungeonStage _stage,int _index,int _needNum,int _gender)
	{
		index=_index;
		needNum=_needNum;
		gender=_gender;

		// The attacker team id is looked up from the current dungeon type.
		int battleTeamId = DungeonTeamIds.Get(DungeonMgr.Instance.EDungeonType, EDungeonTeamType.Attacker);
		BattleTeamBiz battleTeamBiz = BattleTeamMgr.Instance.GetBattleTeamBiz (battleTeamId);

		List<int> battleTeamHeroList=new List<int>();
		if (battleTeamBiz != null) {
			for (int i = 0; i < battleTeamBiz.HeroList.Count; i++) {
				battleTeamHeroList.Add (battleTeamBiz.HeroList [i]);
			}
			// Tower stages also count the substitutes, so bench heroes help meet the goal there.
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

		// Gender 1 counts Men and 2 counts Women; any other value leaves curNum at 0 and content
		// unset.
		if (_gender == 1) {
			for (int i = 0; i < battleTeamHeroList.Count; i++) {
				actor = RefActor.GetRefData (battleTeamHeroList [i]);
				if (actor.ActorGenderType == ActorGenderType.Men) {
					curNum++;
				}
			}
			content =  GameMessage.GetLang("StageStarRatingHeroGenderMales",needNum);
		} else if (_gender == 2) {
			for (int i = 0; i < battleTeamHeroList.Count; i++) {
				actor = RefActor.GetRefData (battleTeamHeroList [i]);
				if (actor.ActorGenderType == ActorGenderType.Women) {
					curNum++;
				}
			}
			content =  GameMessage.GetLang("StageStarRatingHeroGenderFemales",needNum);
		}
		// Example: needNum 2 and a team of two women and one man give curNum 2 for gender 2, so
		// the goal is met.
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
