/*
 * Plays back a list of rob records in a fixed pool of item slots. RefreshContent splits the
 * records into those before, inside and after the visible slots. It also sets the scroll limits
 * and the stop message, then starts InitdataInfo. InitdataInfo reveals one record every 0.3
 * seconds and scrolls one row for each record from the fourth on. GetNextItem and GetLastItem
 * slide the visible window over the shared lists and refresh upable and downable. Dragging stays
 * off until the last record is revealed together with the stop message.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RobingScrollView : InfiniteScrollRect
{
    private List<RobingRecordModel.RobingRecordItemModel> dataList;
    private RobingRecordItem[] itemSlotArray;
    /// <summary>
    /// predataList, currentdataList and reardataList together hold dataList in order: records
    /// scrolled past, records in the slots, and records still to come.
    /// </summary>
    List<RobingRecordModel.RobingRecordItemModel> predataList = new List<RobingRecordModel.RobingRecordItemModel>();
    List<RobingRecordModel.RobingRecordItemModel> currentdataList = new List<RobingRecordModel.RobingRecordItemModel>();
    List<RobingRecordModel.RobingRecordItemModel> reardataList = new List<RobingRecordModel.RobingRecordItemModel>();
    /// <summary>
    /// -1 means the content's starting y has not been recorded yet; once set, it is kept across
    /// later refreshes.
    /// </summary>
    private float fristP = -1;
    private string stopCode;
    /// <summary>
    /// Set once the stop message has been shown, so ShowTips does not show it a second time.
    /// </summary>
    private bool isShowTips = false;

    public void RefreshContent(RobBiz robBiz, RobingRecordModel model)
    {
        dataList = model.list;
        if (dataList == null)
            return;

        content.gameObject.SetActive(true);
        // Inactive slots are included; at least one slot is needed, because itemSlotArray[0] is
        // read below.
        itemSlotArray = content.GetComponentsInChildren<RobingRecordItem>(true);
        predataList.Clear();
        currentdataList.Clear();
        var currentCount = Mathf.Min(itemSlotArray.Length, dataList.Count);
        currentdataList.AddRange(dataList.GetRange(0, currentCount));
        reardataList.Clear();

        if (dataList.Count > itemSlotArray.Length)
        {
            reardataList.AddRange(dataList.GetRange(itemSlotArray.Length,
                            dataList.Count - itemSlotArray.Length));

        }

        for (int i = 0; i < itemSlotArray.Length; i++)
        {
            itemSlotArray[i].gameObject.SetActive(false);
        }

        upable = reardataList.Count > 0;
        downable = predataList.Count > 0;

        //这里是抢夺配方界面特殊需求，滚动条第一条数据为第0个位置
        if (fristP == -1)
        {
            fristP = content.localPosition.y;
        }

        RefUniformItem formulaItem = RefUniformItem.GetRefdata(robBiz.selCurrentFragmentID);
        // Stop code 1 fills the message with the localized name of the selected fragment; other
        // codes use the plain key.
        if (model.GetStopCode == 1)
        {
            stopCode = GameMessage.GetLang("RobingStopCode_" + model.GetStopCode, new object[] { GameMessage.GetLang(formulaItem.Name) });
        }
        else
        {
            stopCode = GameMessage.GetLang("RobingStopCode_" + model.GetStopCode);
        }

        var height = itemSlotArray[0].GetComponent<RectTransform>().sizeDelta.y;

        contentMinY = fristP;
        // The scroll range is the total list height minus the viewport height, never below zero:
        // 10 records of height 100 in a 400-high viewport give 600, while 3 such records give 0.
        contentMaxY = contentMinY + Mathf.Clamp(height * dataList.Count - mRectTransform.rect.height, 0, float.MaxValue);

        // Drag stays off until InitdataInfo has revealed the last record.
        disableDrag = true;
        isShowTips = false;
        content.gameObject.SetActive(true);

        ArrangePositionFromTop();

        StartCoroutine(InitdataInfo());
    }

    /// <summary>
    /// An empty list ends at once, which leaves drag disabled and shows no message.
    /// </summary>
    IEnumerator InitdataInfo()
    {
        var itemHeight = this.itemSlotArray[0].mRect.rect.height;
        for (int i = 0; i < dataList.Count; ++i)
        {
            // Records beyond the slot count are not bound to a slot here.
            if (i < itemSlotArray.Length)
            {
                itemSlotArray[i].gameObject.SetActive(true);
                this.itemSlotArray[i].InitRecord(dataList[i]);
            }

            // With three records or fewer nothing scrolls, so the last record ends the reveal
            // right away.
            if (dataList.Count <= 3 && i == dataList.Count - 1)
            {
                disableDrag = false;
                isShowTips = true;
                GameMessage.TipsMessage(stopCode, 200, 1);
                yield break;
            }
            // From the fourth record on, the list scrolls one item height over 0.3 seconds in
            // 0.016-second steps: with a height of 90 the speed is 300, so each step adds 4.8,
            // clamped so the content never passes contentMaxY.
            if (i > 2)
            {
                var t = 0.3f;
                var speed = itemHeight / t;
                while (t >= 0)
                {
                    t -= 0.016f;
                    addOffsetY = Mathf.Clamp(speed * 0.016f, 0, contentMaxY - content.localPosition.y);
                    if (t <= 0)
                    {
                        // When the last record's scroll finishes, drag is released and the stop
                        // message is shown.
                        if (i == dataList.Count - 1)
                        {
                            disableDrag = false;
                            isShowTips = true;
                            GameMessage.TipsMessage(stopCode, 200, 1);
                        }
                    }
                    yield return null;
                }
            }
            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// Slides the window one record forward: the head of reardataList enters the current slots and
    /// the oldest current record moves to predataList. Returns null when nothing follows.
    /// </summary>
    public RobingRecordModel.RobingRecordItemModel GetNextItem()
    {
        RobingRecordModel.RobingRecordItemModel data = null;
        if (reardataList.Count > 0)
        {
            data = reardataList[0];

            reardataList.RemoveAt(0);
            currentdataList.Add(data);
            predataList.Add(currentdataList[0]);
            currentdataList.RemoveAt(0);
        }

        upable = reardataList.Count > 0;
        downable = predataList.Count > 0;

        return data;
    }

    /// <summary>
    /// Mirror of GetNextItem that slides one record back; returns null at the start of the list.
    /// </summary>
    public RobingRecordModel.RobingRecordItemModel GetLastItem()
    {
        RobingRecordModel.RobingRecordItemModel data = null;
        if (predataList.Count > 0)
        {
            data = predataList[predataList.Count - 1];

            predataList.RemoveAt(predataList.Count - 1);
            currentdataList.Insert(0, data);
            reardataList.Insert(0, currentdataList[currentdataList.Count - 1]);
            currentdataList.RemoveAt(currentdataList.Count - 1);
        }

        upable = reardataList.Count > 0;
        downable = predataList.Count > 0;

        return data;
    }

    /// <summary>
    /// Lets the player see the stop message when confirming before the reveal has finished.
    /// </summary>
    public void ShowTips()
    {
        if (!isShowTips)
        {
            GameMessage.TipsMessage(stopCode, 200, 1);
        }
    }
}
