/*
 * Shows the tower results as a sliding window over a snapshot of the biz's records. totalSet is
 * split into preSet (scrolled past above), currentSet (bound to the pooled rows) and rearSet
 * (still below), and upable and downable follow whether rearSet and preSet are non-empty. InitInfo
 * must supply the biz before RefreshList, which rebuilds the window through DrawResultList; Goto
 * also rebuilds it, from the snapshot already taken. Recycled rows call GetNextItem or GetLastItem
 * to move one record across the window. StartDisplayResults plays a reveal with dragging blocked,
 * while Goto and OnDisable cancel it and set displayResultEnd so that recycled rows skip their
 * animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 经典炼狱成绩界面的滚动列表
/// </summary>
public class TowerRushResultScrollView : InfiniteScrollRect {

    TowerBiz biz;
    /// <summary>
    /// The flag starts false, so rows recycled before any reveal or Goto still play their scale-in.
    /// </summary>
    bool m_DisplayResultEnd = false;

    List<TowerResulInfo> totalSet = new List<TowerResulInfo>();
    List<TowerResulInfo> preSet = new List<TowerResulInfo>();
    List<TowerResulInfo> currentSet = new List<TowerResulInfo>();
    List<TowerResulInfo> rearSet = new List<TowerResulInfo>();

    [SerializeField]
    float m_Interval = 1f;
    public float interval
    {
        get { return m_Interval; }
        set { m_Interval = value; }
    }

    public bool displayResultEnd
    {
        get { return m_DisplayResultEnd; }
        private set { m_DisplayResultEnd = value; }
    }

    public void InitInfo(TowerBiz _biz)
    {
        biz = _biz;
    }

    public void RefreshList()
    {
        totalSet.Clear();
        // Copies the entries into totalSet, so the window is built from the list as it stood at
        // refresh time.
        totalSet.AddRange(biz.TowerResulInfoList);

        DrawResultList(0);
    }

    public void Goto(int _index)
    {
        if (totalSet == null || totalSet.Count == 0)
            return;

        // Goto cancels any running reveal, unlocks dragging and marks the reveal finished before
        // it redraws at the requested index.
        StopCoroutine("Co_DisplayResults");
        disableDrag = false;
        dragging = false;
        displayResultEnd = true;

        DrawResultList(_index);
    }

    public TowerResulInfo GetNextItem()
    {
        TowerResulInfo _info = new TowerResulInfo();
        if (rearSet.Count > 0)
        {
            // The window keeps its size: with pre [], cur [A,B,C] and rear [D,E], the call returns
            // D and leaves pre [A], cur [B,C,D] and rear [E].
            _info = rearSet[0];
            rearSet.RemoveAt(0);
            currentSet.Add(_info);

            preSet.Add(currentSet[0]);
            currentSet.RemoveAt(0);
        }
        upable = rearSet.Count > 0;
        downable = preSet.Count > 0;

        return _info;
    }

    public TowerResulInfo GetLastItem()
    {
        TowerResulInfo _info = new TowerResulInfo();
        if (preSet.Count > 0)
        {
           // This mirrors GetNextItem: the last record of preSet moves to the front of currentSet,
           // and the last record of currentSet moves to the front of rearSet.
           _info = preSet[preSet.Count - 1];
            preSet.RemoveAt(preSet.Count - 1);
            currentSet.Insert(0,_info);

            rearSet.Insert(0, currentSet[currentSet.Count - 1]);
            currentSet.RemoveAt(currentSet.Count - 1);
        }
        upable = rearSet.Count > 0;
        downable = preSet.Count > 0;

        return _info;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        StopCoroutine("Co_DisplayResults");
        disableDrag = false;
        dragging = false;
        displayResultEnd = true;
    }

    void DrawResultList(int _startIndex)
    {
        BindChildren();

        preSet.Clear();
        currentSet.Clear();
        rearSet.Clear();

        // The start index is clamped so the window stays full where possible. With 10 records and
        // 5 rows, Goto(8) starts at 5: preSet holds 0-4, currentSet holds 5-9 and rearSet is
        // empty. With 3 records and 5 rows, it starts at 0 with 3 current records.
        int _bundleIndex = Mathf.Clamp(_startIndex, 0, Mathf.Max(0, totalSet.Count - infiniteItemList.Count));
        int _currentCount = Mathf.Min(infiniteItemList.Count, totalSet.Count - _bundleIndex);

        preSet.AddRange(totalSet.GetRange(0, _bundleIndex));
        currentSet.AddRange(totalSet.GetRange(_bundleIndex, _currentCount));
        if (totalSet.Count - preSet.Count - currentSet.Count > 0)
        {
            rearSet.AddRange(totalSet.GetRange(_bundleIndex + _currentCount, totalSet.Count - preSet.Count - currentSet.Count));
        }

        upable = rearSet.Count > 0;
        downable = preSet.Count > 0;

        ArrangePositionFromTop();

        // Assumes every row has the first row's height, and needs at least one pooled row.
        float _itemHeight = infiniteItemList[0].mRect.rect.height;
        // The minimum is moved back by the skipped rows, and the maximum adds the full list height
        // less the viewport, clamped at 0. With 10 rows of 100 in a 400-high view, the range is
        // 600.
        contentMinY = content.localPosition.y - _bundleIndex * _itemHeight;
        contentMaxY = contentMinY + Mathf.Clamp(_itemHeight * totalSet.Count - mRectTransform.rect.height, 0, float.MaxValue);
        for (int i = 0; i < infiniteItemList.Count; ++i)
        {
            TowerRushResultItem _towerRushResultItem = infiniteItemList[i] as TowerRushResultItem;
            if (i < currentSet.Count)
            {
                _towerRushResultItem.gameObject.SetActive(true);
                // StopScale restores full scale on rows that may still be mid-animation from an
                // earlier reveal.
                _towerRushResultItem.StopScale();
                _towerRushResultItem.InitInfo(currentSet[i]);
            }else
            {
                _towerRushResultItem.gameObject.SetActive(false);
            }
        }
    }

    public void StartDisplayResults()
    {
        displayResultEnd = false;
        StartCoroutine("Co_DisplayResults");
    }

    IEnumerator Co_DisplayResults()
    {
        disableDrag = true;
        dragging = true;
        // Starting the delay at interval lets the first row fire on the first frame, because it
        // already exceeds half the interval.
        float _delay = interval;

        int _displayedIndex = 0;
        int _hiddenIndex = 0;
        // The first three pooled rows are hidden before the reveal. Pooled rows from index 3
        // onward are not hidden here.
        while (_hiddenIndex < 3)
        {
            infiniteItemList[_hiddenIndex].gameObject.SetActive(false);
            ++_hiddenIndex;
        }
        TowerRushResultItem _towerRushResultItem = null;

        // Each time the accumulated time passes half the interval, the next row starts scaling.
        // With interval 1, rows start about 0.5 s apart, and each then waits its own 0.5 s before
        // it grows.
        while (_displayedIndex < Mathf.Min(totalSet.Count, infiniteItemList.Count))
        {
            _delay += Time.deltaTime;
            if (_delay > interval * 0.5f)
            {
                _towerRushResultItem = infiniteItemList[_displayedIndex] as TowerRushResultItem;
                _towerRushResultItem.StartScale();
                ++_displayedIndex;
                _delay = 0.0f;
            }
            yield return null;
        }

        // The list auto-scrolls only when there are more than three records.
        if (totalSet.Count > 3)
        {
            yield return new WaitForSeconds(interval * 0.5f);

            float _height = infiniteItemList[0].mRect.rect.height;
            float _sumHeight = 0f;
            addOffsetY = 1f;
            _delay = 0f;
            while (contentMaxY - content.localPosition.y>0f)
            {
                _delay += Time.deltaTime;
                if (_delay < interval)
                {
                    if (_sumHeight < _height - 0.01f)
                    {
                        // Within each interval, per-frame steps of about two row heights per
                        // second are written to addOffsetY. The steps are clamped so that they
                        // total one row height, and the loop then pauses until the interval
                        // elapses. With height 100 and interval 1, the content moves about 100 in
                        // 0.5 s and then rests for about 0.5 s.
                        _sumHeight += addOffsetY = Mathf.Clamp(_height *Time.deltaTime * 2f, 0f, _height-_sumHeight);
                    }
                }else
                {
                    _sumHeight = 0;
                    _delay = 0.0f;
                }
                yield return null;
            }
            // Snaps the content exactly to contentMaxY after the loop overshoots or stops just
            // short.
            content.localPosition = content.localPosition.SetY(contentMaxY);
        }

        displayResultEnd = true;
        disableDrag = false;
        dragging = false ;
    }
    
}
