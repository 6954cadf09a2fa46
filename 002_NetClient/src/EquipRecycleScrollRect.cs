/*
 * Feeds a list of equipment stacks into a fixed pool of reusable rows. The list is split into
 * three windows: preSet holds entries scrolled past above, currentSet holds the entries the rows
 * show, and rearSet holds entries still below. GetNext and GetLast move one entry between these
 * windows each time a row wraps. They also update upable and downable, so the base scroll rect
 * knows whether it can keep scrolling. RefreshContent must run before scrolling so that the
 * windows exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipRecycleScrollRect : InfiniteScrollRect 
{
    private List<ItemStack> preSet = new List<ItemStack>();
    private List<ItemStack> currentSet = new List<ItemStack>();
    private List<ItemStack> rearSet = new List<ItemStack>();
    /// <summary>
    /// Holds the caller's list reference itself, not a copy of the list.
    /// </summary>
    private List<ItemStack> totalSet;

    public void RefreshContent(List<ItemStack> _heroEquipSet)
    {
        totalSet = _heroEquipSet;

        // A null or empty list hides the content and leaves the old windows untouched.
        if (totalSet == null || totalSet.Count < 1 )
        {
            content.gameObject.SetActive(false);
            return;
        }
        content.gameObject.SetActive(true);

        InitList();
    }

    public HeroEquip GetNext()
    {
        ItemStack equip = null;
        // Moves the first entry of rearSet to the end of currentSet and moves the oldest current
        // entry to preSet, so currentSet keeps the same size as the row pool. When rearSet is
        // empty the method returns null.
        if (rearSet.Count > 0)
        {
            equip = rearSet[0];
            rearSet.RemoveAt(0);
            currentSet.Add(equip);
            preSet.Add(currentSet[0]);
            currentSet.RemoveAt(0);
        }
        upable = rearSet.Count > 0;
        downable = preSet.Count > 0;

        // Stacks that are not HeroEquip come back as null.
        return equip as HeroEquip;
    }

    public HeroEquip GetLast()
    {
        ItemStack equip = null;
        if (preSet.Count > 0)
        {
            // This is the mirror of GetNext: the newest entry in preSet goes to the front of
            // currentSet, and the last current entry goes to the front of rearSet.
            equip = preSet[preSet.Count - 1];
            preSet.RemoveAt(preSet.Count - 1);
            currentSet.Insert(0, equip);
            rearSet.Insert(0, currentSet[currentSet.Count - 1]);
            currentSet.RemoveAt(currentSet.Count - 1);
        }

        upable = rearSet.Count > 0;
        downable = preSet.Count > 0;

        return equip as HeroEquip;
    }

    public void HideContent()
    {
        content.gameObject.SetActive(false);
        for(int i=0; i<content.childCount; i++)
        {
            content.GetChild(i).gameObject.SetActive(false);
        }
    }

    private void InitList()
    {
        ArrangePositionFromTop();

        preSet.Clear();
        currentSet.Clear();
        rearSet.Clear();

        // For example, with 6 rows and 20 equips, currentSet gets entries 0 to 5 and rearSet gets
        // 6 to 19. With 3 equips, currentSet gets 3 entries, rearSet stays empty and rows 3 to 5
        // are hidden.
        int curNum = Mathf.Min(infiniteItemList.Count, totalSet.Count);
        currentSet.AddRange(totalSet.GetRange(0, curNum));
        if (totalSet.Count > infiniteItemList.Count)
        {
            rearSet.AddRange(totalSet.GetRange(infiniteItemList.Count, totalSet.Count - infiniteItemList.Count));
        }
        upable = rearSet.Count > 0;
        downable = preSet.Count > 0;

        EquipRecycleInfiniteItem equipInfiniteItem;
        for (int i=0 ; i< infiniteItemList.Count;i++)
        {
            equipInfiniteItem = infiniteItemList[i] as EquipRecycleInfiniteItem;
            if (i < currentSet.Count)
            {
                equipInfiniteItem.gameObject.SetActive(true);
                equipInfiniteItem.DisplayEquip(currentSet[i] as HeroEquip);
            }
            else
            {
                equipInfiniteItem.gameObject.SetActive(false);
            }
        }

        float itemHight = infiniteItemList[0].mRect.sizeDelta.y;
        contentMinY = content.localPosition.y;
        // The scroll range is the item height times the item count, minus the viewport height,
        // never below 0. For example, height 100, 20 items and a 500 viewport give a range of 1500
        // above contentMinY.
        contentMaxY = contentMinY + Mathf.Clamp(itemHight * totalSet.Count - mRectTransform.rect.height, 0, float.MaxValue);
    }

}
