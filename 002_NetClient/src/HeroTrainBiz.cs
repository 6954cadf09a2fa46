/*
 * Runs hero training for the current hero. RequestTrainResult checks that enough of the chosen
 * tier's items are held for trainTimes runs, then asks the server for a result. The reply is
 * stored as an unsaved temporary result, both here and on the hero module as a string.
 * AffirmTrainValue asks the server to save it, and that reply adds the result to the hero's
 * accumulated totals and clears the temporary state. IsServerInquiring is true between each
 * request and its reply. A hero switch reloads the temporary result from that hero's string and
 * raises HeroChangeEvent.
 */
using System;
using UniRx;
using static HeroModule;


public class HeroTrainBiz : CatBizBase
{
    public delegate void HeroTrainHandler();

    private HeroTrainResultData currentHeroTrainResult;

    /// <summary>
    /// Subscription to current-hero changes made in the constructor; only DisposeSubscribe releases
    /// it.
    /// </summary>
    private IDisposable subscribe;

    private ReactiveProperty<bool> m_serverInquiringFlag;

    /// <summary>
    /// Set when a training result arrives and cleared after a successful save; it can also be set
    /// from outside.
    /// </summary>
    private bool hasUnSaveTrainResult;

    /// <summary>
    /// Number of runs per request. It multiplies every item cost and is sent to the server as a
    /// byte.
    /// </summary>
    private int trainTimes = 1;
    private HeroTrainType trainType;
    /// <summary>
    /// Kept only until a successful training reply invokes it. A failed reply leaves it stored.
    /// </summary>
    private Action<HeroTrainResultData> trainResultWinCallBack;
    private Action<HeroTrainResultData, HeroTrainResultData> affirmTrainValueCallBack;
    private event HeroTrainHandler m_changeEvent;

    /// <summary>
    /// These accessors wrap the private event, which only OnHeroChange raises.
    /// </summary>
    public event HeroTrainHandler HeroChangeEvent
    {
        add
        {
            m_changeEvent += value;
        }

        remove
        {
            m_changeEvent -= value;
        }
    }



    public HeroTrainBiz()
        : base()
    {
        trainType = HeroTrainType.Normal; ;
        hasUnSaveTrainResult = false;
        IsServerInquiring = new ReactiveProperty<bool>(false);
        // Hero switches are routed to OnHeroChange until DisposeSubscribe is called.
        subscribe = HeroModule.BizHero.SubscribeCurrentHeroId(OnHeroChange);
    }

    #region 属性

    public HeroTrainResultData CurrentHeroTrainResult
    {
        get
        {
            return currentHeroTrainResult;
        }
    }

    public bool HasUnSaveTrainResult
    {
        get { return hasUnSaveTrainResult; }
        set { hasUnSaveTrainResult = value; }
    }

    public HeroTrainType TrainType
    {
        get { return trainType; }
        set { trainType = value; }
    }

    public int TrainTimes
    {
        get { return trainTimes; }
        set { trainTimes = value; }
    }

    //正在询问TrainResult
    public ReactiveProperty<bool> IsServerInquiring
    {
        // 只读，不允许外部set
        get { return m_serverInquiringFlag; }
        private set { m_serverInquiringFlag = value; }
    }
    #endregion

    public void DisposeSubscribe()
    {
        if (subscribe != null)
            subscribe.Dispose();
    }

    #region 功能函数
    /// <summary>
    /// 获得培养的静态数据
    /// </summary>
    /// <returns></returns>
    public RefHeroTrain QueryTrainStaticData()
    {
        RefHeroTrain refData = null;
        int actorId = HeroModule.BizHero.GetCurrentHero();
        BoHeroInfoStruct boData = HeroModule.BizHero.GetBoHeroData(actorId);
        int actorLevel = boData.level;
        // Limits and costs come from the row for the hero's current level, so they change as the
        // hero levels up.
        refData = RefHeroTrain.GetDataByActorLevel(actorLevel);
        return refData;
    }
    /// <summary>
    /// 获得英雄累计培养的数据
    /// </summary>
    /// <returns></returns>
    public HeroTrainResultData QueryTrainAccumulativeData()
    {

        HeroTrainResultData _trainResult;
        int _actorId = HeroModule.BizHero.GetCurrentHero();
        _trainResult = HeroModule.BizHero.GetHeroTrainData(_actorId);
        return _trainResult;
    }


