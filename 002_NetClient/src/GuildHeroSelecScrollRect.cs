/*
 * Splits a hero list into rows of five and feeds them to a fixed pool of recycled row items. Rows
 * sit in three ordered lists: preList holds rows scrolled past the top, currentList holds the rows
 * bound to pooled items, and rearList holds rows not yet reached. RefreshContent must run first;
 * it chunks the list, and InitInfo binds the first rows and sets the content's scroll bounds. As
 * items recycle, GetNext and GetLast move one row between the lists and update upable and
 * downable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static HeroModule;
public class GuildHeroSelecScrollRect : InfiniteScrollRect
{
    /// <summary>
    /// Row width; it must match the five GuildHeroSelect slots that each row item builds.
    /// </summary>
    const int OneLineNum = 5;
    private List<HeroHelpGroup> preList = new List<HeroHelpGroup>();
    private List<HeroHelpGroup> currentList = new List<HeroHelpGroup>();
    private List<HeroHelpGroup> rearList = new List<HeroHelpGroup>();
    private List<HeroHelpGroup> itemList;

    

    GuildMutualHelpBiz biz;
    public GuildMutualHelpBiz Biz() {
        return this.biz;
    }
    /// <summary>
    /// A row of up to OneLineNum heroes; the list is created on first Add, so a group that was
    /// never added to keeps HeroIDArray null.
    /// </summary>
    public class HeroHelpGroup
    {
        public List<BoHero> HeroIDArray;

        public void Add(BoHero _itemStack)
        {
            if (HeroIDArray == null)
            {
                HeroIDArray = new List<BoHero>();
            }
            HeroIDArray.Add(_itemStack);
        }
    }

    public void RefreshContent(List<BoHero> _itemStackList, GuildMutualHelpBiz _biz)
    {
        // Null or empty input hides the content and returns before biz or the three lists change.
        if (_itemStackList == null || _itemStackList.Count == 0)
        {
            content.gameObject.SetActive(false);
            return;
        }
        biz = _biz;
        preList.Clear(); 
        currentList.Clear(); 
        rearList.Clear();

        // Example: 12 heroes with quota 5 give three groups of 5, 5 and 2.
        itemList = this.allocItemStack(_itemStackList, OneLineNum);
        InitInfo();
    }

    private List<HeroHelpGroup> allocItemStack(List<BoHero> _itemList, int _quota)
    {
        if (_itemList == null || _itemList.Count == 0) { return null; }
        List<HeroHelpGroup> retValue = new List<HeroHelpGroup>();
        int totalCount = _itemList.Count;
        for (int i = 0; i < totalCount; i++)
        {
            // c is zero at i = 0, 5, 10, which opens a new group; every other hero goes into the
            // last group.
            int c = i % _quota;
            if (c == 0)
            {
                HeroHelpGroup newGroup = new HeroHelpGroup();
                retValue.Add(newGroup);
            }
            retValue[retValue.Count - 1].Add(_itemList[i]);
        }

        return retValue;
    }

    private void InitInfo()
    {
        content.gameObject.SetActive(true);
        ArrangePositionFromTop();
        // Example: 4 pooled items and 6 rows put rows 0 to 3 in currentList and rows 4 and 5 in
        // rearList.
        int currentCount = Mathf.Min(this.infiniteItemList.Count, itemList.Count);
        currentList.AddRange(itemList.GetRange(0, currentCount));
        if (itemList.Count > this.infiniteItemList.Count)
            rearList.AddRange(itemList.GetRange(this.infiniteItemList.Count, itemList.Count - this.infiniteItemList.Count));

        upable = (rearList.Count > 0);
        downable = (preList.Count > 0);

        GuildHeroSelectInfiniteItem iInfiniteItem;
        for (int i = 0; i < this.infiniteItemList.Count; i++)
        {
            iInfiniteItem = this.infiniteItemList[i] as GuildHeroSelectInfiniteItem;

            if (i < currentList.Count)
            {
                iInfiniteItem.gameObject.SetActive(true);
                iInfiniteItem.Init(currentList[i]);
            }
            else
            {
                iInfiniteItem.gameObject.SetActive(false);
            }
        }

        // Reads the first pooled item's height, so at least one pooled item is required. The
        // scroll range is the height of all rows minus the viewport height, clamped at zero so a
        // short list does not scroll; with 100-high rows, 6 rows and a 350-high viewport it is
        // 250.
        float itemHeight = this.infiniteItemList[0].mRect.sizeDelta.y;
        contentMinY = content.localPosition.y;
        contentMaxY = contentMinY + Mathf.Clamp(itemHeight * itemList.Count - mRectTransform.rect.height, 0, float.MaxValue);
    }

    /// <summary>
    /// Slides the window down one row: the first rear row is appended to currentList and the first
    /// current row moves to the end of preList. With no rear rows, nothing moves and a new empty
    /// group is returned.
    /// </summary>
    public HeroHelpGroup GetNext()
    {
        HeroHelpGroup retValue = new HeroHelpGroup();
        if (rearList.Count > 0)
        {
            retValue = rearList[0];
            rearList.RemoveAt(0);

            currentList.Add(retValue);

            preList.Add(currentList[0]);
            currentList.RemoveAt(0);
        }
        upable = (rearList.Count > 0);
        downable = (preList.Count > 0);

        return retValue;
    }

    /// <summary>
    /// Mirror of GetNext: the last preList row is inserted at the front of currentList and the last
    /// current row goes to the front of rearList.
    /// </summary>
    public HeroHelpGroup GetLast()
    {
        HeroHelpGroup retValue = new HeroHelpGroup();
        if (preList.Count > 0)
        {
            retValue = preList[preList.Count - 1];
            preList.RemoveAt(preList.Count - 1);

            currentList.Insert(0, retValue);

            rearList.Insert(0, currentList[currentList.Count - 1]);
            currentList.RemoveAt(currentList.Count - 1);
        }
        upable = (rearList.Count > 0);
        downable = (preList.Count > 0);

        return retValue;
    }
}
