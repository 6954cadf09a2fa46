/*
 * Fills a recycled scroll view with rows of team icons by splitting the row data into three
 * queues: rows scrolled past above, rows bound to the visible slots, and rows still waiting below.
 * RefreshContent clears and refills the queues, and GetNextItem and GetLastItem shift one row
 * between neighbouring queues as slots are recycled, keeping the upable and downable flags in
 * step.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class TeamIconChangeScrollRect : InfiniteScrollRect
{
    List<TeamIconGroupData> teamIconGroupList;
    List<TeamIconGroupData> preteamIconGroupList = new List<TeamIconGroupData>();
    List<TeamIconGroupData> currentteamIconGroupList = new List<TeamIconGroupData>();
    List<TeamIconGroupData> rearteamIconGroupList = new List<TeamIconGroupData>();
    Go_TeamIconGroup[] itemSlotArray;
    TeamIconChangeWin parent;

    public void RefreshContent(List<TeamIconGroupData> _teamIconGroupList,TeamIconChangeWin _parent)
    {
        teamIconGroupList = _teamIconGroupList;

        // A null or empty list leaves the previous queues and slots as they were, though the
        // stored list reference is still replaced.
        if (teamIconGroupList == null || teamIconGroupList.Count < 1)
        {
            return;
        }
        
        parent = _parent;

        preteamIconGroupList.Clear();
        currentteamIconGroupList.Clear();
        rearteamIconGroupList.Clear();

        InitteamIconGroupInfo();
    }

    void InitteamIconGroupInfo()
    {
        content.gameObject.SetActive(true);

        ArrangePositionFromTop();

        //当前列表里所有信息 = min（显示的元素个数，总的道具组个数）
        int showCount = Mathf.Min(infiniteItemList.Count, teamIconGroupList.Count);

        //第一次上来需要显示的道具组
        currentteamIconGroupList.AddRange(teamIconGroupList.GetRange(0, showCount));

        //下面的道具组都在缓冲区
        if (teamIconGroupList.Count > infiniteItemList.Count)
        {
            rearteamIconGroupList.AddRange(
                teamIconGroupList.GetRange(infiniteItemList.Count, teamIconGroupList.Count - infiniteItemList.Count));
        }

        // Example: with 12 rows and 5 slots, rows 0–4 go to current and rows 5–11 to rear, so
        // upable starts true and downable false.
        upable = rearteamIconGroupList.Count > 0;
        downable = preteamIconGroupList.Count > 0;

        Go_TeamIconGroup item = null;

        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            item = infiniteItemList[i] as Go_TeamIconGroup;
            if (i < teamIconGroupList.Count)
            {
                item.gameObject.SetActive(true);

                item.Init(teamIconGroupList[i], parent);
            }
            else
            {
                infiniteItemList[i].gameObject.SetActive(false);
            }            
        }

        // Every slot is assumed to have the first slot's height. With 12 rows 100 high in a
        // 400-high view, the content may travel 800 units; the clamp keeps this at 0 when all rows
        // fit.
        float itemHeight = infiniteItemList[0].GetComponent<RectTransform>().sizeDelta.y;
        contentMinY = content.localPosition.y;
        contentMaxY = contentMinY + Mathf.Clamp(itemHeight * teamIconGroupList.Count - mRectTransform.rect.height, 0, float.MaxValue);
    }

    public TeamIconGroupData GetNextItem()
    {
        // When nothing remains in the rear queue, a new empty data object is returned rather than
        // null.
        TeamIconGroupData data = new TeamIconGroupData();
        if (rearteamIconGroupList.Count > 0)
        {
            // Taking a row from the rear pushes the oldest current row into the front queue, so
            // the current window keeps its size.
            data = rearteamIconGroupList[0];
            rearteamIconGroupList.RemoveAt(0);
            currentteamIconGroupList.Add(data);

            preteamIconGroupList.Add(currentteamIconGroupList[0]);
            currentteamIconGroupList.RemoveAt(0);
        }

        upable = rearteamIconGroupList.Count > 0;
        downable = preteamIconGroupList.Count > 0;

        return data;
    }

    public TeamIconGroupData GetLastItem()
    {
        TeamIconGroupData data = new TeamIconGroupData();
        if (preteamIconGroupList.Count > 0)
        {
            data = preteamIconGroupList[preteamIconGroupList.Count - 1];
            preteamIconGroupList.RemoveAt(preteamIconGroupList.Count - 1);
            currentteamIconGroupList.Insert(0, data);

            // Mirror of GetNextItem: the last current row goes back to the front of the rear
            // queue.
            rearteamIconGroupList.Insert(0, currentteamIconGroupList[currentteamIconGroupList.Count - 1]);
            currentteamIconGroupList.RemoveAt(currentteamIconGroupList.Count - 1);
        }

        upable = rearteamIconGroupList.Count > 0;
        downable = preteamIconGroupList.Count > 0;

        return data;
    }
}
