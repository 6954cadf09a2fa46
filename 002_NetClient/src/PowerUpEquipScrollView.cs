/*
 * Keeps a fixed pool of list-item views and a three-part window over a data list: entries already
 * scrolled past, entries currently bound to the pool, and entries still ahead. RefreshContent
 * resets this window to the top and binds the first entries to the pool. GetNextItem and
 * GetLastItem each shift the window by one entry and return the entry that has just come into
 * view. Both refresh the upable and downable flags so the base scroll logic knows which directions
 * still have data. ResetContentState calls UnInit on every pooled item, and OnDestroy runs it
 * after the base cleanup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class PowerUpEquipScrollView : InfiniteScrollRect
{
    //Get外部传来的list
    private List<CombatPowerSecondGuideData> heroEquipList;

    //currentItemList以前的List
    private List<CombatPowerSecondGuideData> preHeroEquipList = new List<CombatPowerSecondGuideData>();
    //当前显示的List
    private List<CombatPowerSecondGuideData> currentHeroEquipList = new List<CombatPowerSecondGuideData>();
    private List<CombatPowerSecondGuideData> rearHeroEquipList = new List<CombatPowerSecondGuideData>();

    /// <summary>
    /// A null list is stored but skips the rebuild, so the pool keeps whatever it showed before.
    /// </summary>
    public void RefreshContent(List<CombatPowerSecondGuideData> _heroEquipList)
    {
        heroEquipList = _heroEquipList;
        if (heroEquipList != null)
        {
            InitHeroEquipInfo();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        ResetContentState();
    }

    //刷新整个滚动条
    private void InitHeroEquipInfo()
    {
        //显示Content
        content.gameObject.SetActive(true);
        //初始化居上
        ArrangePositionFromTop();

        //清空所有列表
        preHeroEquipList.Clear();
        currentHeroEquipList.Clear();
        rearHeroEquipList.Clear();

        //当前能显示的个数
        int currentShowCount = Mathf.Min(infiniteItemList.Count, heroEquipList.Count);
        currentHeroEquipList.AddRange(heroEquipList.GetRange(0, currentShowCount));
        //剩下列表
        if (heroEquipList.Count > infiniteItemList.Count)
        {
            rearHeroEquipList.AddRange(heroEquipList.GetRange(infiniteItemList.Count, heroEquipList.Count - infiniteItemList.Count)); ;
        }

        upable = rearHeroEquipList.Count > 0;
        downable = preHeroEquipList.Count > 0;

        // Every pooled item is assumed to be a Go_PowerUpListItem; those with no matching entry
        // are hidden instead of cleared.
        Go_PowerUpListItem bestItem = null;
        //充值Item
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            bestItem = infiniteItemList[i] as Go_PowerUpListItem;

            if (i < heroEquipList.Count)
            {
                bestItem.gameObject.SetActive(true);
                bestItem.Init(heroEquipList[i]);
            }
            else
            {
                bestItem.gameObject.SetActive(false);
            }
        }

        // Reads the height from the first pooled item, so the pool must not be empty; the scroll
        // range covers the overflow only, e.g. 8 entries of 100 high in a 400-high view give 400
        // extra, and a short list gives 0.
        float itemHeight = infiniteItemList[0].mRect.sizeDelta.y;
        contentMinY = content.localPosition.y;
        contentMaxY = contentMinY + Mathf.Clamp(itemHeight * heroEquipList.Count - mRectTransform.rect.height, 0, float.MaxValue);
    }

    //获取下一个数组(点击list期面的down键调用)
    public CombatPowerSecondGuideData GetNextItem()
    {
        // Returns null when nothing is ahead; otherwise the head of the rear list moves to the
        // tail of the current list, and the current head moves to the tail of the past list.
        CombatPowerSecondGuideData nextDatas = null;
        if (rearHeroEquipList.Count > 0)
        {
            nextDatas = rearHeroEquipList[0];
            rearHeroEquipList.RemoveAt(0);

            currentHeroEquipList.Add(nextDatas);

            preHeroEquipList.Add(currentHeroEquipList[0]);
            currentHeroEquipList.RemoveAt(0);
        }
        upable = rearHeroEquipList.Count > 0;
        downable = preHeroEquipList.Count > 0;


        return nextDatas;
    }

    //获取上一个数组(点击list期面的up键调用)
    public CombatPowerSecondGuideData GetLastItem()
    {
        // Mirror of GetNextItem: the newest past entry is put in front of the current list, and
        // the current tail goes back to the front of the rear list, so the order is kept.
        CombatPowerSecondGuideData previousDatas = null;
        if (preHeroEquipList.Count > 0)
        {
            //取得List中最後一個
            previousDatas = preHeroEquipList[preHeroEquipList.Count - 1];
            preHeroEquipList.RemoveAt(preHeroEquipList.Count - 1);

            currentHeroEquipList.Insert(0, previousDatas);

            rearHeroEquipList.Insert(0, currentHeroEquipList[currentHeroEquipList.Count - 1]);
            currentHeroEquipList.RemoveAt(currentHeroEquipList.Count - 1);
        }
        upable = rearHeroEquipList.Count > 0;
        downable = preHeroEquipList.Count > 0;


        return previousDatas;
    }

    //当删除了某一条数据时，重置该类，主要是为了其Update中关闭响应，防止重复点击引起找不到对象而报错。
    public void ResetContentState()
    {
        // The pool can be null if the component is destroyed before the base class fills it.
        if (infiniteItemList != null)
        {
            Go_PowerUpListItem bestItem = null;
            for (int i = 0; i < infiniteItemList.Count; i++)
            {
                bestItem = infiniteItemList[i] as Go_PowerUpListItem;
                bestItem.UnInit();
            }
        }
    }
}
