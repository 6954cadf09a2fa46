/*
 * Counts how many of one item have dropped for a star-rating slot, showing the localized item name
 * with the progress count. Each matching DungeonItemDrop message adds its count, and the text is
 * resent.
 */
using UnityEngine;

public class StarRatingController_CollectItem : MonoBehaviour {
	bool isFinish = false;
	string content;
	int index;
	int itemID;
	int needNum;
	int curNum;

	public void Init(DungeonStage _stage,int _index,int _itemID,int _needNum)
	{
		index=_index;
		itemID=_itemID;
		needNum=_needNum;
		// curNum is still its default 0 here, so the first text shows 0 of needNum.
		content =  GameMessage.GetLang ("StageStarRatingTypeCollectItem",needNum,GameMessage.GetLang( RefUniformItem.GetRefdata(itemID).Name),curNum,needNum);
		this.SendMsgToBattleWin();
		MsgSender.RegisterMsg (SendType.DungeonItemDrop, OnDungeonItemDrop);
	}

	void OnDestroy()
	{
		MsgSender.UnregisterMsg (SendType.DungeonItemDrop, OnDungeonItemDrop);
	}

	void OnDungeonItemDrop(params object[] _objs)
	{
		// Messages need the item id in slot 0 and the dropped count in slot 1, both as boxed ints.
		// Drops of other items are ignored.
		if (_objs != null && _objs.Length >= 2 && (int)_objs [0] == itemID) {
			//只有掉落个数和临界值相等 or 大于临界值(考虑到同时拾取 2个物品的情况) 才判定胜利
			curNum+=(int)_objs[1];
			// With needNum 5 and curNum 4, a drop of 2 gives 6, which is clamped to 5 and finishes
			// the goal.
			if (curNum >= needNum) {
				curNum = needNum;
				isFinish = true;
			} else {
				isFinish = false;
			}

			content =  GameMessage.GetLang ("StageStarRatingTypeCollectItem",needNum,GameMessage.GetLang( RefUniformItem.GetRefdata(itemID).Name),curNum,needNum);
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
