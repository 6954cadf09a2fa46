/*
 * Keeps a scrolling window of hero ids over a fixed pool of rows. The ids are split into three
 * lists: `preHeroList` for ids scrolled past the top, `currentHeroList` for ids on the pooled
 * rows, and `rearGuildHeroList` for ids still below. `RefreshList` rebuilds these lists and the
 * content's scroll limits from `BizHero`'s sorted list. Rows then call `GetNextItem` and
 * `GetLastItem` while they are recycled, which moves one id across the lists. `upable` and
 * `downable` are updated after each change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static HeroModule;

public class UniqueEquipHeroListScrollRect : InfiniteScrollRect
{
    private List<int> heroList = new List<int>();
    private List<int> preHeroList = new List<int>();
    private List<int> currentHeroList = new List<int>();
    private List<int> rearGuildHeroList = new List<int>();

    /// <summary>
    /// The content object is activated on Start so that its rows are shown.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        content.gameObject.SetActive(true);
	}

    public void RefreshList()
    {
        List<int> orginalHeroList = BizHero.SortOriginalHeroList();
        // Runs backwards so RemoveAt does not shift indices still to be checked; only ids in
        // GeneralDefine.HeroListShow are kept.
        for (int i = orginalHeroList.Count - 1; i >= 0; i--)
        {
            if (!GeneralDefine.HeroListShow.Contains(orginalHeroList[i]))
            {
                orginalHeroList.RemoveAt(i);
            }
        }
        ArrangePositionFromTop();
        heroList.Clear();
        preHeroList.Clear();
        currentHeroList.Clear();
        heroList.AddRange(orginalHeroList);
        // For example, with 5 rows and 12 heroes, current receives ids 0 to 4, rear receives ids 5
        // to 11, pre is empty, and upable is true.
        int length = Mathf.Min(infiniteItemList.Count, heroList.Count);
        currentHeroList.AddRange(heroList.GetRange(0, length));
        rearGuildHeroList.Clear();
        if (heroList.Count > infiniteItemList.Count)
        {
            rearGuildHeroList.AddRange(heroList.GetRange(infiniteItemList.Count, heroList.Count - infiniteItemList.Count));
        }
        upable = rearGuildHeroList.Count > 0;
        downable = preHeroList.Count > 0;

        // Caculate the content's min y and max y.
        float childHeight = infiniteItemList[0].GetComponent<RectTransform>().sizeDelta.y;
        contentMinY = content.localPosition.y;
        // The first pooled row's height is read, so at least one row is needed. For example, with
        // a height of 100, 12 heroes and a 450-high viewport, the range is 1200 - 450 = 750. The
        // clamp keeps it at 0 when all rows fit.
        contentMaxY = contentMinY + Mathf.Clamp(childHeight * orginalHeroList.Count - mRectTransform.rect.height, 0, float.MaxValue);
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            UniqueEquipHeroListInfin item = infiniteItemList[i] as UniqueEquipHeroListInfin;
            // Rows beyond the number of heroes are hidden.
            if (i < heroList.Count)
            {
                item.gameObject.SetActive(true);
                item.InitInfo(heroList[i]);
            }
            else
                item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Moves the first rear id to the end of current and the first current id to the end of pre.
    /// For example, with current [a,b,c] and rear [d,e], it returns d, leaving current [b,c,d], pre
    /// [a] and rear [e]. It returns 0 and changes nothing when rear is empty.
    /// </summary>
    public int GetNextItem()
    {
        int tempTab = 0;
        if (rearGuildHeroList.Count > 0)
        {
            tempTab = rearGuildHeroList[0];
            rearGuildHeroList.RemoveAt(0);
            currentHeroList.Add(tempTab);
            preHeroList.Add(currentHeroList[0]);
            currentHeroList.RemoveAt(0);
        }        
        upable = rearGuildHeroList.Count > 0;
        downable = preHeroList.Count > 0;
        return tempTab;
    }

    /// <summary>
    /// The mirror of GetNextItem: the last pre id goes to the front of current, and the last
    /// current id goes to the front of rear.
    /// </summary>
    public int GetLastItem()
    {
        int tempTab = 0;
        if (preHeroList.Count > 0)
        {
            tempTab = preHeroList[preHeroList.Count - 1];
            preHeroList.RemoveAt(preHeroList.Count - 1);
            currentHeroList.Insert(0, tempTab);
            rearGuildHeroList.Insert(0, currentHeroList[currentHeroList.Count - 1]);
            currentHeroList.RemoveAt(currentHeroList.Count - 1);
        }        
        upable = rearGuildHeroList.Count > 0;
        downable = preHeroList.Count > 0;
        return tempTab;
    }
}
