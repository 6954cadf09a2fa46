/*
 * Feeds a fixed pool of boss-invasion row slots from a longer progress list by keeping the list
 * split into three windows: items scrolled past above, items currently shown, and items still
 * below. RefreshContent must run first to fill the slots and set up the windows. GetNextItem and
 * GetLastItem then shift one item across the window boundaries at a time and update the inherited
 * upable and downable flags from what remains on each side.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class BossInvadeInfoScrollView : InfiniteScrollRect {
    private List<BIProgress> dataList;
    Go_BossAttackInfoItem[] itemSlotArray;
    BossInvadeInfoWin parent;
    List<BIProgress> predataList = new List<BIProgress>();
    List<BIProgress> currentdataList = new List<BIProgress>();
    List<BIProgress> reardataList = new List<BIProgress>();

    /// <summary>
    /// Example: 5 slots and 8 items give current = items 0–4, rear = items 5–7 and an empty pre
    /// list, so upable is true and downable false. A null list returns before anything changes, and
    /// the parent window is only taken on the first call.
    /// </summary>
    public void RefreshContent(List<BIProgress> _list, BossInvadeInfoWin _parent) {
        dataList = _list;
        if (dataList == null) return;
        if (parent == null) parent = _parent;
        content.gameObject.SetActive(true);
        itemSlotArray = content.GetComponentsInChildren<Go_BossAttackInfoItem>(true);
        predataList.Clear();
        currentdataList.Clear();
        int count = Mathf.Min(itemSlotArray.Length, dataList.Count);
        currentdataList.AddRange(dataList.GetRange(0, count));
        reardataList.Clear();
        if (dataList.Count > itemSlotArray.Length)
        {
            reardataList.AddRange(dataList.GetRange(itemSlotArray.Length, dataList.Count - itemSlotArray.Length));
        }
        upable = reardataList.Count > 0;
        downable = predataList.Count > 0;
        InitdataInfo();
    }

    /// <summary>
    /// Rows past the data length are hidden. contentMaxY adds how far all rows overflow the
    /// viewport: 8 rows of 100 in a 300-high view give 500, while a list that fits is clamped to 0,
    /// so the content cannot move. The height of slot 0 stands for every row.
    /// </summary>
    private void InitdataInfo()
    {
        content.gameObject.SetActive(true);
        for (int i = 0; i < itemSlotArray.Length; i++)
        {
            if (i < dataList.Count)
            {
                itemSlotArray[i].gameObject.SetActive(true);
                itemSlotArray[i].Init(dataList[i], parent);
                ArrangePositionFromTop();
            }
            else
            {
                itemSlotArray[i].gameObject.SetActive(false);
            }
        }
        float itemGridY = itemSlotArray[0].GetComponent<RectTransform>().sizeDelta.y;
        contentMinY = content.transform.localPosition.y;
        contentMaxY = contentMinY + Mathf.Clamp(itemGridY * dataList.Count - mRectTransform.rect.height, 0, float.MaxValue);
    }

    
    /// <summary>
    /// Moves the first rear item to the end of the shown window and the first shown item onto the
    /// pre list, then returns the moved-in item. With nothing below, it returns a new empty
    /// BIProgress and leaves the lists as they were.
    /// </summary>
    public BIProgress GetNextItem()
    {
        BIProgress branner = new BIProgress();
        if (reardataList.Count > 0)
        {
            branner = reardataList[0];
            reardataList.RemoveAt(0);
            currentdataList.Add(branner);
            predataList.Add(currentdataList[0]);
            currentdataList.RemoveAt(0);
        }
        upable = reardataList.Count > 0;
        downable = predataList.Count > 0;
        return branner;
    }
    
    /// <summary>
    /// Mirror of GetNextItem: the last pre item is inserted at the front of the shown window, and
    /// the shown window's last item goes to the front of rear, so the overall order across pre,
    /// current and rear stays the same.
    /// </summary>
    public BIProgress GetLastItem()
    {
        BIProgress branner = new BIProgress();
        if (predataList.Count > 0)
        {
            branner = predataList[predataList.Count-1];
            predataList.RemoveAt(predataList.Count - 1);
            currentdataList.Insert(0, branner);
            reardataList.Insert(0, currentdataList[currentdataList.Count-1]);
            currentdataList.RemoveAt(currentdataList.Count - 1);
        }
        upable = reardataList.Count > 0;
        downable = predataList.Count > 0;
        return branner;
    }
}
