/*
 * Tracks a star-rating goal that holds while the defended target's lowest health percentage stays
 * at or above condition. Each DefendTargetHpChange message updates that minimum and resends the
 * text and state.
 */
using UnityEngine;

public class StarRatingController_DefendTargetHP : MonoBehaviour {
	string content;
	int index;
	int condition;

	/// <summary>
	/// The goal starts met, and HPMinValue is the lowest health percentage seen so far, starting at
	/// full.
	/// </summary>
	bool isFinish=true;
	float HPMinValue=100f;

	public void Init(DungeonStage _stage,int _index,int _condition)
	{
		condition = _condition;
		if (condition == 0) {
			content = GameMessage.GetLang("StageStarRatingTypeDefendTowerHP_OutSide");
		} else {
			content = GameMessage.GetLang ("StageStarRatingTypeDefendTowerHP", condition, (int)HPMinValue, condition);
		}
		index=_index;
		this.SendMsgToBattleWin();
		MsgSender.RegisterMsg (SendType.DefendTargetHpChange, OnDefendTargetHpChange);
	}

	void OnDestroy()
	{
		MsgSender.UnregisterMsg (SendType.DefendTargetHpChange, OnDefendTargetHpChange);
	}

	void OnDefendTargetHpChange(params object[] _objs)
	{
		if (_objs!=null && _objs.Length >=1) {
			// The payload must be a boxed float health fraction; it is scaled to a percentage and
			// can only lower the minimum. With condition 60, values 0.8, then 0.5, then 0.9 leave
			// the minimum at 50, so the goal fails and stays failed.
			if (HPMinValue > (float)_objs [0] * 100f) {
				HPMinValue = (float)_objs [0] * 100f;
			}
			if (HPMinValue >= condition)
				isFinish = true;
			else
				isFinish = false;
			// Condition 0 uses a text with no numbers, and any minimum of zero or more counts as
			// met.
			if (condition == 0) {
				content = GameMessage.GetLang ("StageStarRatingTypeDefendTowerHP_OutSide");
			} else {
				content = GameMessage.GetLang ("StageStarRatingTypeDefendTowerHP", condition, (int)HPMinValue, condition);
			}
			SendMsgToBattleWin ();
		}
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
