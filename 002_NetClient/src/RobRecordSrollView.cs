/*
 * Feeds rob records to a fixed set of recycled rows through three lists: records scrolled past
 * above, records now on the rows, and records still below. RefreshContent loads a new list and
 * sets the scroll range. GetNextItem and GetLastItem then move one record across each boundary as
 * a row wraps, which keeps the current list the same size.
 */
using System.Collections.Generic;
using UnityEngine;

public class RobRecordSrollView : InfiniteScrollRect
{
    List<RobRecordModel> dataList;
    #region[分页]
    List<RobRecordModel> predataList = new List<RobRecordModel>();//前一页
    List<RobRecordModel> currentdataList = new List<RobRecordModel>();//当前页
    List<RobRecordModel> reardataList = new List<RobRecordModel>();//下一页
    #endregion

    public void RefreshContent(List<RobRecordModel> _list)
    {
        dataList = _list;
        // A null list returns before anything is reset, so the previous pages stay.
        if (dataList == null)
        {
            return;
        }
        content.gameObject.SetActive(true);
        ArrangePositionFromTop();
        predataList.Clear();
        currentdataList.Clear();
        int minCount = Mathf.Min(infiniteItemList.Count, dataList.Count);
        currentdataList.AddRange(dataList.GetRange(0, minCount));
        reardataList.Clear();
        if (dataList.Count > infiniteItemList.Count)
        {
            reardataList.AddRange(dataList.GetRange(infiniteItemList.Count, dataList.Count - infiniteItemList.Count));
        }
        upable = reardataList.Count > 0;
        downable = predataList.Count > 0;
        // Needs at least one row. The scroll range is all records stacked minus the viewport: 10
        // records of height 80 in a 400-high view give 400.
        RectTransform t =(RectTransform)infiniteItemList[0].GetComponent<RectTransform>();
        float childHeight =t.sizeDelta.y;
        contentMinY = content.localPosition.y;
        contentMaxY = contentMinY + Mathf.Clamp(childHeight * dataList.Count - mRectTransform.rect.height, 0, float.MaxValue);
        InitdataInfo();
    }
    void InitdataInfo()
    {
        content.gameObject.SetActive(true);
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            RobRecordItem item = infiniteItemList[i] as RobRecordItem;
            if (i < dataList.Count)
            {
                item.gameObject.SetActive(true);
                item.InitRecord(dataList[i].GetDesc);
            }
            else
            {
                item.gameObject.SetActive(false);
                
            }
        }
    }
    /// <summary>
    /// Moves the first waiting record onto the end of the current page and the current page's first
    /// record onto the list above. Returns null when nothing is waiting.
    /// </summary>
    public RobRecordModel GetNextItem()
    {
        RobRecordModel model = null;
        if (reardataList.Count > 0)
        {
            model = reardataList[0];
            reardataList.RemoveAt(0);
            currentdataList.Add(model);
            predataList.Add(currentdataList[0]);
            currentdataList.RemoveAt(0);
        }
        upable = reardataList.Count > 0;
        downable = predataList.Count > 0;
        return model;
    }

    /// <summary>
    /// Mirrors GetNextItem: it brings the last record above back to the front and sends the current
    /// page's last record to the list below.
    /// </summary>
    public RobRecordModel GetLastItem()
    {
        RobRecordModel model = null;
        if (predataList.Count > 0)
        {
            model = predataList[predataList.Count - 1];
            predataList.RemoveAt(predataList.Count - 1);
            currentdataList.Insert(0, model);
            reardataList.Insert(0, currentdataList[currentdataList.Count - 1]);
            currentdataList.RemoveAt(currentdataList.Count - 1);
        }
        upable = reardataList.Count > 0;
        downable = predataList.Count > 0;
        return model;
    }

}
