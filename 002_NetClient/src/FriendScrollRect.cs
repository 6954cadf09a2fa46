/*
 * Feeds a friend list into a fixed set of recycled rows. The list is split into preList for
 * friends scrolled past, currentList for those shown and rearList for those still to come. GetNext
 * and GetLast shift one friend between these windows as a row is recycled and update upable and
 * downable. RefreshContent resets the windows, sizes the view, lays out the rows and computes the
 * scroll range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;

public class FriendScrollRect : InfiniteScrollRect
{
    public float preferHeight;
    public float minHeight;
    List<Friend> preList = new List<Friend>();
    List<Friend> currentList = new List<Friend>();
    List<Friend> rearList = new List<Friend>();
    List<Friend> friendList;

    FriendListBiz biz;

    public void RefreshContent(FriendListBiz _biz, List<Friend> _friendList, bool _isMin)
    {
        biz = _biz;
        friendList = _friendList;
        // A null or empty list only hides the content; the windows keep their previous entries.
        if (friendList == null || friendList.Count < 1)
        {
            content.gameObject.SetActive(false);
            return;
        }
        preList.Clear();
        currentList.Clear();
        rearList.Clear();
        InitInfo(_isMin);
    }

    public void RefreshProcessCrossTopBorder()
    {
        base.ProcessCrossTopBorder();
    }

    /// <summary>
    /// Moves the first rear friend into the shown window and the first shown friend into preList,
    /// keeping currentList the same size. With rows for 5 of 8 friends, the first call returns
    /// friend 6 and moves friend 1 to preList. With nothing left it returns a new Friend and
    /// changes no list.
    /// </summary>
    public Friend GetNext()
    {
        Friend _next = new Friend();
        if (rearList.Count > 0)
        {
            _next = rearList[0];
            rearList.RemoveAt(0);
            currentList.Add(_next);
            preList.Add(currentList[0]);
            currentList.RemoveAt(0);
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;
        return _next;
    }

    /// <summary>
    /// Mirror of GetNext: the last preList friend goes to the front of currentList, and the last
    /// shown friend goes back to the front of rearList.
    /// </summary>
    public Friend GetLast()
    {
        Friend _last = new Friend();
        if (preList.Count > 0)
        {
            _last = preList[preList.Count - 1];
            preList.RemoveAt(preList.Count - 1);
            currentList.Insert(0, _last);
            rearList.Insert(0, currentList[currentList.Count - 1]);
            currentList.RemoveAt(currentList.Count - 1);
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;
        return _last;
    }

    public void HideContent()
    {
        content.gameObject.SetActive(false);
        // Child rows are also deactivated; InitInfo later reactivates only the rows that get a
        // friend.
        for (int i = 0; i < content.childCount; i++)
        {
            content.GetChild(i).gameObject.SetActive(false);
        }
    }

    void InitInfo(bool _isMin)
    {
        content.gameObject.SetActive(true);
        if (_isMin)
        {
            mRectTransform.sizeDelta = new Vector2(mRectTransform.sizeDelta.x, minHeight);
            content.sizeDelta = new Vector2(content.sizeDelta.x, minHeight);
            content.anchoredPosition3D = Vector3.zero;
        }
        else
        {
            mRectTransform.sizeDelta = new Vector2(mRectTransform.sizeDelta.x, preferHeight);
            content.sizeDelta = new Vector2(content.sizeDelta.x, preferHeight);
            content.anchoredPosition3D = Vector3.zero;
        }

        InitPosition();

        // With 8 friends and 5 rows, friends 0 to 4 are shown and rearList gets the other 3; with
        // 3 friends, rows 3 and 4 are hidden and rearList stays empty.
        int _showCount = Mathf.Min(infiniteItemList.Count, friendList.Count);
        currentList.AddRange(friendList.GetRange(0, _showCount));

        if (friendList.Count > infiniteItemList.Count)
        {
            rearList.AddRange(friendList.GetRange(infiniteItemList.Count, friendList.Count - infiniteItemList.Count));
        }

        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        FriendInfiniteItem _infiniteItem = null;
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            _infiniteItem = infiniteItemList[i] as FriendInfiniteItem;
            _infiniteItem.Init(biz);
            if (i < friendList.Count)
            {
                _infiniteItem.gameObject.SetActive(true);

                _infiniteItem.SetContent(friendList[i]);
            }
            else
            {
                _infiniteItem.gameObject.SetActive(false);
            }
        }
        float itemHeight = infiniteItemList[0].mRect.sizeDelta.y;
        contentMinY = content.localPosition.y;
        // The range assumes every row has the first row's height: 20 friends of 80 units in a
        // 400-unit view give 1600 - 400 = 1200, and the clamp stops it going below 0.
        contentMaxY = contentMinY + Mathf.Clamp(itemHeight * friendList.Count - mRectTransform.rect.height, 0, float.MaxValue);
    }

    /// <summary>
    /// Collects the InfiniteItem children in sibling order, places content against the view's top,
    /// puts the first item half the content height above the content's pivot and stacks each
    /// following item under the one before.
    /// </summary>
    protected void InitPosition()
    {
        if (infiniteItemList == null)
        {
            infiniteItemList = new List<InfiniteItem>();
        }
        
        RectTransform lastTrans = null;
        InfiniteItem item = null;
        infiniteItemList.Clear();
        for (int i = 0; i < content.childCount; i++)
        {
            item = content.GetChild(i).GetComponent<InfiniteItem>();
            if (item != null)
            {
                infiniteItemList.Add(item);

                if (lastTrans == null)
                {
                    lastTrans = item.mRect;
                }
            }
        }

        //计算content位置
        content.position = mRectTransform.parent.TransformPoint(new Vector3(mRectTransform.rect.center.x, mRectTransform.offsetMax.y - content.rect.height * (1 - content.pivot.y), 0));
        Vector3 _v3 = content.TransformPoint(content.rect.center.x, content.rect.height * 0.5f, 0);
        //计算第一个节点位置
        RectTransform currentTrans = lastTrans;
        lastTrans.position = _v3;
        //计算其他元素位置
        for (int i = 1; i < infiniteItemList.Count; i++)
        {
            float _p1 = currentTrans.pivot.y;
            item = infiniteItemList[i];
            // The step is the previous row's part below its pivot plus the new row's part above
            // it, both using the previous pivot: with pivot 0.5 and heights 80 and 60, it is 40 +
            // 30 = 70.
            item.mRect.localPosition = currentTrans.localPosition - new Vector3(0, currentTrans.rect.height * _p1 + item.mRect.rect.height * (1 - _p1), 0);
            currentTrans = item.mRect;
        }
    }
}
