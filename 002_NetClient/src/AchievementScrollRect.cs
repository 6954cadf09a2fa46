/*
 * Feeds a fixed pool of recycled AchievementInfiniteItem views from a longer list of achievement
 * ids. It splits the ids into three windows: preList above the view, currentList shown in the
 * items and rearList below. RefreshContent resets the windows and starts Co_InitInfo, which fills
 * the first items and sets the scroll bounds. GetNext and GetLast then shift one id between
 * windows as the view scrolls, keeping upable and downable in step.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class AchievementScrollRect : InfiniteScrollRect
{
    private AchievementBiz biz;
    private List<int> achievementList;

    private List<int> preList = new List<int>();
    private List<int> currentList = new List<int>();
    private List<int> rearList = new List<int>();

    public void RefreshContent(AchievementBiz _biz, List<int> _achievementList)
    {
        biz = _biz;
        achievementList = _achievementList;

        // Null or empty input only hides the content and leaves the three windows as they were.
        if (achievementList == null || achievementList.Count < 1)
        {
            content.gameObject.SetActive(false);
            return;
        }

        preList.Clear();
        currentList.Clear();
        rearList.Clear();

        StartCoroutine(Co_InitInfo());
    }

    //---------------------------
    public int GetNext()
    {
        // Moves the first rear id to the end of the shown window and the first shown id onto
        // preList, keeping the window size; returns the new id, or 0 when rearList is empty.
        int index = 0;
        if (rearList.Count > 0)
        {
            index = rearList[0];
            rearList.RemoveAt(0);
            currentList.Add(index);

            preList.Add(currentList[0]);
            currentList.RemoveAt(0);
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;
        return index;
    }

    public int GetLast()
    {
        int index = 0;
        // Mirror of GetNext, moving ids back from preList; returns 0 when preList is empty.
        if (preList.Count > 0)
        {
            index = preList[preList.Count - 1];
            preList.RemoveAt(preList.Count - 1);
            currentList.Insert(0, index);

            rearList.Insert(0, currentList[currentList.Count - 1]);
            currentList.RemoveAt(currentList.Count - 1);
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;
        return index;
    }
    public void HideContent()
    {
        content.gameObject.SetActive(false);
        for (int i = 0; i < content.childCount; i++)
        {
            content.GetChild(i).gameObject.SetActive(false);
        }
    }
    private IEnumerator Co_InitInfo()
    {
        content.gameObject.SetActive(true);
        ArrangePositionFromTop();

        int visibleCount = Mathf.Min(infiniteItemList.Count, achievementList.Count);
        currentList.AddRange(achievementList.GetRange(0, visibleCount));

        if (achievementList.Count > infiniteItemList.Count)
        {
            rearList.AddRange(achievementList.GetRange(infiniteItemList.Count, achievementList.Count - infiniteItemList.Count));
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        AchievementInfiniteItem item;
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            item = infiniteItemList[i] as AchievementInfiniteItem;
            item.Init(biz);

            if (i < currentList.Count)
            {
                item.gameObject.SetActive(true);
                item.SetContent(currentList[i]);
                // One visible item is filled per frame, so the scroll bounds below are set only
                // after all visible items are done.
                yield return null;
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }
        float itemHeight = infiniteItemList[0].mRect.sizeDelta.y;
        contentMinY = content.localPosition.y;
        // The scroll range is the total item height beyond the viewport and is never negative: 10
        // ids of height 100 in a 450-high view give contentMaxY = contentMinY + 550.
        contentMaxY = contentMinY + Mathf.Clamp(itemHeight * achievementList.Count - mRectTransform.rect.height, 0, float.MaxValue);
    }
}
