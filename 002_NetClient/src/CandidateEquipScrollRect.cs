/*
 * Drives a recycled vertical list of hero equipment. The full data is split into three ordered
 * windows: items above the visible slots, items in them and items below, which together keep the
 * source order. RefreshContent fills the slots from the top and sets the range of the content's Y
 * position. GetNextItem and GetLastItem each shift one item across the windows per call and update
 * the upable/downable flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Mask))]
[RequireComponent(typeof(CanvasRenderer))]
public class CandidateEquipScrollRect : InfiniteScrollRect
{
	private List<HeroEquip> heroEquipList;  //所有数据
	private List<HeroEquip> preHeroEquipList = new List<HeroEquip>();  //上方数据
	private List<HeroEquip> currentHeroEquipList = new List<HeroEquip>();  //在显示范围内数据
	private List<HeroEquip> rearHeroEquipList = new List<HeroEquip>();  //下方数据

    public void RefreshContent(List<HeroEquip> _heroEquipList)
    {
        heroEquipList = _heroEquipList;
        // The three windows are emptied before refilling, so items from a previous list never
        // carry over.
        preHeroEquipList.Clear();
        currentHeroEquipList.Clear();
        rearHeroEquipList.Clear();
        // A null or empty list clears the windows and hides the content.
        if (heroEquipList == null || heroEquipList.Count < 1)
        {
            upable = false;
            downable = false;
            content.gameObject.SetActive(false);
            return;
        }

        InitHeroEquipInfo();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        ResetContentState();
    }

    private void InitHeroEquipInfo()
    {
        // 第一种更新方式，顶部排列
        content.gameObject.SetActive(true);
        ArrangePositionFromTop();

        // The visible count is the smaller of the slot count and the item count. With 4 slots and
        // 10 items, items 0–3 are in view and 4–9 are below, so upable is true and downable is
        // false. With 2 items both flags end false.
        int dataNum = Mathf.Min(infiniteItemList.Count, heroEquipList.Count);
        //在显示范围内的数据
        currentHeroEquipList.AddRange(heroEquipList.GetRange(0, dataNum));
        //在显示范围下方的数据
        if (heroEquipList.Count > infiniteItemList.Count)
        {
            rearHeroEquipList.AddRange(heroEquipList.GetRange(infiniteItemList.Count, heroEquipList.Count - infiniteItemList.Count));
        }
        upable = rearHeroEquipList.Count > 0;
        downable = preHeroEquipList.Count > 0;

        CandidateEquipControl heroControl = null;
        // Slots past the data count are hidden, so a short list shows no stale entries.
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            heroControl = infiniteItemList[i] as CandidateEquipControl;
            if(i < heroEquipList.Count)
            {
                heroControl.gameObject.SetActive(true);
                heroControl.Init(heroEquipList[i]);
            }
            else
            {
                infiniteItemList[i].gameObject.SetActive(false);
            }
        }
        // content的取值范围
        float unitHeight = ((RectTransform)infiniteItemList[0].GetComponent<RectTransform>()).sizeDelta.y;
        contentMinY = content.localPosition.y;
        // The scroll range is the total item height minus the viewport height, floored at 0. It
        // uses the first slot's height, so all slots are taken to be equally tall. For example, 10
        // items of 100 in a 350-high view give 650, while 3 items give 0 and the list cannot
        // scroll.
        contentMaxY = contentMinY + Mathf.Clamp(unitHeight * heroEquipList.Count - mRectTransform.rect.height, 0, float.MaxValue);
    }

	public HeroEquip GetNextItem()
	{
		HeroEquip heroEquip = null;
		// Moves the first item below into view and pushes the first visible item above, keeping
		// the visible count fixed. For example, visible items 0–3 become 1–4 with item 0 above,
		// and item 4 is returned. Returns null when nothing is below.
		if (rearHeroEquipList.Count > 0)
		{
            heroEquip = rearHeroEquipList[0];
			rearHeroEquipList.RemoveAt(0);
            currentHeroEquipList.Add(heroEquip);
			preHeroEquipList.Add(currentHeroEquipList[0]);
			currentHeroEquipList.RemoveAt(0);
		}
		upable = rearHeroEquipList.Count > 0;
		downable = preHeroEquipList.Count > 0;
		return heroEquip;
	}

	public HeroEquip GetLastItem()
	{
		HeroEquip heroEquip = null;
		// Mirrors GetNextItem: the last item above enters at the top of the view, and the last
		// visible item moves to the front of the list below. Returns null when nothing is above.
		if (preHeroEquipList.Count > 0)
		{
			heroEquip = preHeroEquipList[preHeroEquipList.Count - 1];
			preHeroEquipList.RemoveAt(preHeroEquipList.Count - 1);
			currentHeroEquipList.Insert(0, heroEquip);
			rearHeroEquipList.Insert(0, currentHeroEquipList[currentHeroEquipList.Count - 1]);
			currentHeroEquipList.RemoveAt(currentHeroEquipList.Count - 1);
		}
        upable = rearHeroEquipList.Count > 0;
        downable = preHeroEquipList.Count > 0;
        return heroEquip;
	}

    public void ResetContentState()
    {
        // Each slot is treated as a CandidateEquipControl and UnInit-ed; OnDestroy also runs this.
        if (infiniteItemList != null)
        {
            CandidateEquipControl item = null;
            for (int i = 0; i < infiniteItemList.Count; i++)
            {
                item = infiniteItemList[i] as CandidateEquipControl;
                item.UnInit();
            }
        }
    }
}
