/*
 * Tracks which stage ids a fixed pool of StageBriefController entries is showing in an
 * endless-scroll list. The full id list is split into three ordered windows: preSet holds ids
 * scrolled past, currentSet holds one id per visible entry, and rearSet holds ids not yet reached.
 * GetNextItem and GetLastItem move one id across these windows as entries are recycled, and they
 * keep upable and downable in step. RefreshList loads ids from the biz and lays the list out, then
 * Co_Show slides the content to the requested start index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class StageBriefSrollRect : InfiniteScrollRect
{

    StageListBiz biz;

    /// <summary>
    /// Every stage id for the biz's current difficulty, in order. preSet, currentSet and rearSet
    /// together always split this list.
    /// </summary>
    List<int> totalSet = new List<int>();

    List<int> preSet = new List<int>();

    List<int> currentSet = new List<int>();

    List<int> rearSet = new List<int>();

    /// <summary>
    /// 滑动产生的参考速度
    /// </summary>
    private Vector3 refSpeed = Vector3.zero;

    public void RefreshList(StageListBiz _biz,int _startIndex)
    {
        biz = _biz;

        System.Collections.Generic.List<int> tempList;

        // If the biz has no list, the content is hidden and the old id windows are left as they
        // were.
        if (_biz.TryGetStageList(_biz.chapterLevelType,out tempList))
        {
            totalSet.Clear();
            totalSet.AddRange(tempList);
            content.gameObject.SetActive(true);
            DrawResultList(_startIndex);
        }
        else
        {
            content.gameObject.SetActive(false);
        }
    }


    public int GetNextItem()
    {
        int tempId = 0;
        // Example with a pool of 4 and ids a..j: after layout, current is [a,b,c,d] and rear is
        // [e..j]. One call returns e, makes current [b,c,d,e] and makes pre [a]. With an empty
        // rear set it returns 0 and changes nothing.
        if (rearSet.Count > 0)
        {
            tempId = rearSet[0];
            rearSet.RemoveAt(0);
            currentSet.Add(tempId);
            preSet.Add(currentSet[0]);
            currentSet.RemoveAt(0);
        }
        upable = rearSet.Count > 0;
        downable = preSet.Count > 0;
        return tempId;
    }

    public int GetLastItem()
    {
        // Mirror of GetNextItem. The last id in pre moves to the front of current, and current's
        // last id moves back to the front of rear.
        int tempId = 0;
        if (preSet.Count > 0)
        {
            tempId = preSet[preSet.Count - 1];
            preSet.RemoveAt(preSet.Count - 1);
            currentSet.Insert(0, tempId);
            rearSet.Insert(0, currentSet[currentSet.Count - 1]);
            currentSet.RemoveAt(currentSet.Count - 1);
        }
        upable = rearSet.Count > 0;
        downable = preSet.Count > 0;
        return tempId;
    }


    private void DrawResultList(int _startIndex)
    {

        BindChildren();

        preSet.Clear();
        currentSet.Clear();
        rearSet.Clear();

        ArrangePositionFromTop();

        // When there are fewer ids than pooled entries, the extra entries are hidden in the loop
        // below.
        int count = Mathf.Min(infiniteItemList.Count, totalSet.Count);
        currentSet.AddRange(totalSet.GetRange(0, count));
        if (totalSet.Count > infiniteItemList.Count)
            rearSet.AddRange(totalSet.GetRange(infiniteItemList.Count, totalSet.Count - infiniteItemList.Count));

        // Every entry is taken to be as tall as the first pooled one, and at least one pooled
        // entry is required.
        float offsetY = (infiniteItemList[0] as InfiniteItem).mRect.rect.height;
        contentMinY = content.localPosition.y;
        // Scroll range covers all entries minus the viewport. With height 100, 10 ids and a
        // 400-high viewport, the maximum is min + 600. A list that fits gives a range of 0.
        contentMaxY = contentMinY + Mathf.Clamp(offsetY * totalSet.Count - mRectTransform.rect.height, 0, float.MaxValue);

        upable = rearSet.Count > 0;
        downable = preSet.Count > 0;
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            var item = infiniteItemList[i] as StageBriefController;
            if (i < currentSet.Count)
            {
                item.gameObject.SetActive(true);
                item.DrawStageInfo(currentSet[i], biz);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }
        // Aims to center the start index. With index 5, height 100 and viewport 400, the target is
        // min + 300, clamped to the scroll range.
        float show_Y = Mathf.Clamp(contentMinY + _startIndex * offsetY - mRectTransform.rect.height * 0.5f, contentMinY, contentMaxY);
        StopCoroutine("Co_Show");
        StartCoroutine("Co_Show", show_Y);
    }

    public void Hide()
    {
        StopCoroutine("Co_Show");
        content.gameObject.SetActive(false);
    }

    IEnumerator Co_Show(float _targetY)
    {
        dragging = true;
        // Puts the content one full pool height before contentMinY so it visibly slides in.
        content.localPosition = content.localPosition.SetY(contentMinY - infiniteItemList.Count * (infiniteItemList[0] as InfiniteItem).mRect.rect.height);

        Vector3 oldPos;
        Vector3 goal = content.localPosition.SetY(_targetY);
        Vector3 now;
        oldPos = content.localPosition;
        while (Vector3.Distance(content.localPosition, goal) > 2)
        {
            // The loop never sets the position itself. It passes each frame's y step through
            // addOffsetY, and only when that moves the content within 2 units of the goal does the
            // loop end.
            now = Vector3.SmoothDamp(content.localPosition, goal, ref refSpeed, elasticity);
            var tempOffsetY = now.y - oldPos.y;
            addOffsetY = tempOffsetY;
            oldPos = content.localPosition;
            yield return null;
        }
        // Clears the drag flag and velocity so no leftover inertia moves the list after the slide.
        dragging = false;
        velocity = 0f;
        yield break;
    }




}
