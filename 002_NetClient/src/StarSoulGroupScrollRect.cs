/*
 * Drives a recycling scroll list that shows a flat list of star soul instance ids in rows of four.
 * RefreshContent splits the ids into StarSoulGroup rows and starts Co_InitInfo, which binds the
 * first rows to the pooled row items and sets the scroll bounds. Rows sit in three queues: preList
 * holds rows scrolled off above, currentList those bound to items, and rearList those still below.
 * GetNext and GetLast move one row between the queues as items recycle, then update upable and
 * downable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StarSoulGroupScrollRect : InfiniteScrollRect
{
    public class StarSoulGroup
    {
        public List<int> starsoulList;

        public void Add(int _starsoul)
        {
            if (starsoulList == null)
            {
                starsoulList = new List<int>();
            }
            starsoulList.Add(_starsoul);
        }
    }

    /// <summary>
    /// Ids per row; e.g. 10 ids become rows of 4, 4 and 2.
    /// </summary>
    private const int OneLineNum = 4;

    List<StarSoulGroup> preList = new List<StarSoulGroup>();
    List<StarSoulGroup> currentList = new List<StarSoulGroup>();
    List<StarSoulGroup> rearList = new List<StarSoulGroup>();
    private List<StarSoulGroup> itemList;
    private StarSoulBiz biz;

    // 刷新内容
    public void RefreshContent(StarSoulBiz _biz, List<int> _list)
    {
        biz = _biz;
        // 创建内容列表
        if (_list == null)
        {
            content.gameObject.SetActive(false);
            return;
        }
        itemList = AllocItemStack(_list, OneLineNum);
        StartCoroutine(Co_InitInfo());
    }

    public StarSoulGroup GetNext()
    {
        StarSoulGroup group = new StarSoulGroup();
        // When rearList is empty, the new group has a null starsoulList, so the item's Init
        // returns without redrawing.
        if (rearList.Count > 0)
        {
            group = rearList[0];
            rearList.RemoveAt(0);

            // The row joins the bottom of currentList and the top bound row moves to preList, so
            // currentList keeps its length.
            currentList.Add(group);
            preList.Add(currentList[0]); 
            currentList.RemoveAt(0);
        }

        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        return group;
    }

    public StarSoulGroup GetLast()
    {
        StarSoulGroup group = new StarSoulGroup();
        if (preList.Count > 0)
        {
            group = preList[preList.Count - 1];
            preList.RemoveAt(preList.Count - 1);

            // Mirror of GetNext: the row re-enters at the top and the bottom bound row goes back
            // to the front of rearList.
            currentList.Insert(0, group);
            rearList.Insert(0, currentList[currentList.Count - 1]);
            currentList.RemoveAt(currentList.Count - 1);
        }

        upable = rearList.Count > 0;
        downable = preList.Count > 0;
        return group;
    }

    public void HideContent()
    {
        content.gameObject.SetActive(false);
        for (int index = 0; index < content.childCount; ++index)
        {
            content.GetChild(index).gameObject.SetActive(false);
        }

        if (infiniteItemList != null)
        {
            for (int i = 0; i < infiniteItemList.Count; i++)
            {
                StarSoulGroupInfiniteItem item = infiniteItemList[i] as StarSoulGroupInfiniteItem;
                if (item != null)
                {
                    item.Dispose();
                }
            }
        }
    }

    IEnumerator Co_InitInfo()
    {
        content.gameObject.SetActive(true);

        ArrangePositionFromTop();

        preList.Clear();
        currentList.Clear();
        rearList.Clear();

        // With 3 pooled items and 5 rows, rows 0 to 2 go to currentList and rows 3 and 4 to
        // rearList.
        int amount = Mathf.Min(infiniteItemList.Count, itemList.Count);
        currentList.AddRange(itemList.GetRange(0, amount));
        if (itemList.Count > infiniteItemList.Count)
        {
            rearList.AddRange(itemList.GetRange(infiniteItemList.Count, itemList.Count - infiniteItemList.Count));
        }

        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        for (int index = 0; index < infiniteItemList.Count; index++)
        {
            StarSoulGroupInfiniteItem item = infiniteItemList[index] as StarSoulGroupInfiniteItem;
            if (index < currentList.Count)
            {
                item.gameObject.SetActive(true);
                item.Init(currentList[index].starsoulList, biz);
            
                // Yields one frame after each bound row, so drawing is spread over several frames.
                yield return null;
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }

        float size = infiniteItemList[0].mRect.rect.height;
        contentMinY = content.localPosition.y;
        // Scroll range is total row height minus viewport height, clamped at zero; e.g. 5 rows of
        // 100 in a 300 viewport give 200 of travel. The first item's height is used for every row,
        // so infiniteItemList must not be empty.
        contentMaxY = contentMinY + Mathf.Clamp(size * itemList.Count - mRectTransform.rect.height, 0, float.MaxValue);
    }

    List<StarSoulGroup> AllocItemStack(List<int> _itemList, int _quota)
    {
        if (_itemList == null)
        {
            return null;
        }

        List<StarSoulGroup> groupList = new List<StarSoulGroup>();
        int amount = _itemList.Count;
        for (int index = 0; index < amount; index++)
        {
            // A new group starts at each multiple of _quota, so only the last group can hold fewer
            // ids.
            int remainder = index % _quota;
            if (remainder == 0)
            {
                StarSoulGroup group = new StarSoulGroup();
                groupList.Add(group);
            }
            groupList[groupList.Count - 1].Add(_itemList[index]);
        }
        return groupList;
    }
}
