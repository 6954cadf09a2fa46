/*
 * Manages a recycled-row scroll list of guild logs using three lists: logs scrolled past above,
 * logs on visible rows, and logs still below. RefreshContent hides the content when there are no
 * logs. Otherwise it clears the lists and rebuilds them through InitInfo, which also records the
 * row height in sizeY. RefreshLogNotify handles a pushed log. Near the top it reloads the whole
 * list from GuildLogBiz; further down it appends the log below the window and extends the scroll
 * range by one row. Dispose hides every row.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildLogScrollRect : InfiniteScrollRect
{
    //数据源
	private List<ClientGuildLog> logList;

	/// <summary>
	/// Row height recorded by InitInfo. RefreshLogNotify reuses it both as the top threshold and as
	/// the amount the range grows per log.
	/// </summary>
	private float sizeY;
	private GuildLogBiz biz;

    //初始化
    public void RefreshContent(List<ClientGuildLog> _logList, GuildLogBiz _biz)
    {
        logList = _logList;
        biz = _biz;
		// For a null or empty list the method returns before the clear, so the window lists keep
		// their earlier contents while the content is hidden.
		if(logList == null || logList.Count < 1)
		{
			content.gameObject.SetActive(false);
			return;
		}

        preList.Clear();
        currentList.Clear();
        rearList.Clear();
        InitInfo();
    }

	//刷新推送日志,由于日志插入后界面可能会显示重复的日志类型，所以直接清除数据重新刷新
	public void RefreshLogNotify(ClientGuildLog _log)
	{
		// bottomY lies one row past contentMinY. For example, with contentMinY 0 and sizeY 80, any
		// content position up to 80 counts as at the top and triggers a full reload.
		float bottomY = contentMinY + sizeY;
		if(content.localPosition.y <= bottomY)
		{
			RefreshContent(biz.QueryGuildLogList(),biz);
		}
		else
		{
			// When the user has scrolled further down, the log is added at the end of both the
			// list below and logList, and the range grows by one row so that it can be reached.
			contentMaxY += sizeY;
			rearList.Add(_log);
			logList.Add(_log);
		}
	}

	//释放数据
	public void Dispose()
	{
		GuildLogInfinitem item = null;
		for(int i = 0; i < infiniteItemList.Count; i++)
		{
			item = infiniteItemList[i] as GuildLogInfinitem;
			// Each row's own Dispose runs before the row is hidden.
			item.Dispose();
			item.gameObject.SetActive(false);
		}
	}

    //Item向上移动，需要到data最后一个元素的下一个
    public ClientGuildLog GetNext()
	{
        ClientGuildLog data = new ClientGuildLog();
		
		if (rearList.Count > 0)
		{
            // Example: with 4 rows and 6 logs, one call moves log 4 into view and log 0 to the
            // list above.
            data = rearList[0];//超过上一边界，取下一边界的下一个
            rearList.RemoveAt(0);
            currentList.Add(data);
            preList.Add(currentList[0]);
            currentList.RemoveAt(0);
		}

		upable = rearList.Count > 0;
		downable = preList.Count > 0;
		
		return data;
	}
	
    public ClientGuildLog GetLast()
	{
        ClientGuildLog data = new ClientGuildLog();

		if (preList.Count > 0)
		{
            data = preList[preList.Count - 1];
            preList.RemoveAt(preList.Count - 1);
            currentList.Insert(0, data);
            // The last visible log goes back to the front of the list below, keeping the window
            // size constant.
            rearList.Insert(0, currentList[currentList.Count - 1]);
            currentList.RemoveAt(currentList.Count - 1);
		}

		upable = rearList.Count > 0;
		downable = preList.Count > 0;
		
		return data;
	}
	
	private List<ClientGuildLog> preList = new List<ClientGuildLog>();
    private List<ClientGuildLog> currentList = new List<ClientGuildLog>();
	private List<ClientGuildLog> rearList = new List<ClientGuildLog>();

	//显示数据
	private void InitInfo()
	{
        content.gameObject.SetActive(true);
		//content回到最上面
		ArrangePositionFromTop();
		
		// The min keeps GetRange in bounds when there are fewer logs than rows.
		int min = Mathf.Min(infiniteItemList.Count, logList.Count);
        currentList.AddRange(logList.GetRange(0, min));
		if (logList.Count > infiniteItemList.Count)
		{
            rearList.AddRange(logList.GetRange(infiniteItemList.Count, logList.Count - infiniteItemList.Count));
		}

        upable = rearList.Count > 0;
        downable = preList.Count > 0;
        GuildLogInfinitem item;
        //数据赋给item
        for (int i = 0; i < infiniteItemList.Count; ++i)
        {
            item = infiniteItemList[i] as GuildLogInfinitem;
            if (i < logList.Count)
            {
                item.gameObject.SetActive(true);
                item.SetContent(logList[i]);
            }
            else
                item.gameObject.SetActive(false);
        }
        
        //Item的高度
        sizeY = infiniteItemList[0].mRect.sizeDelta.y;
        #region 设置contentMinY 和contentMaxY
        contentMinY = content.localPosition.y;
		// Example: sizeY 80, 10 logs and a 400-high viewport give a range of 400. When the logs
		// fit in the viewport, the range clamps to 0.
		contentMaxY = contentMinY + Mathf.Clamp(sizeY * logList.Count - mRectTransform.rect.height,0,float.MaxValue);
        #endregion
	}
}
