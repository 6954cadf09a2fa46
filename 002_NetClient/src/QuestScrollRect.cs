/*
 * Shows a list of quest ids through the fixed pool of recycled item views inherited from
 * InfiniteScrollRect. Ids are split into three lists: those scrolled past above, those bound to
 * the pool, and those still below. GetNext and GetLast move one id across each border and update
 * upable and downable. RefreshContent resets the lists and restarts Co_InitInfo, which binds the
 * first ids one per frame and sets the content's scroll bounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestScrollRect : InfiniteScrollRect
{
    /// <summary>
    /// 任务列表
    /// </summary>
    List<int> questList;
    QuestBiz biz;

    /// <summary>
    /// 上一组任务下标
    /// </summary>
    List<int> preList = new List<int>();
    /// <summary>
    /// 当前任务下标
    /// </summary>
    List<int> currentList = new List<int>();
    /// <summary>
    /// 后一组任务下标
    /// </summary>
    List<int> rearList = new List<int>();

    

    public void RefreshContent(QuestBiz _biz,List<int> _questList)
    {
        biz = _biz;
        questList = _questList;
        // An empty or null list hides the content and stops any fill that is still running.
        if (questList == null || questList.Count < 1)
        {
            StopCoroutine("Co_InitInfo");
            content.gameObject.SetActive(false);
            return;
        }
        preList.Clear();
        currentList.Clear();
        rearList.Clear();
        StopCoroutine("Co_InitInfo");
        // A coroutine cannot run on an inactive object, so here the lists stay empty until
        // RefreshContent is called again while the object is active.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine("Co_InitInfo");
        }
    }

    /// <summary>
    /// With three pooled views and ids a to e, current holds a, b, c and rear holds d, e. GetNext
    /// returns d and leaves pre holding a, current holding b, c, d and rear holding e. With rear
    /// empty it returns 0 and changes nothing.
    /// </summary>
    public int GetNext()
    {
        int result =0;
        if (rearList.Count > 0)
        {
            result = rearList[0];
            rearList.RemoveAt(0);
            currentList.Add(result);
            preList.Add(currentList[0]);
            currentList.RemoveAt(0);
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        return result;
    }

    /// <summary>
    /// Mirrors GetNext: from pre a, current b, c, d it returns a and moves d back to the front of
    /// rear.
    /// </summary>
    public int GetLast()
    {
        int result = 0;
        if (preList.Count > 0)
        {
            result = preList[preList.Count - 1];
            preList.RemoveAt(preList.Count - 1);
            currentList.Insert(0, result);
            rearList.Insert(0, currentList[currentList.Count - 1]);
            currentList.RemoveAt(currentList.Count - 1);
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        return result;
    }

    public void HideContent()
    {
        StopCoroutine("Co_InitInfo");
        content.gameObject.SetActive(false);
        for (int i = 0; i < content.childCount; i++)
        {
            content.GetChild(i).gameObject.SetActive(false);
        }
    }

    IEnumerator Co_InitInfo()
    {
        content.gameObject.SetActive(true);
        ArrangePositionFromTop();
        int showItemNum = Mathf.Min(infiniteItemList.Count, questList.Count);
        currentList.AddRange(questList.GetRange(0, showItemNum));
        if (questList.Count > infiniteItemList.Count)
        {
            rearList.AddRange(questList.GetRange(infiniteItemList.Count, questList.Count - infiniteItemList.Count));
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            QuestInfiniteItem item = infiniteItemList[i] as QuestInfiniteItem;
            item.Init(biz);
            if (i < questList.Count)
            {
                item.gameObject.SetActive(true);
                item.SetContent(questList[i]);
                // Yielding after each bound item spreads the SetContent calls over frames.
                yield return null;
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }
        float anchoredPositionY = infiniteItemList[0].mRect.sizeDelta.y;
        contentMinY = content.localPosition.y;
        // The scroll range is the height of all rows minus the viewport height, clamped at zero:
        // rows 100 high, 8 quests and a view 500 high give a range of 300.
        contentMaxY = contentMinY + Mathf.Clamp(anchoredPositionY * questList.Count - mRectTransform.rect.height, 0, float.MaxValue);
    }
}
