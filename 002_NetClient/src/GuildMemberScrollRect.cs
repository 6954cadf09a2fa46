/*
 * Keeps a fixed pool of member item views over a longer list of member ids by splitting the ids
 * into three queues: those scrolled past, those currently shown and those not yet reached.
 * RefreshContent resets the queues and fills the pool, and GetNext and GetLast slide the window
 * one id at a time, updating the upable and downable scroll flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuildMemberScrollRect : InfiniteScrollRect
{
	List<int> memberList;
	GuildBaseInfoBiz biz;

	/// <summary>
	/// The ids scrolled past; the most recent one is last.
	/// </summary>
	List<int> preList = new List<int>();
	List<int> currentList = new List<int>();
	List<int> rearList = new List<int>();
	public GuildMemberScrollRect():base(){}

	public void RefreshContent(GuildBaseInfoBiz _biz,List<int> _memberList)
	{
		biz = _biz;
		memberList = _memberList;
		if(memberList == null||memberList.Count<1)
		{
			content.gameObject.SetActive(false);
			return;
		}
		preList.Clear();
		currentList.Clear();
		// Clearing is needed because InitInfo appends to these lists.
		rearList.Clear();
		InitInfo();
	}

	public void Dispose()
	{
		GuildMemberInfiniteItem reItem = null;
		if (infiniteItemList != null) {
			for(int i = 0;i< infiniteItemList.Count;i++)
			{
				reItem = infiniteItemList[i] as GuildMemberInfiniteItem;
				reItem.Dispose();
				reItem.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Moves the front of rearList into the window and pushes the window's first id onto preList.
	/// Returns 0 when rearList is empty.
	/// </summary>
	public int GetNext()
	{
		int i = 0;
		if(rearList.Count>0)
		{
			i = rearList[0];
			rearList.RemoveAt(0);
			currentList.Add(i);
			preList.Add(currentList[0]);
			currentList.RemoveAt(0);
		}
		upable = rearList.Count>0;
		downable = preList.Count>0;
		return i;
	}

	/// <summary>
	/// Mirrors GetNext: reinserts preList's last id at the front and moves the window's last id to
	/// the front of rearList.
	/// </summary>
	public int GetLast()
	{
		int i = 0;
		if(preList.Count>0)
		{
			i = preList[preList.Count-1];
			preList.RemoveAt(preList.Count-1);
			currentList.Insert(0,i);
			rearList.Insert(0,currentList[currentList.Count-1]);
			currentList.RemoveAt(currentList.Count-1);
		}
		upable = rearList.Count>0;
		downable = preList.Count>0;
		return i;
	}

	void InitInfo()
	{
		content.gameObject.SetActive(true);
		ArrangePositionFromTop();
		int rIndex = Mathf.Min(infiniteItemList.Count,memberList.Count);
		currentList.AddRange(memberList.GetRange(0,rIndex));
		if(memberList.Count > infiniteItemList.Count)
		{
			rearList.AddRange(memberList.GetRange(infiniteItemList.Count,memberList.Count-infiniteItemList.Count));
		}
		upable = rearList.Count>0;
		downable = preList.Count>0;
		GuildMemberInfiniteItem item = null;
		for (int i =0; i < infiniteItemList.Count; i++) {
			item = infiniteItemList[i] as GuildMemberInfiniteItem;
			if(i< memberList.Count)
			{
				item.gameObject.SetActive(true);
				item.SetContent(biz,biz.GetGuildMember(memberList[i]));
			}else{
				item.gameObject.SetActive(false);
			}
		}
		float itemHeight = infiniteItemList[0].mRect.sizeDelta.y;
		contentMinY = content.transform.localPosition.y;
		// With item height 100, 12 members and a 500-high viewport, the scroll range is 1200 - 500
		// = 700. A shorter list clamps to 0.
		contentMaxY = contentMinY + Mathf.Clamp(itemHeight*memberList.Count - mRectTransform.rect.height , 0 ,float.MaxValue);
	}
}
