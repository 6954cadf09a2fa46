/*
 * Feeds a fixed pool of DuelistRankItem rows from a longer ranking list by splitting the entries
 * into preList (scrolled off above), curList (shown) and rearList (not yet shown). InitData fills
 * these lists, sets the content's scroll range, orders the title data by score and binds each
 * pooled row. As rows wrap, they call GetNextData or GetPreviouData, which shift one entry between
 * the lists and update upable and downable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DuelistRankScrollRect : InfiniteScrollRect {
    private DuelistRankItem[] itemArray;
    private List<NetClient.DuelistRankInfo> datas = new List<NetClient.DuelistRankInfo>();
    private List<RefDuelistTitle> refDatas = new List<RefDuelistTitle>();
    private List<NetClient.DuelistRankInfo> preList = new List<NetClient.DuelistRankInfo>();
    private List<NetClient.DuelistRankInfo> curList = new List<NetClient.DuelistRankInfo>();
    private List<NetClient.DuelistRankInfo> rearList = new List<NetClient.DuelistRankInfo>();

    /// <summary>
    /// The empty override keeps the base Start from running, so setup happens only in InitData.
    /// </summary>
    protected override void Start()
    {
    }

    public void InitData(DuelistRankDetailBiz _biz)
    {
        datas.Clear();
        for(int i=0;i< _biz.Model.GetDuelistRankInfos().Count;i++)
        {
            NetClient.DuelistRankInfo info = _biz.Model.GetDuelistRankInfos()[i];
            int dataCount = datas.Count;
            //排序
            if (dataCount != 0 && info._rank < datas[dataCount - 1]._rank)
            {
                NetClient.DuelistRankInfo temp = datas[dataCount - 1];
                datas[dataCount - 1] = info;
                info = temp;
            }
            datas.Add(info);
        }

        preList.Clear();
		curList.Clear();
		rearList.Clear();

		//打开Content
		content.gameObject.SetActive(true);

		//Content下的Item
		itemArray = content.GetComponentsInChildren<DuelistRankItem>(true);
		// The first min(pool size, entry count) entries are shown, and any others start in
		// rearList.
		curList.AddRange(datas.GetRange(0, Mathf.Min(itemArray.Length, datas.Count)));
        if (datas.Count > itemArray.Length)
        {
            rearList.AddRange(datas.GetRange(itemArray.Length, datas.Count - itemArray.Length));
        }
		upable = rearList.Count > 0;
		downable = preList.Count > 0;

		//设置Content可移动的范围
		float itemHeight = itemArray[0].GetComponent<RectTransform>().sizeDelta.y;
		contentMinY = content.localPosition.y;
		// The scroll range is the total list height minus the viewport height, clamped at zero.
		// Ten entries of height 100 in a 400-tall view give contentMaxY = contentMinY + 600, while
		// three entries give no range. Reading itemArray[0] needs at least one pooled row.
		contentMaxY = contentMinY + Mathf.Clamp(itemHeight * datas.Count - mRectTransform.rect.height, 0, float.MaxValue);
       
		//将Content定位到顶部
		ArrangePositionFromTop();

        //对称号数据进行排序
        RefDuelistTitle.Foreach(delegate(RefDuelistTitle _refData)
        {
            int curCount = refDatas.Count;
            if (curCount != 0 && _refData.Score < refDatas[curCount - 1].Score)
            {
                RefDuelistTitle temp = refDatas[curCount - 1];
                refDatas[curCount - 1] = _refData;
                _refData = temp;
            }
            refDatas.Add(_refData);
            return false;
        });

        for (int i = 0; i < itemArray.Length; i++)
        {
            if (i < datas.Count)
            {
                itemArray[i].gameObject.SetActive(true);
                itemArray[i].InitData(this, datas[i]);
            }
            else
            {
                itemArray[i].gameObject.SetActive(false);
            }
        }
    }

    public RefDuelistTitle GetRefDuelistTitle(int curScore)
    {
        // Returns the first title from index 1 on whose Score exceeds curScore, or null if none
        // does. With scores 0, 100 and 300, a score of 150 returns the 300 entry.
        for (int i = 1; i < refDatas.Count; i++)
        {
            if(refDatas[i].Score > curScore)
            {
                return refDatas[i];
            }
        }
        return null;
    }

    public NetClient.DuelistRankInfo GetPreviouData()
    {
        NetClient.DuelistRankInfo data =null;
        if (preList.Count > 0)
        {
            data = preList[preList.Count - 1];
            preList.RemoveAt(preList.Count - 1);

            curList.Insert(0, data);
            rearList.Insert(0, curList[curList.Count - 1]);
            curList.RemoveAt(curList.Count - 1);
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;
        return data;
    }

    public NetClient.DuelistRankInfo GetNextData()
    {
        NetClient.DuelistRankInfo data =null;
        if (rearList.Count > 0)
        {
            // The head of rearList moves to the end of curList and the head of curList moves to
            // the end of preList, so curList keeps its size. With rearList empty, nothing changes
            // and null is returned.
            data = rearList[0];
            rearList.RemoveAt(0);

            curList.Add(data);
            preList.Add(curList[0]);
            curList.RemoveAt(0);
        }
        upable = rearList.Count > 0;
        downable = preList.Count > 0;
        return data;
    }
}
