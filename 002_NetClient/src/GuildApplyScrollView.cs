/*
 * Shows the biz's guild list through a fixed pool of GuildListGroup items that is reused while
 * scrolling. Entries sit in three lists: pre (scrolled past the top), current (bound to pool
 * items) and rear (not yet shown). GetNextItem and GetLastItem shift one entry between these lists
 * and set upable/downable from whether rear and pre are non-empty. RefreshList rebuilds all three
 * lists from CurguildList, and NextRefreshList appends entries a next-page query added. InitInfo
 * must run before either refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildApplyScrollView : InfiniteScrollRect
{
	private GuildApplyListBiz biz;

	private List<GuildSpecificInfo> guildApplyList = new List<GuildSpecificInfo>();

	private List<GuildSpecificInfo> preGuildApplyList = new List<GuildSpecificInfo>();

	private List<GuildSpecificInfo> currentGuildApplyList = new List<GuildSpecificInfo>();

	private List<GuildSpecificInfo> rearGuildApplyList = new List<GuildSpecificInfo>();

	public GuildApplyListBiz Winbiz()
	{
		return this.biz;
	}

	public void InitInfo(GuildApplyListBiz _biz)
	{
		this.biz = _biz;
	}

	protected override void Start()
	{
		base.Start();
		this.content.gameObject.SetActive(true);
	}

	public void NextRefreshList()
	{
		// Item height comes from the first pool item, so the pool must hold at least one item.
		RectTransform component = this.infiniteItemList[0].GetComponent<RectTransform>();
		float itemHeight = component.sizeDelta.y;
		// The scroll range is total item height minus viewport height plus 80, floored at 0. For
		// example, height 100, 12 entries and viewport 600 give 1200 - 600 + 80 = 680.
		this.contentMaxY = this.contentMinY + Mathf.Clamp(itemHeight * this.biz.CurguildList.Count - this.mRectTransform.rect.height + 80f, 0f, float.MaxValue);
		int newRecommendNum = this.biz.GetNewRecommendNum();
		// The last NewRecommendNum entries count as new: with 20 entries and 10 new, indices 10–19
		// go to rear. GetRange throws if NewRecommendNum exceeds Count.
		this.rearGuildApplyList.AddRange(this.biz.CurguildList.GetRange(this.biz.CurguildList.Count - newRecommendNum, newRecommendNum));
		base.upable = (this.rearGuildApplyList.Count > 0);
		// The pool items are rebound to current, so the visible window stays where the user left
		// it.
		for (int i = 0; i < this.infiniteItemList.Count; i++)
		{
			GuildListGroup guildListGroup = this.infiniteItemList[i] as GuildListGroup;
			if (i < this.currentGuildApplyList.Count)
			{
				guildListGroup.gameObject.SetActive(true);
				guildListGroup.InitInfo(this.currentGuildApplyList[i], this.biz);
			}
			else
			{
				guildListGroup.gameObject.SetActive(false);
			}
		}
		base.ProcessCrossTopBorder();
	}

	public void RefreshList()
	{
		// contentMinY is read from the content position only after ArrangePositionFromTop has run.
		base.ArrangePositionFromTop();
		this.guildApplyList.Clear();
		this.preGuildApplyList.Clear();
		this.currentGuildApplyList.Clear();
		this.guildApplyList.AddRange(this.biz.CurguildList);
		// With 8 pool items and 20 entries, current holds 0–7 and rear holds 8–19. With 5 entries,
		// current holds all five, rear stays empty and 3 pool items are hidden.
		int visibleCount = Mathf.Min(this.infiniteItemList.Count, this.guildApplyList.Count);
		this.currentGuildApplyList.AddRange(this.guildApplyList.GetRange(0, visibleCount));
		this.rearGuildApplyList.Clear();
		if (this.guildApplyList.Count > this.infiniteItemList.Count)
		{
			this.rearGuildApplyList.AddRange(this.guildApplyList.GetRange(this.infiniteItemList.Count, this.guildApplyList.Count - this.infiniteItemList.Count));
		}
		base.upable = (this.rearGuildApplyList.Count > 0);
		// pre was just cleared, so downable is always false after a refresh.
		base.downable = (this.preGuildApplyList.Count > 0);
		RectTransform component = this.infiniteItemList[0].GetComponent<RectTransform>();
		float itemHeight = component.sizeDelta.y;
		this.contentMinY = this.content.localPosition.y;
		this.contentMaxY = this.contentMinY + Mathf.Clamp(itemHeight * this.biz.CurguildList.Count - this.mRectTransform.rect.height + 80f, 0f, float.MaxValue);
		for (int i = 0; i < this.infiniteItemList.Count; i++)
		{
			GuildListGroup guildListGroup = this.infiniteItemList[i] as GuildListGroup;
			if (i < this.guildApplyList.Count)
			{
				guildListGroup.gameObject.SetActive(true);
				guildListGroup.InitInfo(this.guildApplyList[i], this.biz);
			}
			else
			{
				guildListGroup.gameObject.SetActive(false);
			}
		}
	}

	public GuildSpecificInfo GetNextItem()
	{
		// When rear is empty this returns the default value and leaves all lists unchanged.
		GuildSpecificInfo result = default(GuildSpecificInfo);
		if (this.rearGuildApplyList.Count > 0)
		{
			result = this.rearGuildApplyList[0];
			this.rearGuildApplyList.RemoveAt(0);
			this.currentGuildApplyList.Add(result);
			// The head of current moves to pre, so current keeps its size and the window slides
			// down by one entry.
			this.preGuildApplyList.Add(this.currentGuildApplyList[0]);
			this.currentGuildApplyList.RemoveAt(0);
		}
		base.upable = (this.rearGuildApplyList.Count > 0);
		base.downable = (this.preGuildApplyList.Count > 0);
		return result;
	}

	public GuildSpecificInfo GetLastItem()
	{
		GuildSpecificInfo result = default(GuildSpecificInfo);
		if (this.preGuildApplyList.Count > 0)
		{
			result = this.preGuildApplyList[this.preGuildApplyList.Count - 1];
			this.preGuildApplyList.RemoveAt(this.preGuildApplyList.Count - 1);
			this.currentGuildApplyList.Insert(0, result);
			// This mirrors GetNextItem: the last entry of current goes to the front of rear, so
			// the window slides up by one entry.
			this.rearGuildApplyList.Insert(0, this.currentGuildApplyList[this.currentGuildApplyList.Count - 1]);
			this.currentGuildApplyList.RemoveAt(this.currentGuildApplyList.Count - 1);
		}
		base.upable = (this.rearGuildApplyList.Count > 0);
		base.downable = (this.preGuildApplyList.Count > 0);
		return result;
	}
}
