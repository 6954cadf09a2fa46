/*
 * Shows a vertical tower of tiers in a recycled scroll list, where a fixed pool of item views
 * shows a sliding window over tier indices 0 to RefTower.Tiers + 1. DrawTowerList splits those
 * indices into the part before the window (preSet), the visible part (currentSet) and the part
 * after it (rearSet). It also sets the content scroll limits and fills the pool. GetLast and
 * GetNext then shift one index between the sets as the list scrolls. SelerpToTowerLayer glides the
 * content toward a tier in a coroutine and, on arrival, raises TowerLayerSelectEvent and runs the
 * caller's callback. Init must supply the TowerBiz before GotoTowerLayer is used, since stopping a
 * glide reads the biz's current progress tier.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ClimbingTowerScrollRect : InfiniteScrollRect
{
    /// <summary>
    /// 塔层顶部边距
    /// </summary>
    private float m_TowerTopHeight = 815.7f;
    /// <summary>
    /// 塔层底部边距
    /// </summary>
    private float m_TowerBottomHeight = 815.7f;
    /// <summary>
    /// 塔层高度
    /// </summary>
    private float m_TowerLayerHeight = 330.0f;
    /// <summary>
    /// 塔层选择事件
    /// </summary>
    public event ClimbingTowerScrollRectHandler TowerLayerSelectEvent;

    public delegate void ClimbingTowerScrollRectHandler(int _towerIndex);

    /// <summary>
    /// Holds every tier index from 0 to RefTower.Tiers + 1; preSet, currentSet and rearSet split it
    /// in ascending order, and GetLast and GetNext keep that split while moving indices between
    /// them.
    /// </summary>
    private List<int> totalSet = new List<int>();
    private List<int> preSet = new List<int>();
    private List<int> currentSet = new List<int>();
    private List<int> rearSet = new List<int>();

    /// <summary>
    /// Set by SelerpToTowerLayer and run once the glide arrives; a newer call replaces it, and
    /// StopSelerpTo does not run it.
    /// </summary>
    private System.Action scrollCallBack;

    public float towerTopHeight
    {
        get
        {
            return m_TowerTopHeight;
        }
    }
    public float towerBottomHeight
    {
        get
        {
            return m_TowerBottomHeight;
        }
    }
    public float towerLayerHeight
    {
        get
        {
            return m_TowerLayerHeight;
        }
    }

    #region 参数接口
    /// <summary>
    /// 虎塔顶层下标
    /// </summary>
    public int towerTopIndex
    { get; private set; }

    public void StopVelocity()
    {
        velocity = 0;
    }


    private TowerBiz towerBiz;
    public TowerBiz Biz
    {
        get { return towerBiz; }
    }

    public void Init(TowerBiz _biz)
    {
        towerBiz = _biz;
    }

    /// <summary>
    /// Rebuilds the list at once, then StopSelerpTo cancels any running glide, re-enables dragging
    /// and re-selects the current progress tier.
    /// </summary>
    public void GotoTowerLayer(int _towerIndex)
    {
        DrawTowerList(_towerIndex);
        StopSelerpTo();
    }

    public void SelerpToTowerLayer(int _towerIndex, System.Action _callBack = null)
    {
        // Without a biz or tier data nothing scrolls and the callback is never run.
        if (towerBiz == null) { return; }
        if (towerBiz.TowerTierInfos.Length < 1) { return; }
        scrollCallBack = _callBack;

        // Stopping first also fires the select event for the current progress tier before the new
        // glide starts.
        StopSelerpTo();
        // Started by name so that StopCoroutine("Co_GotoLayer") can stop it; Unity's string
        // overload only stops coroutines started by string.
        StartCoroutine("Co_GotoLayer", _towerIndex);
    }
    private void StopSelerpTo()
    {
        StopCoroutine("Co_GotoLayer");
        SelectTowertier(towerBiz.CurrentProgressTowerId.Value);
        disableDrag = false;
        dragging = false;
    }
    IEnumerator Co_GotoLayer(int _towerIndex)
    {
        // Dragging stays blocked until arrival or until StopSelerpTo restores it.
        disableDrag = true;
        dragging = true;
        // Tier 0 targets contentMaxY; other tiers go one layer height lower per tier above 1,
        // minus half the viewport height. With contentMaxY 0, tier 3 and a viewport 1000 high: 0 -
        // 2 × 330 - 500 = -1160.
        float hegiat = _towerIndex != 0 ?
                    /*塔顶高度*/contentMaxY - (_towerIndex - 1) * m_TowerLayerHeight -
                    /*除去塔顶高度的一半*/mRectTransform.rect.height * 0.5f :
                    contentMaxY;
        float dragValocity = 0.0f;
        // Runs until within 10 units of the target; SmoothDamp (0.5 s smoothing, top speed 5000)
        // gives the next y, and only its difference from the current y is written to addOffsetY
        // each frame.
        while (Mathf.Abs(content.localPosition.y - hegiat) > 10)
        {
            float realHeight = Mathf.SmoothDamp(content.localPosition.y, hegiat, ref dragValocity, 0.5f, 5000);
            addOffsetY = realHeight - content.localPosition.y;
            yield return null;
        }
        if (Mathf.Abs(content.localPosition.y - hegiat) <= 10)
        {
            SelectTowertier(_towerIndex);
            disableDrag = false;
            dragging = false;

            if (scrollCallBack != null)
            {
                scrollCallBack();
            }
        }
    }

    public void SelectTowertier(int _towerId)
    {
        // Only tiers 1 to RefTower.Tiers fire, so the extra indices 0 and Tiers + 1 added by
        // DrawTowerList never raise the event.
        if (_towerId > 0 && _towerId <= RefTower.Tiers && TowerLayerSelectEvent != null)
        {
            TowerLayerSelectEvent(_towerId);
        }
    }
    #endregion

    #region 对外接口
    /// <summary>
    /// 塔只可向下滚动
    /// </summary>
    /// <returns>返回上一个节点值</returns>
    public int GetLast()
    {
        // Returns 0 and changes nothing when preSet is empty.
        int _node = 0;
        if (preSet.Count > 0)
        {
            _node = preSet[preSet.Count - 1];
            preSet.RemoveAt(preSet.Count - 1);
            // The last index before the window joins the window's front and the window's last
            // index goes to the front of rearSet, so the window keeps its size. E.g. pre 0..6,
            // current 7..11 becomes pre 0..5, current 6..10, rear 11.
            currentSet.Insert(0, _node);

            rearSet.Insert(0, currentSet[currentSet.Count - 1]);
            currentSet.RemoveAt(currentSet.Count - 1);
        }

        upable = preSet.Count > 0;
        downable = rearSet.Count > 0;
        return _node;
    }

    public int GetNext()
    {
        int _node = 0;
        if (rearSet.Count > 0)
        {
            // Mirror of GetLast: the first index after the window is appended and the window's
            // first index moves to the end of preSet; returns 0 when rearSet is empty.
            _node = rearSet[0];
            rearSet.RemoveAt(0);
            currentSet.Add(_node);

            preSet.Add(currentSet[0]);
            currentSet.RemoveAt(0);
        }

        upable = preSet.Count > 0;
        downable = rearSet.Count > 0;
        return _node;
    }
    #endregion

    #region  私有函数
    private void DrawTowerList(int _startIndex)
    {
        BindChildren();
        totalSet.Clear();
        preSet.Clear();
        currentSet.Clear();
        rearSet.Clear();

        #region 参数整理
        // Two more entries than there are tiers; the fill loop below renders 0 as the bottom and
        // the last index as the top.
        for (int i = 0; i < RefTower.Tiers + 2; i++)
        {
            totalSet.Add(i);
        }
        towerTopIndex = totalSet[totalSet.Count - 1];

        //搜集并缓存数据
        int _k = Mathf.Clamp(_startIndex, 0, Mathf.Max(0, totalSet.Count - this.infiniteItemList.Count));
        int _l = Mathf.Min(this.infiniteItemList.Count, totalSet.Count - _k);
        preSet.AddRange(totalSet.GetRange(0, _k));
        currentSet.AddRange(totalSet.GetRange(_k, _l));
        if ((totalSet.Count - preSet.Count - currentSet.Count) > 0)
            rearSet.AddRange(totalSet.GetRange(_k + _l, (totalSet.Count - preSet.Count - currentSet.Count)));

        upable = preSet.Count > 0;
        downable = rearSet.Count > 0;

        #region 调整位置偏移
        // 如果往当前层数一下，需要增加一层的底部边距
        if (_k > 0)
        {
            // One bottom margin plus (_k - 1) layer heights; with _k = 0 the limit is 0.
            contentMaxY = towerBottomHeight + (_k - 1) * towerLayerHeight;
        }
        else
        {
            contentMaxY = 0.0f;
        }

        // 计算塔的满高度
        float towerHeight = m_TowerLayerHeight * (totalSet.Count - 2) + m_TowerTopHeight + m_TowerBottomHeight;
        // 计算可滚动最大高度
        contentMinY = contentMaxY - Mathf.Clamp(towerHeight - mRectTransform.rect.height, 0.0f, float.MaxValue);
        #endregion
        #endregion

        #region 数据填充
        // Walks the pool from last to first, so the last item shows currentSet[0]; items past the
        // end of currentSet are hidden.
        for (int i = infiniteItemList.Count - 1; i >= 0; i--)
        {
            ClimbingTowerInfiniteItem childUI = infiniteItemList[i] as ClimbingTowerInfiniteItem;
            int index = infiniteItemList.Count - i - 1;
            //当前值在当前可视区
            if (index < currentSet.Count)
            {
                childUI.gameObject.SetActive(true);
                childUI.RefreshTowerInfo(currentSet[index], currentSet[index] == towerTopIndex, currentSet[index] == 0);
            }
            //其他的隐藏
            else
            {
                childUI.gameObject.SetActive(false);
            }
        }
        // Items are laid out only after every one has been filled and shown or hidden.
        ArrangePositionFromBottom();
        #endregion
    }
    #endregion
}
