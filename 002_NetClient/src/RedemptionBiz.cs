/*
 * Forms a thin layer between the recovery UI and the persistent RedemptionMode. It forwards cap
 * checks, discounts and claim requests, and it stores each caller's callback so only successful
 * replies reach the UI. A successful single claim raises RedemptionRefreshList before the caller's
 * callback runs; the one-key path raises nothing. OneKeyAllGold and OneKeyAllDiamond are public
 * totals that each item view adds its prices into.
 */
using System;
using System.Collections.Generic;
using NetClient;

public class RedemptionBiz:CatBizBase
{
    private RedemptionMode redemptionMode;
    public delegate void Redemption();
    public event Redemption RedemptionRefreshList;

    private Action<bool> resourceBackRewardsOneKeyCallBack;
    private Action<bool> resourceBackRewardsCallBack;

    public int OneKeyAllGold;
    public int OneKeyAllDiamond;

    public RedemptionBiz()
    {
        redemptionMode = Singleton<PersistentMgr>.Instance.GetInterface<RedemptionMode>();
    }

    public bool IsMaxLimit(int _getVale,int _index)
    {
        return redemptionMode.IsMaxLimit(_getVale, _index);
    }

    public string GetMaxLimitTip(int _index)
    {
        return redemptionMode.GetMaxLimitTip(_index);
    }

    public void RedemptionRefreshListEvent()
    {
        if (RedemptionRefreshList != null)
        {
            RedemptionRefreshList();
        }
    }

    /// <summary>
    /// A missing index leaves the out value at 0, so an unlisted type reads as discount 0.
    /// </summary>
    public float GetDiscount(int _index)
    {
        var requirePercent = 0f;
        redemptionMode.GetRedemptionList().TryGetValue(_index, out requirePercent);
        return requirePercent;
    }

    public GainItemBatch GetResourceBackRewardsOneKey() { return redemptionMode.ResourceBackRewardsOneKeyItemBatch; }
    public GainItemBatch GetResourceBackRewards() { return redemptionMode.ResourceBackRewardsItemBatch; }
    public Dictionary<int, float> GetRedemptionList() { return redemptionMode.GetRedemptionList(); }

    public void ResourceBackRewardsOneKey(int _type, Action<bool> _callBack)
    {
        // Only the latest callback is kept. A second one-key request before the reply replaces it.
        resourceBackRewardsOneKeyCallBack = _callBack;
        redemptionMode.ResourceBackRewardsOneKey(_type, ResourceBackRewardsOneKeyCallBack);
    }
    private void ResourceBackRewardsOneKeyCallBack(bool _isOk)
    {
        if (_isOk)
        {
            if (resourceBackRewardsOneKeyCallBack != null)
            {
                resourceBackRewardsOneKeyCallBack(true);
            }
        }
    }

    public void ResourceBackRewards(int _type, int _id, Action<bool> _callBack)
    {
        // This field is overwritten on every call, so overlapping claims report to the most recent
        // caller.
        resourceBackRewardsCallBack = _callBack;
        redemptionMode.ResourceBackRewards(_type, _id, ResourceBackRewardsCallBack);
    }

    private void ResourceBackRewardsCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // The refresh fires first. By then RedemptionMode has already removed the claimed id,
            // so listeners see the updated list.
            RedemptionRefreshListEvent();
            if (resourceBackRewardsCallBack != null)
            {
                resourceBackRewardsCallBack(true);
            }
        }
    }
}
