/*
 * Shows the duelist title rewards in a recycled list, where a fixed set of item views stands in
 * for a longer list of rows. InitData builds one entry per title row, marks those the player's
 * best score has reached, and splits the entries into three windows: preList above the views,
 * curList in the views and rearList below. GetPreviouData and GetNextData slide the window by one
 * entry and refresh upable and downable for the base scroll class.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class DuelistRewardScrollRect : InfiniteScrollRect
{
    DuelistRewardItem[] itemArray = null;

    List<DuelistRewardData> datas = new List<DuelistRewardData>();
    List<DuelistRewardData> preList = new List<DuelistRewardData>();
    List<DuelistRewardData> curList = new List<DuelistRewardData>();
    List<DuelistRewardData> rearList = new List<DuelistRewardData>();

    protected override void Start() {
    }

    public void InitData(DuelistMainBiz _biz) {
        content.gameObject.SetActive(true);
        // Inactive children are included, so the pool size is every item view under content.
        itemArray = content.GetComponentsInChildren<DuelistRewardItem>(true);

        // 取得 TableRefData.
        RefDuelistTitle.Foreach(_refData => {
            DuelistRewardData data = new DuelistRewardData();
            data.RefData = _refData;

            bool curScoreCanGain = false;
            // A row counts as reached when the player's highest duelist score is at least the
            // row's Score.
            curScoreCanGain = _biz.Model.GetRpHighestDuelistScore().Value >= _refData.Score;
            data.HadBeenReached = curScoreCanGain;

            int count = datas.Count;
            // Each new entry is compared only with the current last one and swapped if its score
            // is lower, so an out-of-order row moves back by one place.
            if (count != 0 && data.RefData.Score < datas[count - 1].RefData.Score) {
                DuelistRewardData temp = datas[count - 1];
                datas[count - 1] = data;
                data = temp;
            }

            datas.Add(data);
            return false;
        });

        preList.Clear();
        curList.Clear();
        rearList.Clear();

        // The first views' worth of entries fill curList and the rest go to rearList. For example,
        // 6 views and 10 entries give 6 in curList and 4 in rearList.
        curList.AddRange(datas.GetRange(0, Mathf.Min(itemArray.Length, datas.Count)));
        if (datas.Count > itemArray.Length) {
            rearList.AddRange(datas.GetRange(itemArray.Length, datas.Count - itemArray.Length));
        }

        // upable means more entries wait below; downable means some are above.
        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        ArrangePositionFromTop();

        float cellHeiht = itemArray[0].GetComponent<RectTransform>().rect.height;

        contentMinY = content.localPosition.y;
        // The scroll range is total content height minus viewport height, never below 0. For
        // example, 10 rows of 100 in a view 400 high give 600.
        contentMaxY = contentMinY + Mathf.Clamp(cellHeiht * datas.Count - mRectTransform.rect.height,
            0, float.MaxValue);

        for (int i = 0; i < itemArray.Length; i++) {
            if (i < datas.Count) {
                itemArray[i].gameObject.SetActive(true);
                itemArray[i].InitData(this, datas[i]);
            }
            else {
                itemArray[i].gameObject.SetActive(false);
            }
        }

        // 最後 Clear 掉快取.
        datas.Clear();
    }

    public DuelistRewardData GetPreviouData(int _scoreOfBoundary) {
        DuelistRewardData data = null;

        // Moves the last entry above into the top of curList and pushes curList's bottom entry to
        // the front of rearList, so curList keeps its size. Returns null when nothing is above.
        if (preList.Count > 0) {
            data = preList[preList.Count - 1];

            // 刪除
            preList.RemoveAt(preList.Count - 1);
            // cur 加入
            curList.Insert(0, data);
            // rear 加入
            rearList.Insert(0, curList[curList.Count - 1]);
            // cur 刪除
            curList.RemoveAt(curList.Count - 1);
        }

        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        return data;
    }

    public DuelistRewardData GetNextData(int _scoreOfBoundary) {
        DuelistRewardData data = null;

        // Mirrors GetPreviouData: the first entry below joins the bottom of curList, and curList's
        // top entry moves to the end of preList.
        if (rearList.Count > 0) {
            data = rearList[0];
            // 刪除
            rearList.RemoveAt(0);
            // cur 加入
            curList.Add(data);
            // pre 加入
            preList.Add(curList[0]);
            // cur 刪除
            curList.RemoveAt(0);
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;

        return data;
    }
}
