using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives the hero-soul chest draw, its cooldown, and up to five paid double rewards after each
/// draw.
/// </summary>
public class HeroSoulBoxBiz : CatBizBase
{
    public enum State
    {
        /// <summary>
        /// 无状态
        /// </summary>
        None,
        /// <summary>
        /// 普通的展示
        /// </summary>
        Results,
        /// <summary>
        /// 双倍开箱进行中
        /// </summary>
        DoubleDuring,
        /// <summary>
        /// 双倍开箱结束
        /// </summary>
        DoubleOver,
    }

    private HeroSoulBoxModel model;

    private Action<bool> queryHeroSoulBoxCallBack;
    private Action<bool> soulLuckDrawCallBack;
    private Action<bool, int> doubleAwardCallBack; 

    private State m_State;

    /// <summary>
    /// Reset to -1 after each successful draw; nothing in this class reads it.
    /// </summary>
    private int doubleSoulBoxAwardIndex { get; set; }

    public int doubleAccumulatedTimes { get; private set; }
    //当前抽取时间
    public float luckDrawTimer { get; private set; }
    //英雄英灵宝箱抽取冷却时间
    private float luckDrawInterval { get { return Singleton<GeneralDefine>.Instance.heroSoulBoxCoolDown; } }
    //获得刷新剩余时间
    public int refreshLeftSeconds { get { return Mathf.Clamp((int)(model.refreshDateTime - TimeUtil.GetCurrentTimeByClient()).TotalSeconds, 0, Int32.MaxValue); } }
    //获得宝箱状态
    public State state
    {
        get { return m_State; }
        // Every assignment raises stateChangeEvent, even when the value does not change.
        private set
        {
            m_State = value;

            if (this.stateChangeEvent != null)
            {
                this.stateChangeEvent(m_State);
            }
        }
    }
    //宝箱真实价格
    public int truePrice { get { return model.heroSoulBoxTruePrice; } }
    //宝箱虚假价格
    public int fakePrice { get { return model.heroSoulBoxFakePrice; } }

    public event Action reconnectedEvent;
    public event Action<int> doubleAwardEvent;
    public event Action<State> stateChangeEvent;

    public HeroSoulBoxBiz()
    {
        luckDrawTimer = 0;
        state = State.Results;
        doubleSoulBoxAwardIndex = -1;
        doubleAccumulatedTimes = 0;
        model = Singleton<PersistentMgr>.Instance.GetInterface<HeroSoulBoxModel>();
    }

    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();

        // After a reconnect the results are cleared and the state is set to None, so the
        // double-reward mode cannot be entered until a new draw succeeds.
        state = State.None;
        model.ClearHeroSoulLuckDrawResults();

        if (this.reconnectedEvent != null)
        {
            this.reconnectedEvent();
        }
    }

    protected override void OnDispose()
    {
        base.OnDispose();
    }

    //请求数据刷新
    public void RequestQueryHeroSoulBox(Action<bool> _callBack)
    {
        queryHeroSoulBoxCallBack = _callBack;
        model.RequestQuerySoulBox(new Action<bool>(this.QuerySoulBoxCallBack));
    }

    //查询当前展示英雄
    public int QuerySoulBoxShowHero(int _index)
    {
        int heroId = 0;

        // The index is clamped into range; an empty show list still makes this lookup throw.
        heroId = model.heroSoulBoxShowHero[Mathf.Clamp(_index, 0, model.heroSoulBoxShowHero.Count - 1)];

        return heroId;
    }

    //查询当前抽取结果
    public List<HeroSoulBoxModel.HeroSoulBoxResult> QueryHeroSoulResults()
    {
        return model.QueryHeroSoulBoxResults();
    }

    public bool QueryHeroSoulResult(int _index, out HeroSoulBoxModel.HeroSoulBoxResult _result)
    {
        return model.TryGetHeroSoulBoxResult(_index, out _result);
    }

    public bool TestSoulLuckDraw(out int _error)
    {
        if (Singleton<CharacterMgr>.Instance.VipLevel.Value < model.heroSoulBoxVipUnlock)
        {
            _error = 3;
            return false;
        }
        // luckDrawTimer holds the Time.time at which drawing becomes allowed again, not a time
        // remaining.
        if (luckDrawTimer > Time.time)
        {
            _error = 2;
            return false;
        }

        int curAmount = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);
        int costAmount = model.heroSoulBoxTruePrice;

        if (curAmount < costAmount)
        {
            _error = 1;
            return false;
        }
        _error = 0;
        return true;
    }

    public int CalculateDoubleAwardCost()
    {
        // The price goes up with each double reward already bought; past the end of the list the
        // last price repeats.
        int cutAmount = model.heroSoulBoxDoublePrice[Mathf.Clamp(doubleAccumulatedTimes, 0, model.heroSoulBoxDoublePrice.Count - 1)];

        return cutAmount;
    }

    public bool TestDoubleAward(out int _error)
    {
        int curAmount = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);
        int costAmount = CalculateDoubleAwardCost();
        if (curAmount < costAmount)
        {
            _error = 1;
            return false;
        }

        _error = 0;
        return true;
    }

    //请求抽取
    public void RequestSoulLuckDraw(Action<bool> _callBack)
    {
        // Set to None before the request, so EnterDoubleAwardMode is refused while the draw is
        // pending or after it fails.
        state = State.None;
        soulLuckDrawCallBack = _callBack;
        model.RequestSoulBoxLuckDraw(new Action<bool>(this.SoulLuckDrawCallBack));
    }

    private void QuerySoulBoxCallBack(bool _ok)
    {
        if (queryHeroSoulBoxCallBack != null)
        {
            queryHeroSoulBoxCallBack(_ok);
            queryHeroSoulBoxCallBack = null;
        }
    }

    private void SoulLuckDrawCallBack(bool _ok)
    {
        if (_ok)
        {
            state = State.Results;
            luckDrawTimer = Time.time + luckDrawInterval;
            doubleAccumulatedTimes = 0;
            doubleSoulBoxAwardIndex = -1;
        }

        if (soulLuckDrawCallBack != null)
        {
            soulLuckDrawCallBack(_ok);
            soulLuckDrawCallBack = null;
        }
    }

    public void EnterDoubleAwardMode()
    {
        if (state != State.Results)
        {
            return;
        }

        // Entering double mode also restarts the draw cooldown.
        luckDrawTimer = Time.time + luckDrawInterval;
        state = State.DoubleDuring;

        if (this.doubleAwardEvent != null)
        {
            // -1 tells listeners that no chest has been picked yet.
            this.doubleAwardEvent(-1);
        }
    }

    public void RequestDoubleAward(int _chestIndex, Action<bool, int> _callBack)
    {
        if (state != State.DoubleDuring)
        {
            return;
        }

        doubleAwardCallBack = _callBack;
        // Sends the number of the double reward being bought, counting from 1.
        model.RequestDoubleAward(doubleAccumulatedTimes + 1, new Action<bool, int>(DoubleAwardCallBack));
    }

    private void DoubleAwardCallBack(bool _ok, int _index)
    {
        if (_ok)
        {
            ++doubleAccumulatedTimes;
            // After the fifth paid double the mode ends and further requests are ignored.
            if (doubleAccumulatedTimes >= 5)
            {
                state = State.DoubleOver;
            }
        }

        if (this.doubleAwardEvent != null)
        {
            this.doubleAwardEvent(_index);
        }

        if (doubleAwardCallBack != null)
        {
            doubleAwardCallBack(_ok, _index);
            doubleAwardCallBack = null;
        }
    }
}
