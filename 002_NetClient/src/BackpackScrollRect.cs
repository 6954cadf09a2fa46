/*
 * Turns a flat list of item stacks into rows of four and shows them through a fixed pool of reused
 * row views from the base scroll rect. RefreshContent builds the rows, selects the first stack,
 * and starts a coroutine that fills the pool and sets the content's vertical scroll limits. Three
 * lists act as a sliding window over the rows: rows above the pool, rows bound to it, and rows
 * below. GetNext and GetLast shift that window by one row and keep the upable and downable flags
 * in step with it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BackpackScrollRect : InfiniteScrollRect
{
	const int OneLineNum = 4;
    const int VisableRow = 5;

    /// <summary>
    /// One row of the grid. Its list stays null until the first Add, so a group that GetNext or
    /// GetLast returns when nothing can shift has a null list.
    /// </summary>
    public class ItemStackGroup
    {
        public List<ItemStack> itemStackList;

        public void Add(ItemStack _itemStack)
        {
            if (itemStackList==null) {
                itemStackList = new List<ItemStack>();
            }
            itemStackList.Add(_itemStack);
        }
    }

	public RectTransform SelectedTip;

    /// <summary>
    /// Rows scrolled past above the pool, in order. The last entry is the row just above the first
    /// visible one.
    /// </summary>
    List<ItemStackGroup> preList = new List<ItemStackGroup>();
    /// <summary>
    /// Rows bound to the pool, one per pooled view. Its size does not change after initialization,
    /// because every shift adds one row and removes one.
    /// </summary>
    List<ItemStackGroup> currentList = new List<ItemStackGroup>();
    List<ItemStackGroup> rearList = new List<ItemStackGroup>();

    List<ItemStackGroup> itemList;

    /// <summary>
    /// 刷新布局
    /// </summary>
    public void RefreshContent(List<ItemStack> _itemStackList)
    {
        // A null or empty list only hides the content, leaving the previous rows and selection as
        // they were.
        if (_itemStackList==null || _itemStackList.Count==0) {
            content.gameObject.SetActive(false);
            return;
        }
        itemList = AllocItemStack(_itemStackList, OneLineNum);

        // The selected stack is the first one, which lands in the first slot of the first row.
        Singleton<BackpackManager>.Instance.SelectedItemStack = _itemStackList[0];

        StartCoroutine(Co_InitInfo());
    }

    IEnumerator Co_InitInfo()
    {
        content.gameObject.SetActive(true);
        ArrangePositionFromTop();

        preList.Clear();
        currentList.Clear();
        rearList.Clear();
        //把所有的分组放到currentList中
        //如果虚拟列表中的单元素大于我们需要的现实元素，那么还要把虚拟列表之外的放到rearList中
        int infiniteShowCount = Mathf.Min(infiniteItemList.Count, itemList.Count);
        // Example: with a pool of 7 views and 10 rows, rows 0 to 6 go here and rows 7 to 9 go into
        // rearList.
        currentList.AddRange(itemList.GetRange(0, infiniteShowCount));
        if (itemList.Count > infiniteItemList.Count)
        {
            rearList.AddRange(itemList.GetRange(infiniteItemList.Count, itemList.Count - infiniteItemList.Count));
        }

        // Nothing is above the window at startup, so downable is false and upable is true only
        // when rows remain below.
        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        for (var i = 0; i < infiniteItemList.Count; i++)
        {
            var item = infiniteItemList[i] as BackpackInfiniteItem;

            if (i < currentList.Count)
            {
                item.gameObject.SetActive(true);
                item.Init(currentList[i]);

                // Each filled slot waits a frame, so view setup is spread over several frames.
                yield return null;
            }
            else
            {
                // Slots without a row but within the first five are shown empty, so a few items
                // still fill a visible page. Slots past that are hidden.
                if (i < VisableRow)
                {
                    item.gameObject.SetActive(true);
                    item.Init(null);
                    yield return null;
                }
                else
                {
                    item.gameObject.SetActive(false);
                }  
            }
        }

        //计算纵向位置的Min和Max
        float rowHeight = infiniteItemList[0].mRect.rect.height;
        // The scroll range is the rows' total height minus the viewport height, never below zero.
        // With 10 rows of height 100 in a 450 viewport, contentMaxY is contentMinY plus 550. A
        // list that fits gives a range of zero.
        contentMinY = content.localPosition.y;
        contentMaxY = contentMinY + Mathf.Clamp(rowHeight * itemList.Count - mRectTransform.rect.height, 0, float.MaxValue);
    }

    //刷新列表中的数据项
    //->向下移动一个滑块，获取最后一个
    public ItemStackGroup GetNext()
    {
        // With no row below the window, an empty group is returned and the lists are left
        // unchanged.
        ItemStackGroup itemStackGroup = new ItemStackGroup();
        if (rearList.Count > 0)
        {
            itemStackGroup = rearList[0];
            rearList.RemoveAt(0);
            currentList.Add(itemStackGroup);

            // The window's top row moves to the end of preList so the window keeps its size.
            preList.Add(currentList[0]);
            currentList.RemoveAt(0);
        }

        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        return itemStackGroup;
    }
    //刷新列表中的数据项
    //->向上移动一个滑块，获取第一个
    public ItemStackGroup GetLast()
    {
        ItemStackGroup itemStackGroup = new ItemStackGroup();
        if (preList.Count > 0)
        {
            itemStackGroup = preList[preList.Count - 1];
            preList.RemoveAt(preList.Count - 1);
            currentList.Insert(0, itemStackGroup);

            // This mirrors GetNext: the window's bottom row goes back to the front of rearList.
            rearList.Insert(0, currentList[currentList.Count - 1]);
            currentList.RemoveAt(currentList.Count - 1);
        }

        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        return itemStackGroup;
    }

    /// <summary>
    /// 将物品分配为组
    /// </summary>
    List<ItemStackGroup> AllocItemStack(List<ItemStack> _itemList, int _quota)
    {
        if (_itemList==null || _itemList.Count==0) {
            return null;
        }

        List<ItemStackGroup> list = new List<ItemStackGroup>();
        for (int i = 0, length = _itemList.Count; i < length; i++)
        {
            // Example with quota 4 and 9 stacks: indices 0, 4 and 8 open new groups, giving rows
            // of 4, 4 and 1.
            var remainder = i % _quota;//得到余数，第一个物体为0换一行
            //生产新的分组
            if (remainder==0) {
                var group = new ItemStackGroup();
                list.Add(group);
            }
            //向list最后一项添加新的物体
            list[list.Count - 1].Add(_itemList[i]);
        }
        return list;
    }

    /// <summary>
    /// Hides the content and each of its children, then disposes each pooled view that is a
    /// BackpackInfiniteItem. The row lists stay as they are until the next RefreshContent.
    /// </summary>
    public void HideContent()
    {
        this.content.gameObject.SetActive(false);
        for (int i = 0; i < content.childCount; i++)
        {
            content.GetChild(i).gameObject.SetActive(false);
        }
        if (this.infiniteItemList!=null) {
            for (int i = 0; i < infiniteItemList.Count; i++)
            {
                var infinite = infiniteItemList[i] as BackpackInfiniteItem;
                if (infinite != null) {
                    infinite.Dispose();
                }
            }
        }
    }
}
