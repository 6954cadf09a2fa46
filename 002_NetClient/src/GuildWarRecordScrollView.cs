/*
 * Feeds guild fight records to a pooled InfiniteScrollRect by splitting them into three lists:
 * records scrolled past at the top, records bound to the visible items, and records still waiting
 * below. RefreshList rebuilds these lists from a GuildWarRecordBiz. GetNextItem and GetLastItem,
 * called by recycled GuildRecordInfiniteItem rows, move one record across the list boundaries so
 * the visible list keeps its size. Both update upable and downable after every change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildWarRecordScrollView : InfiniteScrollRect
{
    private List<GuildFightRecord> guildApplyList = new List<GuildFightRecord>();
    private List<GuildFightRecord> preGuildApplyList = new List<GuildFightRecord>();
    private List<GuildFightRecord> currentGuildApplyList = new List<GuildFightRecord>();
    private List<GuildFightRecord> rearGuildApplyList = new List<GuildFightRecord>();
    protected override void Start()
    {
        base.Start();
        content.gameObject.SetActive(true);
    }
    public void RefreshList(GuildWarRecordBiz _biz)
    {
        ArrangePositionFromTop();
        guildApplyList.Clear();
        preGuildApplyList.Clear();
        currentGuildApplyList.Clear();
        guildApplyList.AddRange(_biz.GetGuildFightRecord());
        // With 5 pooled items and 12 records, the visible list takes records 0 to 4 and the rear
        // list takes records 5 to 11. With 3 records, all 3 are visible and the rear list stays
        // empty.
        int _Count = Mathf.Min(infiniteItemList.Count, guildApplyList.Count);
        currentGuildApplyList.AddRange(guildApplyList.GetRange(0, _Count));
        rearGuildApplyList.Clear();
        if (guildApplyList.Count > infiniteItemList.Count)
        {
            rearGuildApplyList.AddRange(guildApplyList.GetRange(infiniteItemList.Count, guildApplyList.Count - infiniteItemList.Count));
        }

        // The pre list is always empty after a refresh, so downable starts false.
        upable = rearGuildApplyList.Count > 0;
        downable = preGuildApplyList.Count > 0;

        // Row height is read from the first pooled item, so the pool must not be empty.
        float _Height = (infiniteItemList[0]).GetComponent<RectTransform>().sizeDelta.y;
        contentMinY = content.localPosition.y;
        // The scroll range is the total row height minus the view height, clamped at 0. For
        // example, 12 rows of 100 in a 400-high view give 800, while records that fit the view
        // give 0.
        contentMaxY = contentMinY + Mathf.Clamp(_Height * _biz.GetGuildFightRecord().Count - mRectTransform.rect.height, 0, float.MaxValue);

        // Pooled items beyond the record count are hidden.
        for (int _Index = 0; _Index < infiniteItemList.Count; _Index++)
        {
            GuildRecordInfiniteItem _GuildRecord = infiniteItemList[_Index] as GuildRecordInfiniteItem;
            if (_Index < guildApplyList.Count)
            {
                _GuildRecord.gameObject.SetActive(true);
                _GuildRecord.InitWarRecord(guildApplyList[_Index]);
            }
            else
            {
                _GuildRecord.gameObject.SetActive(false);
            }
        }
    }
    public GuildFightRecord GetNextItem()
    {
        GuildFightRecord _GuildRecordInfo = new GuildFightRecord() ;
        // Moves the first waiting record to the end of the visible list and the first visible
        // record to the end of the pre list. With an empty rear list nothing moves, and a new
        // empty record is returned.
        if (rearGuildApplyList.Count > 0)
        {
            _GuildRecordInfo = rearGuildApplyList[0];
            rearGuildApplyList.RemoveAt(0);
            currentGuildApplyList.Add(_GuildRecordInfo);
            preGuildApplyList.Add(currentGuildApplyList[0]);
            currentGuildApplyList.RemoveAt(0);
        }

        upable = rearGuildApplyList.Count > 0;
        downable = preGuildApplyList.Count > 0;
        
        return _GuildRecordInfo;
    }
    public GuildFightRecord GetLastItem()
    {
        GuildFightRecord _GuildRecordInfo = new GuildFightRecord();
        // Reverses GetNextItem: the last pre record moves to the front of the visible list, and
        // the last visible record moves to the front of the rear list.
        if (preGuildApplyList.Count > 0)
        {
            _GuildRecordInfo = preGuildApplyList[preGuildApplyList.Count - 1];
            preGuildApplyList.RemoveAt(preGuildApplyList.Count - 1);
            currentGuildApplyList.Insert(0, _GuildRecordInfo);
            rearGuildApplyList.Insert(0, currentGuildApplyList[currentGuildApplyList.Count - 1]);
            currentGuildApplyList.RemoveAt(currentGuildApplyList.Count - 1);
        }

        upable = rearGuildApplyList.Count > 0;
        downable = preGuildApplyList.Count > 0;
        return _GuildRecordInfo;
    }
}
