/*
 * Business object for the tavern. It tracks whether a free star-soul draw is available and raises
 * starSoulLuckdrawableEvent only when that flag flips. It listens to the star-soul model's
 * red-point event through a handler that holds the tavern weakly, and it recalculates on each
 * level change.
 */
using System;
using UniRx;

/// <summary>
///酒馆建筑Biz
/// </summary>
public class Tavern : UnStableBuilding
{
    /// <summary>
    /// 星魂抽卡状态变更事件
    /// </summary>
    public event Action starSoulLuckdrawableEvent;

    /// <summary>
    /// Removes the model listener when the finalizer disposes it.
    /// </summary>
    IDisposable subscribe;

    /// <summary>
    /// 是否可进行抽乡豪抽卡
    /// </summary>
    bool m_StarSoulLuckdrawable;
    public bool starSoulLuckdrawable
    {
        get { return m_StarSoulLuckdrawable; }
        private set{ m_StarSoulLuckdrawable = value; }
    }

   
    StarSoulModel m_Model;
    StarSoulModel model
    {
        // Fetched from PersistentMgr on first use, then cached.
        get { return m_Model ?? (m_Model = Singleton<PersistentMgr>.Instance.GetInterface<StarSoulModel>()); }
    }

    /// <summary>
    /// 酒馆建筑Biz构造方法
    /// </summary>
    /// <param name="_data"> 建筑数据 </param>
    public Tavern(BuildingData _data) : base(_data)
    {
        // The initial state is computed before the handler is hooked.
        OnStarSoulLuckdrawStateChange();
        // The model goes into a local, so the handler captures m and weak rather than this, and
        // the model's event does not keep the tavern alive.
        var m = model;
        var weak = new WeakReference(this);
        Action handler = null;
        // While the tavern lives, the handler recalculates its state; once the tavern has been
        // collected, the next event removes the handler itself.
        handler = () =>
        {
            var t = weak.Target as Tavern;
            if (t != null) t.OnStarSoulLuckdrawStateChange();
            else m.UpdateRedPointEvent -= handler;
        };
        m.UpdateRedPointEvent += handler;
        // Disposed in the finalizer, which unhooks the handler from the model.
        subscribe = Disposable.Create(() => m.UpdateRedPointEvent -= handler);
    }

    /// <summary>
    /// 建筑等级变更
    /// </summary>
    /// <param name="_level"> 变更等级 </param>
    protected override void OnBuildingLevelChange(int _level)
    {
        base.OnBuildingLevelChange(_level);
        OnStarSoulLuckdrawStateChange();
    }

    void OnStarSoulLuckdrawStateChange()
    {
        int freeTimes = model.starSoulFreeTimes;
        bool preState = starSoulLuckdrawable;
        // Example: 2 free draws while unlocked give true, firing the event after a previous false;
        // a later call with 1 draw keeps true and fires nothing.
        starSoulLuckdrawable = freeTimes > 0 && isUnLocked;
        if (preState != starSoulLuckdrawable && starSoulLuckdrawableEvent!=null)
        {
            starSoulLuckdrawableEvent();
        }
    }

    ~Tavern()
    {
        if (subscribe != null)
            subscribe.Dispose();
        model.UpdateRedPointEvent -= OnStarSoulLuckdrawStateChange;
    }
}
