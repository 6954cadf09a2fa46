/*
 * Runs the star-reward list as a sliding window over reward indexes 0 to RewardCount-1, split into
 * preSet, currentSet and rearSet. RefreshData must be called with the biz first. It rebuilds the
 * window, sets the scroll bounds, gives each pooled row its index, and then scrolls smoothly to
 * the first unclaimed tier through Co_MoveTo. Recycled rows pull their index from GetNext or
 * GetLast. Here upable tracks preSet and downable tracks rearSet, and the rows are laid out from
 * the bottom.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 层数挑战星级奖励滚动列表
/// </summary>
public class TowerStarRewardScrollRect : InfiniteScrollRect
{
    TowerBiz towerBiz;
    public TowerBiz Biz { get { return towerBiz; } }

    /// <summary>
    /// Co_MoveTo uses this fixed row height for its target, while the scroll bounds use the
    /// measured row height.
    /// </summary>
    float rewardItemHeight = 138f;
    List<int> totalSet = new List<int>();
    List<int> preSet=new List<int>();
    List<int> currentSet = new List<int>();
    List<int> rearSet = new List<int>();
    public void RefreshData(TowerBiz _biz)
    {
        towerBiz = _biz;
        content.gameObject.SetActive(true);
        ArrangePositionFromBottom();
        totalSet.Clear();
        preSet.Clear();
        currentSet.Clear();
        rearSet.Clear();
        for (int i = 0; i < RefTowerStarReward.RewardCount; ++i)
        {
            totalSet.Add(i);
        }
        // The window always restarts at index 0 and holds as many tiers as there are pooled rows.
        currentSet.AddRange(totalSet.GetRange(0, Mathf.Min(infiniteItemList.Count, totalSet.Count)));
        if (totalSet.Count > infiniteItemList.Count)
        {
            rearSet.AddRange(totalSet.GetRange(currentSet.Count, totalSet.Count - currentSet.Count));
        }
        upable = preSet.Count > 0;
        downable = rearSet.Count > 0;
        //更新层高
        float _itemHeight = infiniteItemList[0].GetComponent<RectTransform>().sizeDelta.y;
        contentMaxY = content.localPosition.y;
        // This equals contentMaxY minus the overflow of the list over the viewport, clamped at 0.
        // With 10 rows of 138 in a 552-high view, the overflow is 828, so contentMinY is
        // contentMaxY minus 828.
        contentMinY = -(-contentMaxY + Mathf.Clamp(_itemHeight * RefTowerStarReward.RewardCount - mRectTransform.rect.height, 0, float.MaxValue));

        for (int i=infiniteItemList.Count-1;i>=0;--i)
        {
            TowerStarRewardInfiniteItem _item = infiniteItemList[i] as TowerStarRewardInfiniteItem;
            // Rows are filled in reverse, so the last pooled row gets currentSet[0], to match the
            // bottom-first layout.
            int _index = infiniteItemList.Count - i - 1;
            // Indexes currentSet by pooled position; pooled items beyond RewardCount are skipped.
            if (_index >= currentSet.Count)
            {
                continue;
            }
            _item.index= currentSet[_index];
        }

        int _defaultIndex = 0;
        // Finds the first tier whose info is present and not gained, and stays at 0 when there is
        // none.
        for (int i = 0; i < RefTowerStarReward.RewardCount; ++i)
        {
            StarRewardInfo info = Biz.GetRewardInfoByIndex(i);

            if (info != null && !info.gained)
            {
                _defaultIndex = i;
                break;   
            }
        }
        MoveTo(_defaultIndex);//移动到第一个未领取星级奖励处
    }
    private void MoveTo(int _itemIndex)
    {
        StopCoroutine("Co_MoveTo");
        StartCoroutine("Co_MoveTo", _itemIndex);
    }

    public int GetLast()
    {
        int _dataIndex = 0;

        if (rearSet.Count > 0)
        {
            // When rearSet is empty nothing moves and 0 is returned.
            _dataIndex = rearSet[0];
            rearSet.RemoveAt(0);
            currentSet.Add(_dataIndex);

            preSet.Add(currentSet[0]);
            currentSet.RemoveAt(0);
        }
        upable = preSet.Count > 0;
        downable = rearSet.Count > 0;

        return _dataIndex;
    }

    public int GetNext()
    {
        int _dataIndex = 0;

        if (preSet.Count > 0)
        {
            // This mirrors GetLast: the last index of preSet moves to the front of currentSet, and
            // the last index of currentSet moves to the front of rearSet. It returns 0 when preSet
            // is empty.
            _dataIndex = preSet[preSet.Count - 1];
            preSet.RemoveAt(preSet.Count - 1);
            currentSet.Insert(0, _dataIndex);

            rearSet.Insert(0, currentSet[currentSet.Count - 1]);
            currentSet.RemoveAt(currentSet.Count - 1);
        }
        upable = preSet.Count > 0;
        downable = rearSet.Count > 0;

        return _dataIndex;
    }


    IEnumerator Co_MoveTo(int _itemIndex)
    {
        disableDrag = true;
        dragging = true;

        // Index 0 targets contentMaxY. Any other index subtracts index times 138 and adds half the
        // viewport: with index 5 and a 600-high view, the target is contentMaxY minus 390.
        float _targetY = _itemIndex == 0 ? contentMaxY : contentMaxY - _itemIndex * rewardItemHeight + mRectTransform.rect.height * 0.5f;
        float currentVelocity = 0;
        float y = 0f;

        while (Mathf.Abs(content.localPosition.y - _targetY) > 1f)
        {
            // SmoothDamp eases toward the target over about 0.2 s, and each frame's difference is
            // written to addOffsetY. The loop ends once the content is within 1 unit of the
            // target.
            y = Mathf.SmoothDamp(content.localPosition.y, _targetY, ref currentVelocity, 0.2f);
            addOffsetY = y - content.localPosition.y;
            yield return null;
        }

        disableDrag = false;
        dragging = false;
    }

    protected override void OnDisable()
    {
        // Stops any pending move when the list is disabled.
        StopCoroutine("Co_MoveTo");
    }
}
