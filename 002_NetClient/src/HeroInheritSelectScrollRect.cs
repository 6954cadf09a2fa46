using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The heroes offered for one side of an inherit (HeroInheritSelectedWin), one to a recycled row
/// (HeroInheritSelectInfiniteItem). The candidates are kept in three windows: preList for those
/// scrolled past above, currentList for those bound to rows and rearList for those still below.
/// </summary>
public class HeroInheritSelectScrollRect : InfiniteScrollRect
{
    private HeroInheritBiz biz;
    private List<HeroInheritBiz.CandidateInfo> candidateList = new List<HeroInheritBiz.CandidateInfo>();
    private List<HeroInheritBiz.CandidateInfo> preList = new List<HeroInheritBiz.CandidateInfo>();
    private List<HeroInheritBiz.CandidateInfo> currentList = new List<HeroInheritBiz.CandidateInfo>();
    private List<HeroInheritBiz.CandidateInfo> rearList = new List<HeroInheritBiz.CandidateInfo>();

    /// <summary>
    /// The inherit a chosen candidate goes to.
    /// </summary>
    public HeroInheritBiz Biz()
    {
        return biz;
    }

    public void RefreshContent(HeroInheritBiz _biz, List<HeroInheritBiz.CandidateInfo> _candidateList)
    {
        // A missing or empty list hides the content.
        if (_candidateList == null || _candidateList.Count == 0)
        {
            content.gameObject.SetActive(false);
            return;
        }
        biz = _biz;
        candidateList.Clear();
        candidateList.AddRange(_candidateList);
        preList.Clear();
        currentList.Clear();
        rearList.Clear();

        content.gameObject.SetActive(true);
        ArrangePositionFromTop();
        // With 4 rows and 7 candidates, 0-3 are shown and 4-6 wait in rearList.
        int count = Mathf.Min(infiniteItemList.Count, candidateList.Count);
        currentList.AddRange(candidateList.GetRange(0, count));
        if (candidateList.Count > infiniteItemList.Count)
        {
            rearList.AddRange(candidateList.GetRange(infiniteItemList.Count, candidateList.Count - infiniteItemList.Count));
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            HeroInheritSelectInfiniteItem item = infiniteItemList[i] as HeroInheritSelectInfiniteItem;
            if (i < currentList.Count)
            {
                item.gameObject.SetActive(true);
                item.Init(currentList[i]);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }

        contentMinY = content.localPosition.y;
        contentMaxY = contentMinY;
        if (infiniteItemList.Count > 0)
        {
            float itemHeight = infiniteItemList[0].mRect.sizeDelta.y;
            contentMaxY = contentMinY + Mathf.Clamp(itemHeight * candidateList.Count - mRectTransform.rect.height, 0, float.MaxValue);
        }
    }

    /// <summary>
    /// The candidate coming in at the bottom; null when none is left below.
    /// </summary>
    public HeroInheritBiz.CandidateInfo GetNext()
    {
        HeroInheritBiz.CandidateInfo info = null;
        if (rearList.Count > 0)
        {
            info = rearList[0];
            rearList.RemoveAt(0);
            currentList.Add(info);
            preList.Add(currentList[0]);
            currentList.RemoveAt(0);
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;
        return info;
    }

    /// <summary>
    /// The candidate coming back at the top; null when none is left above.
    /// </summary>
    public HeroInheritBiz.CandidateInfo GetLast()
    {
        HeroInheritBiz.CandidateInfo info = null;
        if (preList.Count > 0)
        {
            info = preList[preList.Count - 1];
            preList.RemoveAt(preList.Count - 1);
            currentList.Insert(0, info);
            rearList.Insert(0, currentList[currentList.Count - 1]);
            currentList.RemoveAt(currentList.Count - 1);
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;
        return info;
    }
}
