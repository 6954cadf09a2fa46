/*
 * Keeps a list of invitation IDs showing through a fixed pool of child item views, as a sliding
 * window split into three lists: IDs scrolled past (preList), IDs now shown (currentList) and IDs
 * still ahead (rearList). RefreshContent must run first; it fills the window and starts a
 * coroutine that binds each view and sets the content's scroll bounds. GetNext and GetLast then
 * move the window one ID at a time and refresh the upable and downable flags from the list counts.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class BIInvitationScrollRect : InfiniteScrollRect {
    private List<int> notifyList;
    private BIInvitationInfiniteItem[] itemArray;
    private BossChallengeInvitationListBiz biz;
    private List<int> preList = new List<int>();
    private List<int> currentList = new List<int>();
    private List<int> rearList = new List<int>();

    public void RefreshContent(BossChallengeInvitationListBiz _biz, List<int> _notifyList)
    {
        biz = _biz;
        biz.SetDefaultPlayerId();
        notifyList = _notifyList;
        // A null or empty list hides the content and leaves the earlier windows and views
        // untouched.
        if (notifyList == null || notifyList.Count < 1)
        {
            content.gameObject.SetActive(false);
            return;
        }
        content.gameObject.SetActive(true);
        itemArray = content.GetComponentsInChildren<BIInvitationInfiniteItem>(true);
        preList.Clear();
        currentList.Clear();
        rearList.Clear();
        // With 5 item views and 8 IDs, currentList gets the first 5 IDs and rearList gets the last
        // 3.
        int currentCount = Mathf.Min(itemArray.Length, notifyList.Count);
        currentList.AddRange(notifyList.GetRange(0, currentCount));
        if (notifyList.Count > itemArray.Length)
        {
            rearList.AddRange(notifyList.GetRange(itemArray.Length, notifyList.Count - itemArray.Length));
        }
        upable = (rearList.Count > 0);
        downable = (preList.Count > 0);
        StartCoroutine(Co_InitInfo());
        return;
    }

    /// <summary>
    /// Returns 0 when nothing is ahead; otherwise the ID entering at the end, while the first shown
    /// ID moves into preList.
    /// </summary>
    public int GetNext()
    {
        int result = 0;
        if (rearList.Count > 0)
        {
            result = rearList[0];
            rearList.RemoveAt(0);
            currentList.Add(result);
            preList.Add(currentList[0]);
            currentList.RemoveAt(0);
        }
        upable = (rearList.Count > 0);
        downable = (preList.Count > 0);
        return result;
    }

    /// <summary>
    /// Reverses GetNext: the last passed ID returns to the front and the last shown ID goes back to
    /// the head of rearList.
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
        upable = (rearList.Count > 0);
        downable = (preList.Count > 0);
        return result;
    }

    public void HideContent()
    {
        content.gameObject.SetActive(false);
        for (int i = 0; i < content.childCount; i++)
        {
            content.GetChild(i).gameObject.SetActive(false);
        }
        return;
    }

    private IEnumerator Co_InitInfo()
    {
        // Waits one frame before arranging the content and binding the views.
        yield return null;
        content.gameObject.SetActive(true);
        ArrangePositionFromTop();
        for (int i = 0; i < itemArray.Length; i++)
        {
            itemArray[i].Init(biz);
            if (i < notifyList.Count)
            {
                itemArray[i].gameObject.SetActive(true);
                itemArray[i].SetContent(notifyList[i]);
                yield return null;
            }
            else
            {
                itemArray[i].gameObject.SetActive(false);
            }
        }
        float itemHeight = itemArray[0].GetComponent<RectTransform>().sizeDelta.y;
        contentMinY = content.transform.localPosition.y;
        // With item height 100, 8 IDs and a 300-high viewport, the range is 800 − 300 = 500; the
        // clamp keeps it at 0 when the items fit.
        contentMaxY = contentMinY + Mathf.Clamp(itemHeight * notifyList.Count - mRectTransform.rect.height, 0f, float.MaxValue);
    }
}
