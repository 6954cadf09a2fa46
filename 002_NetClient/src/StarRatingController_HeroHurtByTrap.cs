/*
 * Tracks a star-rating goal that is lost once the heroes have been hurt by traps conditions times.
 * The text shows hits so far out of that limit and is resent after each hit.
 */
using UnityEngine;

public class StarRatingController_HeroHurtByTrap : MonoBehaviour {
	string content;
	int index;
	int conditions;

	int hurtTimes;//受伤次数
	/// <summary>
	/// Starts true because no hits have been taken yet.
	/// </summary>
	bool isFinish=true;

	public void Init(DungeonStage _stage,int _index,int _conditions)
	{
		index=_index;
		conditions=_conditions;
		hurtTimes=0;
		content = GameMessage.GetLang ("StageStarRatingTypeHeroHurtByTrap",conditions,hurtTimes,conditions);
		SendMsgToBattleWin();
		MsgSender.RegisterMsg (SendType.HeroHurtByTrap, OnHeroHurtByTrap);
	}

	void OnDestroy()
	{
		MsgSender.UnregisterMsg (SendType.HeroHurtByTrap, OnHeroHurtByTrap);
	}

	void OnHeroHurtByTrap(params object[] _objs)
	{
		hurtTimes ++;
		// With conditions 3, the first two hits keep the goal, and the third clamps the count at 3
		// and fails it; nothing sets it back to true. With conditions 0, the first hit fails it.
		if (hurtTimes >= conditions) {
			hurtTimes = conditions;
			isFinish = false;
		}
		content = GameMessage.GetLang ("StageStarRatingTypeHeroHurtByTrap",conditions,hurtTimes,conditions);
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
