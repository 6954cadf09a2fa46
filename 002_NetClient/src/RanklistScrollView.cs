/*
 * Drives an infinite scroll rect over the arena rank list by splitting its entries into three
 * lists. Pre holds the entries scrolled past above, current holds those shown by the pooled item
 * views, and rear holds those still below. InitInfo has to set the biz before Start runs, because
 * Start reads its list. Start fills the views and sets the content scroll range. GetNextItem and
 * GetLastItem each move one entry across the window edge and update upable and downable.
 */
using System.Collections.Generic;
using UnityEngine;

public class RanklistScrollView : InfiniteScrollRect
{
   AsyncArenaRankBiz rankBiz;
   

    /// <summary>
    /// The full list as taken from the biz; the other three lists are slices of it.
    /// </summary>
    List<RankInfo> heroEquipList = new List<RankInfo>();
    List<RankInfo> preHeroEquipList = new List<RankInfo>();
    List<RankInfo> currentHeroEquipList = new List<RankInfo>();
    List<RankInfo> rearHeroEquipList = new List<RankInfo>();

    protected override void Start()
    {
        heroEquipList = rankBiz.rankInfoList;
        ArrangePositionFromTop();
        content.gameObject.SetActive(true);
        preHeroEquipList.Clear();

        currentHeroEquipList.Clear();
        // With 8 views and 20 entries, current gets entries 0 to 7 and rear gets 8 to 19. With 5
        // entries, current gets all 5, rear stays empty, and views 5 to 7 are hidden below.
        int itemCount = Mathf.Min(infiniteItemList.Count, heroEquipList.Count);
        currentHeroEquipList.AddRange(heroEquipList.GetRange(0, itemCount));

        rearHeroEquipList.Clear();
        if (heroEquipList.Count > infiniteItemList.Count)
        {
            rearHeroEquipList.AddRange(heroEquipList.GetRange(infiniteItemList.Count, heroEquipList.Count - infiniteItemList.Count));
        }

        // upable means entries remain below and downable means entries were scrolled past above.
        upable = rearHeroEquipList.Count > 0;
        downable = preHeroEquipList.Count > 0;
       
        // The first view's height is used for every row, so Start needs at least one pooled view.
        float itemHeight = infiniteItemList[0].GetComponent<RectTransform>().sizeDelta.y;
        contentMinY = content.localPosition.y;
        // The range is total list height minus viewport height, clamped at 0 so that a list
        // shorter than the viewport cannot scroll. For example, 20 rows of 100 in a 600-high
        // viewport give a range of 1400.
        contentMaxY = contentMinY + Mathf.Clamp(itemHeight * rankBiz.RanklistCount - mRectTransform.rect.height, 0, float.MaxValue);

        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            RankGroup group = infiniteItemList[i] as RankGroup;
            if (i < heroEquipList.Count)
            {
               
                group.gameObject.SetActive(true);
                group.InitInfo(heroEquipList[i]);
            }
            else
            {
                group.gameObject.SetActive(false);
            }
        }
    }

    public AsyncArenaRankBiz Biz
    {
        get { return rankBiz; }
    }

   public void InitInfo(AsyncArenaRankBiz _rankBiz)
    {
        rankBiz = _rankBiz;
    }
   

    /// <summary>
    /// Moves the first rear entry to the end of current and the first current entry to the end of
    /// pre, so current keeps its size. Returns the entry for the reused view, or null when nothing
    /// remains below.
    /// </summary>
    public RankInfo GetNextItem()
    {
        RankInfo rankItem = null;
        if (rearHeroEquipList.Count > 0)
        {
            rankItem = rearHeroEquipList[0];
            rearHeroEquipList.RemoveAt(0);
            currentHeroEquipList.Add(rankItem);
            preHeroEquipList.Add(currentHeroEquipList[0]);
            currentHeroEquipList.RemoveAt(0);
        }
        upable = rearHeroEquipList.Count > 0;
        downable = preHeroEquipList.Count > 0;
        return rankItem;
    }

    /// <summary>
    /// The mirror of GetNextItem: the last pre entry goes to the front of current, and the last
    /// current entry goes to the front of rear. Returns null when nothing remains above.
    /// </summary>
    public RankInfo GetLastItem()
    {
        RankInfo rankItem = null;
        if (preHeroEquipList.Count > 0)
        {
            rankItem = preHeroEquipList[preHeroEquipList.Count - 1];
            preHeroEquipList.RemoveAt(preHeroEquipList.Count - 1);
            currentHeroEquipList.Insert(0, rankItem);
            rearHeroEquipList.Insert(0, currentHeroEquipList[currentHeroEquipList.Count - 1]);
            currentHeroEquipList.RemoveAt(currentHeroEquipList.Count - 1);
        }
        upable = rearHeroEquipList.Count > 0;
        downable = preHeroEquipList.Count > 0;
        return rankItem;
    }

}
