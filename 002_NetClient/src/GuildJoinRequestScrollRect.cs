/*
 * Drives a recycled-row scroll list of join requests by splitting the data into three lists:
 * requests scrolled past above, requests on visible rows, and requests still below. RefreshContent
 * must run first. It clears all three lists, and InitInfo puts as many requests as there are rows
 * into the visible list and the rest into the list below. GetNext and GetLast move one request
 * across the boundaries each time a row is recycled, keeping the visible window the same size and
 * updating upable and downable.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildJoinRequestScrollRect : InfiniteScrollRect
{
    //数据源
	private List<JoinRequestInfo> applyList;

    //业务类
    private GuildOperationBiz biz;

    //初始化
    public void RefreshContent(GuildOperationBiz _biz, List<JoinRequestInfo> _applyList)
    {
        biz = _biz;
        applyList = _applyList;
        preList.Clear();
        currentList.Clear();
        rearList.Clear();
        InitInfo();
    }
	
	//Item向上移动，需要到data最后一个元素的下一个
	public JoinRequestInfo GetNext()
	{
		// A fallback that is returned unchanged when nothing lies below; callers detect it through
		// PlayerInstId.
		JoinRequestInfo data = new JoinRequestInfo();
		
		if (rearList.Count > 0)
		{
            // Example: with 5 rows and 8 requests, the window starts with none above, 0–4 visible
            // and 5–7 below. After one call, 0 is above, 1–5 are visible and 6–7 are below.
            data = rearList[0];//超过上一边界，取下一边界的下一个
            rearList.RemoveAt(0);
            currentList.Add(data);
            preList.Add(currentList[0]);
            currentList.RemoveAt(0);
		}

		// Scrolling onward is allowed while any request remains below, and scrolling back while
		// any request lies above.
		upable = rearList.Count > 0;
		downable = preList.Count > 0;
		
		return data;
	}
	
	public JoinRequestInfo GetLast()
	{
        JoinRequestInfo data = new JoinRequestInfo();
		
		if (preList.Count > 0)
		{
            data = preList[preList.Count - 1];
            preList.RemoveAt(preList.Count - 1);
            // The request taken from above becomes the first visible entry, and the last visible
            // entry is pushed to the front of the list below.
            currentList.Insert(0, data);
            rearList.Insert(0, currentList[currentList.Count - 1]);
            currentList.RemoveAt(currentList.Count - 1);
		}

		upable = rearList.Count > 0;
		downable = preList.Count > 0;
		
		return data;
	}
	
	private List<JoinRequestInfo> preList = new List<JoinRequestInfo>();
    private List<JoinRequestInfo> currentList = new List<JoinRequestInfo>();
	private List<JoinRequestInfo> rearList = new List<JoinRequestInfo>();

	//显示数据
	private void InitInfo()
	{
        content.gameObject.SetActive(true); 
		ArrangePositionFromTop();
		
		// The min keeps GetRange in bounds when there are fewer requests than rows. For example, 3
		// requests and 5 rows gives min 3 and leaves the list below empty.
		int min = Mathf.Min(infiniteItemList.Count, applyList.Count);
        currentList.AddRange(applyList.GetRange(0, min));
		if (applyList.Count > infiniteItemList.Count)
		{
            rearList.AddRange(applyList.GetRange(infiniteItemList.Count, applyList.Count - infiniteItemList.Count));
		}

        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        for (int i = 0; i < infiniteItemList.Count; ++i)
        {
            GuildJoinRequestInfiniteItem item = infiniteItemList[i] as GuildJoinRequestInfiniteItem;
            if (i < applyList.Count)
            {
                item.gameObject.SetActive(true);
                item.Init(biz, applyList[i]);
            }
            else
            {
                // Rows with no request to show are hidden but still count toward the window size.
                item.gameObject.SetActive(false);
            }
        }

        //Item的高度
        float itemHeight = infiniteItemList[0].mRect.sizeDelta.y;

        //content的相关变量
        contentMinY = content.localPosition.y;
        // Example: a row height of 100, 8 requests and a 500-high viewport give a range of 300.
        // When the requests fit in the viewport, the range clamps to 0 and the content cannot
        // scroll.
        contentMaxY = contentMinY + Mathf.Clamp(itemHeight * applyList.Count - mRectTransform.rect.height, 0, float.MaxValue);
	}
}
