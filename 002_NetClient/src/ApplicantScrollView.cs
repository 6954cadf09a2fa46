/*
 * Shows a guild competition applicant list in a scroll view that recycles a fixed number of item
 * views. The applicants are split into three lists: entries already scrolled past, entries
 * currently bound to item views, and entries still ahead. RefreshList must run first, because it
 * rebuilds that split from the biz and sets the content's scroll bounds. GetNextItem and
 * GetLastItem then shift the window by one entry, move entries between the three lists and update
 * the upable and downable flags.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ApplicantScrollView : InfiniteScrollRect
{
    GuildCompetitionApplicantBiz biz;
    List<GuildCompetitionAgainst> guildApplyList = new List<GuildCompetitionAgainst>();
    List<GuildCompetitionAgainst> preGuildApplyList = new List<GuildCompetitionAgainst>();
    List<GuildCompetitionAgainst> currentGuildApplyList = new List<GuildCompetitionAgainst>();
    List<GuildCompetitionAgainst> rearGuildApplyList = new List<GuildCompetitionAgainst>();
    protected override void Start()
    {
        base.Start();
        content.gameObject.SetActive(true);
    }

    /// <summary>
    /// Resets the view to the top. The first min(item views, applicants) entries become current and
    /// the rest go to the rear list, so 8 item views and 20 applicants give 8 shown and 12 waiting.
    /// At least one item view must exist, because the first one's height is read.
    /// </summary>
    public void RefreshList(GuildCompetitionApplicantBiz _biz)
    {
        biz = _biz;
        ArrangePositionFromTop();
        guildApplyList.Clear();
        preGuildApplyList.Clear();
        currentGuildApplyList.Clear();
        guildApplyList.AddRange(_biz.applicantList);

        int count = Mathf.Min(infiniteItemList.Count, guildApplyList.Count);
        currentGuildApplyList.AddRange(guildApplyList.GetRange(0, count));
        rearGuildApplyList.Clear();
        if (guildApplyList.Count > infiniteItemList.Count)
        {
            rearGuildApplyList.AddRange(guildApplyList.GetRange(infiniteItemList.Count, guildApplyList.Count - infiniteItemList.Count));
        }
        upable = rearGuildApplyList.Count > 0 ? true : false;
        downable = preGuildApplyList.Count > 0 ? true : false;

        float height = infiniteItemList[0].GetComponent<RectTransform>().sizeDelta.y;
        contentMinY = content.localPosition.y;
        // The scroll range is row height times applicant count minus viewport height, floored at
        // zero. With 100-high rows, 25 applicants and a 600-high viewport, the max Y is min Y plus
        // 1900.
        contentMaxY = contentMinY + Mathf.Clamp((height * (_biz.applicantList.Count) - mRectTransform.rect.height), 0f, float.MaxValue);
        GCApplicantInfiniteItem applyItem;

        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            applyItem = (GCApplicantInfiniteItem)infiniteItemList[i];
            if (i < guildApplyList.Count)
            {
                applyItem.gameObject.SetActive(true);
                applyItem.DisplayApplicant(guildApplyList[i], biz);
            }
            else
            {
                applyItem.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Moves the window forward by one entry: the head of the rear list joins current, and
    /// current's first entry moves to the passed list. If the rear list is empty, it returns a new
    /// empty object and moves nothing.
    /// </summary>
    public GuildCompetitionAgainst GetNextItem()
    {
        GuildCompetitionAgainst result = new GuildCompetitionAgainst();
        if (rearGuildApplyList.Count > 0)
        {
            result = rearGuildApplyList[0];
            rearGuildApplyList.RemoveAt(0);
            currentGuildApplyList.Add(result);
            preGuildApplyList.Add(currentGuildApplyList[0]);
            currentGuildApplyList.RemoveAt(0);
        }
        upable = rearGuildApplyList.Count > 0 ? true : false;
        downable = preGuildApplyList.Count > 0 ? true : false;
        return result;
    }

    /// <summary>
    /// Moves the window back by one entry: the last passed entry goes back to the front of current,
    /// and current's last entry goes back to the head of the rear list.
    /// </summary>
    public GuildCompetitionAgainst GetLastItem()
    {
        GuildCompetitionAgainst result = new GuildCompetitionAgainst();
        if (preGuildApplyList.Count > 0)
        {
            result = preGuildApplyList[preGuildApplyList.Count - 1];
            preGuildApplyList.RemoveAt(preGuildApplyList.Count - 1);
            currentGuildApplyList.Insert(0, result);
            rearGuildApplyList.Insert(0, currentGuildApplyList[currentGuildApplyList.Count - 1]);
            currentGuildApplyList.RemoveAt(currentGuildApplyList.Count - 1);
        }
        upable = rearGuildApplyList.Count > 0 ? true : false;
        downable = preGuildApplyList.Count > 0 ? true : false;
        return result;
    }
}
