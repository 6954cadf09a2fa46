using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The general rank board's list. It keeps the biz's rows in three windows: rows scrolled past
/// above (pre), rows on the recycled GeneralRankGroup items (current) and rows still below (rear).
/// NextRefreshList takes a further page loaded into the biz without moving the list.
/// </summary>
public class GeneralRanklScrollView : InfiniteScrollRect
{
    private GeneralRankBiz biz;

    private List<GeneralRankInfo> rankList = new List<GeneralRankInfo>();
    private List<GeneralRankInfo> preRankList = new List<GeneralRankInfo>();
    private List<GeneralRankInfo> currentRankList = new List<GeneralRankInfo>();
    private List<GeneralRankInfo> rearRankList = new List<GeneralRankInfo>();

    public void InitInfo(GeneralRankBiz _biz)
    {
        biz = _biz;
    }

    protected override void Start()
    {
        base.Start();
        content.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the biz's rows from the top.
    /// </summary>
    public void RefreshList()
    {
        ArrangePositionFromTop();
        rankList.Clear();
        preRankList.Clear();
        currentRankList.Clear();
        rearRankList.Clear();
        rankList.AddRange(biz.curInfoList);

        // With fewer rows than items, the spare items are hidden.
        int shown = Mathf.Min(infiniteItemList.Count, rankList.Count);
        currentRankList.AddRange(rankList.GetRange(0, shown));
        if (rankList.Count > infiniteItemList.Count)
        {
            rearRankList.AddRange(rankList.GetRange(infiniteItemList.Count, rankList.Count - infiniteItemList.Count));
        }
        upable = rearRankList.Count > 0;
        downable = preRankList.Count > 0;

        contentMinY = content.localPosition.y;
        SetContentMaxY();

        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            GeneralRankGroup group = infiniteItemList[i] as GeneralRankGroup;
            if (i < rankList.Count)
            {
                group.gameObject.SetActive(true);
                group.InitInfo(rankList[i], biz);
            }
            else
            {
                group.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// After a further page came into the biz: its new rows go below the others and the list
    /// stays where it is, with the range grown by the new rows.
    /// </summary>
    public void NextRefreshList()
    {
        List<GeneralRankInfo> all = biz.curInfoList;
        if (all.Count > rankList.Count)
        {
            List<GeneralRankInfo> added = all.GetRange(rankList.Count, all.Count - rankList.Count);
            rankList.AddRange(added);
            // The new rows first fill items that were spare, then wait below.
            while (added.Count > 0 && currentRankList.Count < infiniteItemList.Count && rearRankList.Count == 0)
            {
                currentRankList.Add(added[0]);
                added.RemoveAt(0);
            }
            rearRankList.AddRange(added);
        }
        upable = rearRankList.Count > 0;
        downable = preRankList.Count > 0;
        SetContentMaxY();

        // The shown rows are drawn again, so the row that offered the next page drops its button.
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            GeneralRankGroup group = infiniteItemList[i] as GeneralRankGroup;
            if (i < currentRankList.Count)
            {
                group.gameObject.SetActive(true);
                group.InitInfo(currentRankList[i], biz);
            }
            else
            {
                group.gameObject.SetActive(false);
            }
        }
        ProcessCrossTopBorder();
    }

    /// <summary>
    /// Moves the window down one row: the first rear row joins current, current's first row goes
    /// to pre. With nothing below, an empty row (rank 0) is returned and nothing moves.
    /// </summary>
    public GeneralRankInfo GetNextItem()
    {
        GeneralRankInfo info = new GeneralRankInfo(0);
        if (rearRankList.Count > 0)
        {
            info = rearRankList[0];
            rearRankList.RemoveAt(0);
            currentRankList.Add(info);
            preRankList.Add(currentRankList[0]);
            currentRankList.RemoveAt(0);
        }
        upable = rearRankList.Count > 0;
        downable = preRankList.Count > 0;
        return info;
    }

    /// <summary>
    /// Mirror of GetNextItem: the last pre row goes in front of current, current's last row back
    /// to the front of rear.
    /// </summary>
    public GeneralRankInfo GetLastItem()
    {
        GeneralRankInfo info = new GeneralRankInfo(0);
        if (preRankList.Count > 0)
        {
            info = preRankList[preRankList.Count - 1];
            preRankList.RemoveAt(preRankList.Count - 1);
            currentRankList.Insert(0, info);
            rearRankList.Insert(0, currentRankList[currentRankList.Count - 1]);
            currentRankList.RemoveAt(currentRankList.Count - 1);
        }
        upable = rearRankList.Count > 0;
        downable = preRankList.Count > 0;
        return info;
    }

    /// <summary>
    /// The range is all rows' height less the view, never below zero; all rows are as high as the
    /// first item.
    /// </summary>
    private void SetContentMaxY()
    {
        float rowHeight = infiniteItemList.Count > 0 ? infiniteItemList[0].mRect.rect.height : 0f;
        contentMaxY = contentMinY + Mathf.Clamp(rowHeight * rankList.Count - mRectTransform.rect.height, 0f, float.MaxValue);
    }
}
