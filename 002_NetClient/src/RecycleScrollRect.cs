/*
 * Groups a flat item list into lines of four and feeds those lines to a pool of
 * RecycleInfiniteItem rows. It uses the same windows as the equipment list: lines above, lines
 * shown and lines below. GetNextData and GetLastData slide one line at a time and update upable
 * and downable. Rows pass Biz on to every proxy, so SetCombineBiz should run before equips are
 * shown outside recycle mode.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class OneLineData
{
    public List<ItemStack> lineItemList = new List<ItemStack>();

    public void AddItemStack(ItemStack item)
    {
        lineItemList.Add(item);
    }
}

public class RecycleScrollRect : InfiniteScrollRect
{
    private CombineBiz biz;
    public CombineBiz Biz { get { return biz; } private set { biz = value; } }
    /// <summary>
    /// The number of items packed into each OneLineData.
    /// </summary>
    private const int OneLineNum = 4;

    public void SetCombineBiz(CombineBiz _biz)
    {
        Biz = _biz;
    }

    private List<OneLineData> itemList = new List<OneLineData>();
    private List<OneLineData> curItemList=new List<OneLineData>();
    private List<OneLineData> preItemList=new List<OneLineData>();
    private List<OneLineData> rearItemList=new List<OneLineData>();

    /// <summary>
    /// 刷新列表层
    /// </summary>
    /// <param name="_list"></param>
    public void RefreshItem(List<ItemStack> _list)
    {
        // A null list leaves the previous contents in place. An empty list goes on and hides every
        // row.
        if (_list == null)
            return;

        ArrangePositionFromTop();

        itemList.Clear();
        curItemList.Clear();
        preItemList.Clear();
        rearItemList.Clear();

        GetList(_list);

        // For example, 10 items make 3 lines of 4, 4 and 2. With 5 rows, all three lines are
        // shown, the last two rows are hidden and rearItemList stays empty.
        int curNum = Mathf.Min(itemList.Count, infiniteItemList.Count);
        curItemList.AddRange(itemList.GetRange(0, curNum));
        if (itemList.Count > infiniteItemList.Count)
        {
            rearItemList.AddRange(itemList.GetRange(infiniteItemList.Count, itemList.Count - infiniteItemList.Count));
        }
        upable = rearItemList.Count > 0;
        downable = preItemList.Count > 0;

        RecycleInfiniteItem ri = null;
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            ri = infiniteItemList[i] as RecycleInfiniteItem;
            if (i < curItemList.Count)
            {
                ri.gameObject.SetActive(true);
                ri.SetData(curItemList[i].lineItemList);

            }
            else
            {
                ri.gameObject.SetActive(false);
            }
        }

        float _itemHeight = 0f, _totalHeight = 0f;
        // The first row's height stands for every row, so the row pool must not be empty.
        Rect rect = infiniteItemList[0].mRect.rect;
        _itemHeight = rect.height;
        _totalHeight = _itemHeight * (itemList.Count);
        contentMinY = 0;
        // The range is the line height times the line count, minus the viewport height, and never
        // below 0. For example, height 120, 12 lines and a 600 viewport give 840.
        contentMaxY = Mathf.Max(contentMinY, _totalHeight - mRectTransform.rect.height);
    }

    public OneLineData GetNextData()
    {
        // When no line moves, a fresh empty line is returned instead of null, so the row hides all
        // its proxies.
        OneLineData item = new OneLineData();
        if (rearItemList.Count > 0)
        {
            item = rearItemList[0];
            rearItemList.RemoveAt(0);
            curItemList.Add(item);
            preItemList.Add(curItemList[0]);
            curItemList.RemoveAt(0);
        }
        upable = rearItemList.Count > 0;
        downable = preItemList.Count > 0;
        return item;
    }

    public OneLineData GetLastData()
    {
        OneLineData item = new OneLineData();
        if (preItemList.Count > 0)
        {
            item = preItemList[preItemList.Count - 1];
            preItemList.RemoveAt(preItemList.Count - 1);
            curItemList.Insert(0, item);
            rearItemList.Insert(0, curItemList[curItemList.Count - 1]);
            curItemList.RemoveAt(curItemList.Count - 1);
        }

        upable = rearItemList.Count > 0;
        downable = preItemList.Count > 0;
        return item;
    }

    private void GetList(List<ItemStack> _itemList)
    {
        int cnt = _itemList.Count;
        for (int i = 0; i < cnt; i++)
        {
            // Items 0 to 3 fill the first line, and item 4 starts a new line, because it lands on
            // a multiple of OneLineNum.
            int remainder = i % OneLineNum;
            if (remainder == 0)
            {
                OneLineData onelinedata = new OneLineData();
                itemList.Add(onelinedata);
            }
            itemList[itemList.Count - 1].AddItemStack(_itemList[i]);
        }
    }
}
