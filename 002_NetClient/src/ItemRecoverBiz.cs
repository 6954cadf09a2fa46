/*
 * Tracks the recovery countdown for an energy or vigour good. On construction it picks that
 * resource's config offset and language texts and subscribes to its countdown. On each tick it
 * records whether the resource is already at its upper limit, then publishes the seconds left.
 * OnDispose releases the subscriptions when the biz closes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;
using System.Collections.Generic;
using System;
/// <summary>
/// 补充道具的Biz
/// </summary>
public class ItemRecoverBiz : CatBizBase
{
    /// <summary>
    /// 属性管理
    /// </summary>
    public CurrencyMgr mCurrencyMgr;
    /// <summary>
    /// 拍平数据
    /// </summary>
    public RefUniformItem mRefUniformItem;
    /// <summary>
    /// 恢复倒计时
    /// </summary>
    public ReactiveProperty<int> mRecoverLeftTime = new ReactiveProperty<int>();
    /// <summary>
    /// 恢复时间偏移
    /// </summary>
    public int mRecoverOffset;
    /// <summary>
    /// 拍平购买数据
    /// </summary>
    public Good mGood;
    /// <summary>
    /// 是否已满
    /// </summary>
    public bool mIsFull;
    /// <summary>
    /// 恢复提示
    /// </summary>
    public string mRecoverTips;
    /// <summary>
    /// 已满提示
    /// </summary>
    public string mFullTips;
    public string mHasBuyDesc;
    public PointerEventData mPointerEventData;

    /// <summary>
    /// 事件管理
    /// </summary>
    protected List<IDisposable> subscribe = new List<IDisposable>();
    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="currencyMgr">属性管理类</param>
    /// <param name="good">数据</param>
    /// <param name="eventData">相对位置</param>
    public ItemRecoverBiz(CurrencyMgr currencyMgr, Good good, PointerEventData eventData)
    {
        mCurrencyMgr = currencyMgr;
        mGood = good;
        // Looked up before the switch because the item type decides which countdown is followed,
        // and both handlers compare against it.
        mRefUniformItem = RefUniformItem.GetRefdata(mGood.itemId);
        mPointerEventData = eventData;
		// Any type other than Energy or Vigour subscribes to nothing and leaves the offset at 0
		// and the texts null.
		switch (mRefUniformItem.ItemType)
		{
		case ItemType.Energy:
			subscribe.Add(mCurrencyMgr.EnergyRecoverTimeLeft.Subscribe(x => OnEnergyLeftTimeChange(x)));
				mRecoverOffset = RefGeneral.GetIntValue("EnergyRecoverTimeOffset");
			mRecoverTips = RefLanguage.GetLanguage("NextEnergyRecoverTime").Content;
			mFullTips = RefLanguage.GetLanguage("EnergyRecoverFull").Content;
			mHasBuyDesc = RefLanguage.GetLanguage("EnergyHasBuy").Content;
            subscribe.Add(Singleton<CurrencyMgr>.Instance.EnergyRecoverTimeLeft.Subscribe(x => OnEnergyLeftTimeChange(x)));
			break;
		case ItemType.Vigour:
			subscribe.Add(mCurrencyMgr.VigorRecoverTimeLeft.Subscribe(x => OnVigorLeftTimeChange(x)));
			mRecoverOffset = RefGeneral.GetIntValue("VigorRecoverTimeOffset");
			mRecoverTips = RefLanguage.GetLanguage("NextVigorRecoverTime").Content;
			mFullTips = RefLanguage.GetLanguage("VigorRecoverFull").Content;
			mHasBuyDesc = RefLanguage.GetLanguage("VigorHasBuy").Content;
            subscribe.Add(Singleton<CurrencyMgr>.Instance.VigorRecoverTimeLeft.Subscribe(x => OnVigorLeftTimeChange(x)));
			break;
		}
    }

    /// <summary>
    ///  Biz退出的时候清除保存的监听
    /// </summary>
    protected override void OnDispose()
    {
        // Disposes in reverse order, then clears the list so a later dispose finds nothing left to
        // release.
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }
    /// <summary>
    /// 精力恢复倒计时发生变化时的调用
    /// </summary>
    /// <param name="x">倒计时时间剩余的秒数</param>
    private void OnEnergyLeftTimeChange(int x)
    {
        // Ignores ticks when the bound good is not an energy item.
        if (this.mRefUniformItem.ItemType != ItemType.Energy)
        {
            return;
        }
        // 体力满了不会计时
        if (mCurrencyMgr.Energy.Value >= mCurrencyMgr.EnergyUpperLimit.Value)
        {
            mIsFull = true;
        }
        else
        {
            mIsFull = false;
        }
        // Published after mIsFull is set, so anything reacting to the new seconds already sees the
        // matching full flag.
        mRecoverLeftTime.Value = x;
    }
    /// <summary>
    /// 体力恢复计时发生变化时启用
    /// </summary>
    /// <param name="x"></param>
    private void OnVigorLeftTimeChange(int x)
    {
        if (this.mRefUniformItem.ItemType != ItemType.Vigour)
        {
            return;
        }
        // Same rule as energy: full once current vigour has reached its upper limit, whatever the
        // countdown says.
        if (mCurrencyMgr.Vigor.Value >= mCurrencyMgr.VigorUpperLimit.Value)
        {
            mIsFull = true;
        }
        else
        {
            mIsFull = false;
        }
        mRecoverLeftTime.Value = x;

    }
}
