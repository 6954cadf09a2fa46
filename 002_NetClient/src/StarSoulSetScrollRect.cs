/*
 * Feeds star soul set ids to a fixed pool of recycled rows in an infinite scroll view. The full id
 * list is split into three queues: ids scrolled past above, ids currently shown, and ids still
 * below. GetNext and GetLast shift one id between these queues as rows are recycled, then update
 * upable and downable. RefreshContent resets the queues and restarts Co_InitInfo, which binds the
 * rows and sets the scroll limits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StarSoulSetScrollRect : InfiniteScrollRect {

    private List<int> totalList;
    private StarSoulBiz biz;
    private List<int> preList = new List<int>();
    private List<int> currentList = new List<int>();
    private List<int> rearList = new List<int>();

    public void RefreshContent(StarSoulBiz _biz,List<int> _starsoulSetList) {
        biz = _biz;
        this.totalList = _starsoulSetList;

        // A null or empty list stops any running setup and hides the content without touching the
        // queues.
        if (this.totalList == null || this.totalList.Count < 1) {
            StopCoroutine("Co_InitInfo");
            content.gameObject.SetActive(false);
            return;
        }

        preList.Clear();
        currentList.Clear();
        rearList.Clear();

        // Stopping by name works because the coroutine is also started by name, and it keeps two
        // setups from running at once.
        StopCoroutine("Co_InitInfo");
        StartCoroutine("Co_InitInfo");
    }

    /// <summary>
    /// Example with ids a to e and three rows: current is [a,b,c] and rear is [d,e]. GetNext
    /// returns d, leaving pre [a], current [b,c,d] and rear [e]. With rear empty it returns 0 and
    /// changes nothing.
    /// </summary>
    public int GetNext() {
        int id = 0;
        if (rearList.Count > 0) {
            id = rearList[0];
            rearList.RemoveAt(0);
            currentList.Add(id);
            preList.Add(currentList[0]);
            currentList.RemoveAt(0);
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;
        return id;
    }

    /// <summary>
    /// Mirror of GetNext. From pre [a], current [b,c,d] and rear [e], it returns a and restores
    /// current [a,b,c] and rear [d,e].
    /// </summary>
    public int GetLast() {
        int id = 0;
        if (preList.Count > 0) {
            id = preList[preList.Count - 1];
            preList.RemoveAt(preList.Count - 1);
            currentList.Insert(0, id);
            rearList.Insert(0, currentList[currentList.Count - 1]);
            currentList.RemoveAt(currentList.Count - 1);
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;
        return id;
    }

    public void HideContent() {
        StopCoroutine("Co_InitInfo");
        content.gameObject.SetActive(false);
        for (int i = 0; i < content.childCount; i++) {
            content.GetChild(i).gameObject.SetActive(false);
        }
        StarSoulSetInfiniteItem info;
        for (int i = 0; i < infiniteItemList.Count; i++) {
            info = infiniteItemList[i] as StarSoulSetInfiniteItem;
            info.Dispose();
        }
    }

    private IEnumerator Co_InitInfo() {
        content.gameObject.SetActive(true);
        ArrangePositionFromTop();
        int infoCount = Mathf.Min(infiniteItemList.Count, totalList.Count);

        currentList.AddRange(totalList.GetRange(0, infoCount));

        if(totalList.Count > infiniteItemList.Count) {
            rearList.AddRange(totalList.GetRange(infiniteItemList.Count,totalList.Count - infiniteItemList.Count));
        }


        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        StarSoulSetInfiniteItem info;
        // Rows beyond the list length are hidden. The routine yields one frame after binding each
        // visible row, so setup spreads over several frames.
        for (int i = 0; i < infiniteItemList.Count; i++) {
            info = infiniteItemList[i] as StarSoulSetInfiniteItem;
            if (i < totalList.Count) {
                info.gameObject.SetActive(true);
                info.Init(currentList[i], biz);
                yield return null;
            }
            else {
                info.gameObject.SetActive(false);
            }
        }

        // The scroll range is total row height minus viewport height, clamped at 0. Rows 100 high,
        // 8 sets and a 500 high viewport give contentMaxY equal to contentMinY plus 300, while a
        // list that fits the viewport gives 0.
        float itemHeight = infiniteItemList[0].mRect.sizeDelta.y;
        contentMinY = content.localPosition.y;
        contentMaxY = contentMinY + Mathf.Clamp(itemHeight * totalList.Count - mRectTransform.rect.height, 0, float.MaxValue);
    }
}