    /// <summary>
    /// 获得本次培养的结果
    /// </summary>
    /// <param name="_callBack"></param>
    /// <returns></returns>
    public void RequestTrainResult(Action<HeroTrainResultData> _callBack)
    {

        int _actorId = HeroModule.BizHero.GetCurrentHero();
        BoHeroInfoStruct _heroInfo = HeroModule.BizHero.GetBoHeroData(_actorId);
        RefHeroTrain _heroRageCost = RefHeroTrain.GetDataByActorLevel(_heroInfo.level);
        switch (trainType)
        {
            case HeroTrainType.Normal:
                // Each tier checks its first item against trainTimes times its cost; trainTimes 10
                // with cost 5 needs 50 held. A second item is checked only when the id list has
                // more than one entry. On any shortage the lack handler runs and nothing is sent,
                // so the callback is not stored and the flag is left as it was.
                if (Singleton<ItemManager>.Instance.GetItemNum(_heroRageCost.NormalRageId[0]) < trainTimes * _heroRageCost.NormalRageCost[0])
                {
                    Singleton<ItemManager>.Instance.ProcessItemLack(_heroRageCost.NormalRageId[0]);
                    return;
                }
                else
                {
                    if (_heroRageCost.NormalRageId.Count > 1 && Singleton<ItemManager>.Instance.GetItemNum(_heroRageCost.NormalRageId[1]) < trainTimes * _heroRageCost.NormalRageCost[1])
                    {
                        Singleton<ItemManager>.Instance.ProcessItemLack(_heroRageCost.NormalRageId[1]);
                        return;
                    }
                }

                break;
            case HeroTrainType.Advanced:

                if (Singleton<ItemManager>.Instance.GetItemNum(_heroRageCost.SeniorRageId[0]) < trainTimes * _heroRageCost.SeniorRageCost[0])
                {
                    Singleton<ItemManager>.Instance.ProcessItemLack(_heroRageCost.SeniorRageId[0]);
                    return;
                }
                else
                {
                    if (_heroRageCost.SeniorRageId.Count > 1 && Singleton<ItemManager>.Instance.GetItemNum(_heroRageCost.SeniorRageId[1]) < trainTimes * _heroRageCost.SeniorRageCost[1])
                    {
                        Singleton<ItemManager>.Instance.ProcessItemLack(_heroRageCost.SeniorRageId[1]);
                        return;
                    }
                }

                break;
            case HeroTrainType.Extreme:

                if (Singleton<ItemManager>.Instance.GetItemNum(_heroRageCost.PrimeRageid[0]) < trainTimes * _heroRageCost.PrimeRageCost[0])
                {
                    Singleton<ItemManager>.Instance.ProcessItemLack(_heroRageCost.PrimeRageid[0]);
                    return;
                }
                else
                {
                    if (_heroRageCost.PrimeRageid.Count > 1 && Singleton<ItemManager>.Instance.GetItemNum(_heroRageCost.PrimeRageid[1]) < trainTimes * _heroRageCost.PrimeRageCost[1])
                    {
                        Singleton<ItemManager>.Instance.ProcessItemLack(_heroRageCost.PrimeRageid[1]);
                        return;
                    }
                }
                break;
        }
        // A trainType outside the three cases skips all item checks and goes straight to the
        // request.
        trainResultWinCallBack = _callBack;
        IsServerInquiring.Value = true;
        HeroModule.BizHero.HeroTrainRefresh(_actorId, (byte)trainTimes, (byte)(int)trainType, OnReceiveTrainResult);
    }
    /// <summary>
    /// 响应“开始培养”网络请求
    /// </summary>
    /// <param name="_isSuccessful"></param>
    /// <param name="_tempAttrString"></param>
    private void OnReceiveTrainResult(bool _isSuccessful, string _tempAttrString)
    {
        IsServerInquiring.Value = false;
        if (_isSuccessful)
        {
            // The result is parsed from the server's attribute string. The same string is stored
            // on the hero module so OnHeroChange can rebuild it later.
            currentHeroTrainResult = new HeroTrainResultData(_tempAttrString);
            hasUnSaveTrainResult = true;
            int _actorId = HeroModule.BizHero.GetCurrentHero();
            HeroModule.BizHero.SetHeroTrainTempString(_actorId, _tempAttrString);

            if (trainResultWinCallBack != null)
            {
                trainResultWinCallBack(currentHeroTrainResult);
                trainResultWinCallBack = null;
            }
        }
    }
    /// <summary>
    /// 当点击“确定加成”按钮是发送请求
    /// </summary>
    /// <param name="_callBack"></param>
    public void AffirmTrainValue(Action<HeroTrainResultData, HeroTrainResultData> _callBack)
    {
        // Sends the save request for the current hero without checking HasUnSaveTrainResult.
        IsServerInquiring.Value = true;
        affirmTrainValueCallBack = _callBack;
        int _actorId = 0;
        _actorId = HeroModule.BizHero.GetCurrentHero();
        HeroModule.BizHero.HeroTrainSave(_actorId, OnReceiveAffirmTrainValue);
    }
    /// <summary>
    /// 是否全部属性值已满
    /// </summary>
    /// <returns></returns>
    public bool IsAllCapacityFull()
    {
        RefHeroTrain _refData = QueryTrainStaticData();
        HeroTrainResultData accumulationData = QueryTrainAccumulativeData();
        // Returns false as soon as any of the five accumulated stats is below its level limit. It
        // returns true only when all five meet or exceed their limits.
        if (accumulationData.MaxHp < _refData.HpLimit)
        {
            return false;
        }
        if (accumulationData.PhyAtt < _refData.PhyAtLimit)
        {
            return false;
        }
        if (accumulationData.PhyDef < _refData.PhyDfLimit)
        {
            return false;
        }
        if (accumulationData.MagicAtt < _refData.MagAtLimit)
        {
            return false;
        }
        if (accumulationData.MagicDef < _refData.MagDfLimit)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 响应“确定加成”网络请求的回调
    /// </summary>
    /// <param name="_isSuccessful"></param>
    /// <param name="_actorId"></param>
    private void OnReceiveAffirmTrainValue(bool _isSuccessful, int _actorId)
    {
        IsServerInquiring.Value = false;
        if (_isSuccessful)
        {
            // Read before AddHeroTrainData, so the callback receives the old totals alongside the
            // result being added.
            HeroTrainResultData beforeAffirmData = HeroModule.BizHero.GetHeroTrainData(_actorId);
            HeroModule.BizHero.AddHeroTrainData(_actorId, currentHeroTrainResult);
            if (affirmTrainValueCallBack != null)
            {
                affirmTrainValueCallBack(beforeAffirmData, currentHeroTrainResult);
                affirmTrainValueCallBack = null;
            }
            hasUnSaveTrainResult = false;
            // The reset comes after the callback, so the callback still sees the values. Clearing
            // the stored string stops OnHeroChange from rebuilding this result.
            currentHeroTrainResult.Reset();
            HeroModule.BizHero.SetHeroTrainTempString(_actorId, string.Empty);
        }
    }
    /// <summary>
    /// 换英雄时的回调
    /// </summary>
    /// <param name="_actorId"></param>
    private void OnHeroChange(int _actorId)
    {
        // A non-empty string means that hero has an unsaved result, which is rebuilt. Otherwise
        // the current result is reset.
        string tempString = HeroModule.BizHero.GetHeroTrainTempString(_actorId);
        if (!string.IsNullOrEmpty(tempString))
        {
            currentHeroTrainResult = new HeroTrainResultData(tempString);
        }
        else
        {
            currentHeroTrainResult.Reset();
        }
        if (null != m_changeEvent)
        {
            m_changeEvent();
        }
    }
    #endregion
    #region 功能开启判断
    /// <summary>
    /// Static check that needs no instance. It returns false below the team level in the
    /// function-open record with id 33, and false when all five stats have reached their limits.
    /// </summary>
    public static bool IsHeroTrainable(int _actorId)
    {
        bool _isTrainable = false;
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(33).TeamLevelNeed)
        {
            _isTrainable = false;
            return _isTrainable;
        }
        RefHeroTrain _refData = null;
        BoHeroInfoStruct boData = HeroModule.BizHero.GetBoHeroData(_actorId);
        int actorLevel = boData.level;
        _refData = RefHeroTrain.GetDataByActorLevel(actorLevel);
        HeroTrainResultData _accumulationData = HeroModule.BizHero.GetHeroTrainData(_actorId);
        if (_accumulationData.MaxHp >= _refData.HpLimit && _accumulationData.PhyAtt >= _refData.PhyAtLimit
            && _accumulationData.PhyDef >= _refData.PhyDfLimit && _accumulationData.MagicAtt >= _refData.MagAtLimit
            && _accumulationData.MagicDef >= _refData.MagDfLimit)
        {
            _isTrainable = false;
            return _isTrainable;
        }
        // Otherwise the hero is trainable only if the first normal item covers ten trainings; a
        // cost of 5 needs at least 50 held.
        _isTrainable = Singleton<ItemManager>.Instance.GetItemNum(_refData.NormalRageId[0]) >= _refData.NormalRageCost[0] * 10;
        return _isTrainable;
    }
    #endregion

}
