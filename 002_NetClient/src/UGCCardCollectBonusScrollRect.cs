/*
 * Feeds the card collection bonus rows. RefreshContent builds one state per card group type from
 * the biz's collected counts, and InitInfo splits that list into three parts: states scrolled past
 * above (preSet), states on the visible items (currentSet) and states still below (rearSet).
 * GetNext and GetLast shift one state across these lists as items recycle, then set upable and
 * downable from whether any state remains on either side.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UGCCardCollectBonusScrollRect : InfiniteScrollRect
{
	public struct CardCollectState
	{
		public UGCCardGroupType type;
		public int condition;
		public CardCollectState(UGCCardGroupType _type, int _condition)
		{
			type = _type;
			condition = _condition;
		}
	}
	
	private List<CardCollectState> totalSet;
	private List<CardCollectState> preSet = new List<CardCollectState>();
	private List<CardCollectState> currentSet = new List<CardCollectState>();
	private List<CardCollectState> rearSet = new List<CardCollectState>();
	
	private UGCCardListBiz biz;

	public void RefreshContent(UGCCardListBiz _biz)
	{
		biz = _biz;
		// The list is reused across refreshes; the seven types are added in a fixed order, which
		// is the order the rows appear in.
		totalSet = totalSet ?? new List<CardCollectState> ();
		totalSet.Clear ();
		totalSet.Add (new CardCollectState(UGCCardGroupType.Card_Collect, biz.GetCardCollectCondition(UGCCardGroupType.Card_Collect)));
		totalSet.Add (new CardCollectState(UGCCardGroupType.Card_Fly, biz.GetCardCollectCondition(UGCCardGroupType.Card_Fly)));
		totalSet.Add (new CardCollectState(UGCCardGroupType.Card_Melee, biz.GetCardCollectCondition(UGCCardGroupType.Card_Melee)));
		totalSet.Add (new CardCollectState(UGCCardGroupType.Card_Ranged, biz.GetCardCollectCondition(UGCCardGroupType.Card_Ranged)));
		totalSet.Add (new CardCollectState(UGCCardGroupType.Card_Siege, biz.GetCardCollectCondition(UGCCardGroupType.Card_Siege)));
		totalSet.Add (new CardCollectState(UGCCardGroupType.Card_Trap, biz.GetCardCollectCondition(UGCCardGroupType.Card_Trap)));
		totalSet.Add (new CardCollectState(UGCCardGroupType.Card_Turret, biz.GetCardCollectCondition(UGCCardGroupType.Card_Turret)));
		InitInfo ();
	}
	
	/// <summary>
	/// Moves the head of rearSet to the end of currentSet, and the head of currentSet to preSet.
	/// With seven states and five items, current holds 0–4 and rear holds 5–6; a call returns state
	/// 5 and leaves pre [0], current 1–5, rear [6]. When rearSet is empty, it returns a default
	/// state and changes nothing.
	/// </summary>
	public CardCollectState GetNext()
	{
		CardCollectState _nextState = new CardCollectState();
		if (rearSet.Count > 0) {
			_nextState = rearSet [0];
			rearSet.RemoveAt (0);
			
			currentSet.Add (_nextState);
			
			preSet.Add (currentSet [0]);
			currentSet.RemoveAt (0);
		}
		
		upable = rearSet.Count > 0;
		downable = preSet.Count > 0;
		
		return _nextState;
	}
	
	/// <summary>
	/// Mirror of GetNext: takes the last entry of preSet and pushes the last entry of currentSet to
	/// the front of rearSet.
	/// </summary>
	public CardCollectState GetLast()
	{
		CardCollectState _nextState = new CardCollectState ();
		if (preSet.Count > 0) {
			_nextState = preSet[preSet.Count - 1];
			preSet.RemoveAt (preSet.Count - 1);
			
			currentSet.Insert (0, _nextState);
			
			rearSet.Insert (0,currentSet[currentSet.Count - 1]);
			currentSet.RemoveAt (currentSet.Count - 1);
		}
		
		upable = rearSet.Count > 0;
		downable = preSet.Count > 0;
		
		return _nextState;
	}
	
	public void HideContent()
	{
		content.gameObject.SetActive (false);
		for (int i = 0; i < content.childCount; i++) {
			content.GetChild(i).gameObject.SetActive(false);
		}
	}

	private void InitInfo()
	{
		preSet.Clear ();
		currentSet.Clear ();
		rearSet.Clear ();
		
		content.gameObject.SetActive (true);
		ArrangePositionFromTop ();
		
		// currentSet gets one state per item; if there are more items than states, the extra items
		// are hidden below.
		int length = Mathf.Min (infiniteItemList.Count, totalSet.Count);
		currentSet.AddRange (totalSet.GetRange (0, length));
		if (totalSet.Count > infiniteItemList.Count) {
			rearSet.AddRange (totalSet.GetRange (infiniteItemList.Count, totalSet.Count - infiniteItemList.Count));
		}
		
		upable = rearSet.Count > 0;
		downable = preSet.Count > 0;
		
		UGCCardCollectBonusInfiniteItem element;
		for (int i = 0; i < infiniteItemList.Count; i++) {
			element = infiniteItemList[i] as UGCCardCollectBonusInfiniteItem;
			if (i < currentSet.Count) {
				element.gameObject.SetActive(true);
				element.DisplayContent(currentSet[i].type, currentSet[i].condition);
			} else {
				element.gameObject.SetActive(false);
			}
		}
		
		// The scroll range is total content height minus viewport height, floored at zero:
		// 100-unit items, seven states and a 400-unit viewport give 300. Item 0 is read, so at
		// least one item must exist.
		float itemHeight = this.infiniteItemList[0].mRect.sizeDelta.y;
		this.contentMinY = content.localPosition.y;
		this.contentMaxY = this.contentMinY + Mathf.Clamp((float)itemHeight * totalSet.Count - this.mRectTransform.rect.height , 0, float.MaxValue);
	}
}
