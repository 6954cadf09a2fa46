/*
 * Feeds rank rows to a scroll rect that reuses a fixed set of item slots. RefreshContent splits
 * the data into three ordered lists: rows already scrolled past, rows in the slots, and rows still
 * to come. GetNextItem and GetLastItem shift one row between these lists and update the inherited
 * upable and downable flags. InitdataInfo fills the slots and sets the content's scroll range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BossInvadeRankScrollView : InfiniteScrollRect
{
    private List<BossAttackRankPlayerData> dataList;
    private Go_BossAttackRankListItem[] itemSlotArray;

    private List<BossAttackRankPlayerData> predataList = new List<BossAttackRankPlayerData>();
    private List<BossAttackRankPlayerData> currentdataList = new List<BossAttackRankPlayerData>();
    private List<BossAttackRankPlayerData> reardataList = new List<BossAttackRankPlayerData>();

    /// <summary>
    /// Rebuilds the three lists from the new data. With 10 rows and 6 slots, current holds rows 0
    /// to 5, rear holds rows 6 to 9 and pre is empty, so upable is true and downable is false. A
    /// null list returns without touching the slots.
    /// </summary>
    public void RefreshContent(List<BossAttackRankPlayerData> _list)
    {
        dataList = _list;
        if (dataList == null) return;

        content.gameObject.SetActive(true);

        itemSlotArray = content.GetComponentsInChildren<Go_BossAttackRankListItem>(true);

        predataList.Clear();

        currentdataList.Clear();
        int curNum = Mathf.Min(itemSlotArray.Length, dataList.Count);
        currentdataList.AddRange(dataList.GetRange(0, curNum));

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
    /// Shows one slot per row and hides the rest. It then sets the scroll range to row count times
    /// slot height minus viewport height, floored at 0: 10 rows of 100 in a 450 viewport give 550,
    /// and 3 rows give 0. Every row uses the first slot's height, so at least one slot must exist.
    /// </summary>
    private void InitdataInfo()
    {

        //进入时设置滑动区域第一个为滚动显示物体集合的第一个物体   
        content.gameObject.SetActive(true);
        for (int i = 0; i < itemSlotArray.Length; i++)
        {
            if (i < dataList.Count)
            {
                itemSlotArray[i].gameObject.SetActive(true);
                itemSlotArray[i].Init(dataList[i]);
                ArrangePositionFromTop();
            }
            else
            {
                itemSlotArray[i].gameObject.SetActive(false);
            }
        }
        float itemHight = itemSlotArray[0].GetComponent<RectTransform>().sizeDelta.y;
        contentMinY = content.localPosition.y;
        contentMaxY =contentMinY + Mathf.Clamp(itemHight * dataList.Count- mRectTransform.rect.height,0,float.MaxValue);
    }

    #region Arrange

    /// <summary>
    /// Moves the first upcoming row to the end of the visible set and the first visible row onto
    /// the end of pre, then returns the new row. From the state above it returns row 6 and leaves
    /// rows 1 to 6 visible. When rear is empty it returns null and changes nothing.
    /// </summary>
    public BossAttackRankPlayerData GetNextItem()
    {
        BossAttackRankPlayerData result = null;

        if (reardataList.Count > 0)
        {
            //上滚动物品信息重新排队   
            result = reardataList[0];
            reardataList.RemoveAt(0);
            currentdataList.Add(result);

            predataList.Add(currentdataList[0]);
            currentdataList.RemoveAt(0);
        }

        upable = reardataList.Count > 0;
        downable = predataList.Count > 0;

        return result;
    }

    /// <summary>
    /// Mirrors GetNextItem: the last passed row returns to the front of the visible set and the
    /// last visible row goes back to the front of rear. It returns null when pre is empty.
    /// </summary>
    public BossAttackRankPlayerData GetLastItem()
    {
        BossAttackRankPlayerData result = null;

        if (predataList.Count > 0)
        {
            //下滚动物品信息重新排队   
            result = predataList[predataList.Count - 1];
            predataList.RemoveAt(predataList.Count - 1);
            currentdataList.Insert(0, result);

            reardataList.Insert(0, currentdataList[currentdataList.Count - 1]);
            currentdataList.RemoveAt(currentdataList.Count - 1);
        }

        upable = reardataList.Count > 0;
        downable = predataList.Count > 0;

        return result;
    }

    #endregion

}
