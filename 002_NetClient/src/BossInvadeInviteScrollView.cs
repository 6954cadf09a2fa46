/*
 * Scroll view over an invitee list that reuses a fixed set of item slots. RefreshContent binds the
 * data, and InitdataInfo splits it into three lists: entries scrolled past above, entries shown in
 * the slots, and entries still below. GetNextItem and GetLastItem move one entry at a time between
 * these lists as the view scrolls. After each move they reset the inherited upable and downable
 * flags, which say whether scrolling can continue.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 
/// 类说明：
/// 滑动控制（适用于Item数量不多；Item格子大小一致；Item格子总数已知）
/// 
/// Version： 1.0    2015/12/15
/// </summary>
public class BossInvadeInviteScrollView: InfiniteScrollRect
{
    /// <summary>
    /// Full invitee list from the last RefreshContent call; the three lists below hold its entries
    /// split by scroll position.
    /// </summary>
    List<BossChallengeInvitee> dataList;
    IBossInviteBiz biz;

    List<BossChallengeInvitee> predataList = new List<BossChallengeInvitee>();
    List<BossChallengeInvitee> currentdataList = new List<BossChallengeInvitee>();
    List<BossChallengeInvitee> reardataList = new List<BossChallengeInvitee>();

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="_list">data list</param>
    /// <param name="_biz">invite biz</param>
    public void RefreshContent(List<BossChallengeInvitee> _list,IBossInviteBiz _biz)
    {
        // A null list leaves the previous data and slots unchanged.
        if (null == _list) return;

        dataList = _list;

        biz = _biz;

        InitdataInfo();
    }

    void InitdataInfo()
    {
        content.gameObject.SetActive(true);

        ArrangePositionFromTop();

        predataList.Clear();
        currentdataList.Clear();
        reardataList.Clear();

        // With 5 slots and 8 invitees, entries 0–4 become current and entries 5–7 go to the rear
        // list; upable is true and downable is false.
        int count = Mathf.Min(infiniteItemList.Count, dataList.Count);
        currentdataList.AddRange(dataList.GetRange(0, count));

        if (dataList.Count > infiniteItemList.Count)
        {
            reardataList.AddRange(dataList.GetRange(infiniteItemList.Count, dataList.Count - infiniteItemList.Count));
        }

        upable = reardataList.Count > 0;
        downable = predataList.Count > 0;

        Go_BossAttackInviteItem _item = null;

        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            _item = infiniteItemList[i] as Go_BossAttackInviteItem;

            if (i < dataList.Count)
            {
                _item.gameObject.SetActive(true);
                _item.Init(dataList[i],biz);
                
            }
            else
            {
                _item.gameObject.SetActive(false);
            }
        }

        // The height of the first slot sizes the scroll range, so at least one slot must exist;
        // all slots are taken to share that height.
        float _offset = infiniteItemList[0].mRect.sizeDelta.y;
        contentMinY = content.localPosition.y;
        // With 100-high slots, 10 invitees and a 400-high viewport, the range is 600 above the
        // start; the clamp makes it 0 when everything fits.
        contentMaxY = contentMinY + Mathf.Clamp(_offset * dataList.Count - mRectTransform.rect.height, 0, float.MaxValue);
    }

    /// <summary>
    /// 获取下一个Item数据
    /// </summary>
    /// <returns></returns>
    public BossChallengeInvitee GetNextItem()
    {
        BossChallengeInvitee _invitee = default(BossChallengeInvitee);

        // One entry shifts down: the first rear entry joins the end of current, and current's
        // first entry moves to the end of the pre list. Current keeps its length.
        if (reardataList.Count > 0)
        {
            _invitee = reardataList[0];

            reardataList.RemoveAt(0);
            currentdataList.Add(_invitee);
            predataList.Add(currentdataList[0]);
            currentdataList.RemoveAt(0);
        }

        upable = reardataList.Count > 0;
        downable = predataList.Count > 0;

        // Returns the entry that now belongs in the bottom slot, or the default value when nothing
        // is left below.
        return _invitee;
    }

    /// <summary>
    /// 获取上一个Item数据
    /// </summary>
    /// <returns></returns>
    public BossChallengeInvitee GetLastItem()
    {
        BossChallengeInvitee _invitee = default(BossChallengeInvitee);

        // Mirror of GetNextItem: the last pre entry goes to the front of current, and current's
        // last entry goes to the front of the rear list.
        if (predataList.Count > 0)
        {
            _invitee = predataList[predataList.Count - 1];

            predataList.RemoveAt(predataList.Count - 1);
            currentdataList.Insert(0, _invitee);
            reardataList.Insert(0, currentdataList[currentdataList.Count - 1]);
            currentdataList.RemoveAt(currentdataList.Count - 1);
        }

        upable = reardataList.Count > 0;
        downable = predataList.Count > 0;

        return _invitee;
    }
}
