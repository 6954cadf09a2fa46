//----------------------------------------------
//Describe：抽卡界面Data类
//----------------------------------------------
using System.Collections.Generic;
using NetClient;

public partial interface ILuckDrawNetwork
{
    /// <summary>
    /// Raised by SetActivityLuckdrawState after the new flag is stored.
    /// </summary>
    event System.Action ActivityLuckdrawStateChangeEvent;

    /// <summary>
    /// 重置事件，用于重置钻石单抽折扣次数
    /// </summary>
    event System.Action ResetEvent;

    /// <summary>
    /// Returns the one LuckDrawData object the model owns, so changes made through it affect the
    /// model.
    /// </summary>
    LuckDrawData GetLuckDrawData();

    /// <summary>
    /// 抽取英雄
    /// </summary>
    /// <param name="_etype"> 1-gold 2-diamond </param>
    /// <param name="_times"> 1 10 </param>
    /// <param name="_free"> 免费 1免费 0付费</param>
    void Send_DrawHero(byte _etype, byte _times, bool _free, System.Action<bool, List<LuckDrawResultInfo>> _callBack);

    /// <summary>
    /// Overwrites diamondLuckdrawTimes; the draw reply handler later adds paid diamond draws to it.
    /// </summary>
    void SetDiamondLuckdrawCount(int _count);
}

public partial interface ILuckDrawData
{
    /// <summary>
    /// 是否活动抽卡中
    /// </summary>
    bool isInActivityLuckDraw { get; }

    int dailyDiamondDiscountTimes { set; get; }

    string activityLuckDrawTime { get; }

    void SetActivityLuckdrawState(bool _inActivity);

    void SetActivityLuckDrawTimeString(string _timeString);
}

/// <summary>
/// Keeps the draw-pool state, sends draw requests and turns the server reply into a
/// LuckDrawResultInfo list for the caller. Only one request callback is held, so a new
/// Send_DrawHero replaces the callback of one still pending. Init must run for the daily reset
/// notify to be handled, and Unit removes that handler.
/// </summary>
public class LuckDrawModel : ILuckDrawNetwork, ILuckDrawData, IPersistent
{
    private System.Action<bool, List<LuckDrawResultInfo>> luckDrawCallBack;

    public event System.Action ActivityLuckdrawStateChangeEvent;

    /// <summary>
    /// 重置事件，用于重置钻石单抽折扣次数
    /// </summary>
    public event System.Action ResetEvent;

    // 卡池数据
    LuckDrawData luckDrawData = new LuckDrawData();

    // 活动卡池结束时间
    private string m_ActivityLuckDrawTime;
    public string activityLuckDrawTime
    {
        get { return m_ActivityLuckDrawTime; }
        private set { m_ActivityLuckDrawTime = value; }
    }

    // 是否在活动卡池
    private bool m_IsInActivityLuckDraw;
    public bool isInActivityLuckDraw
    {
        get { return m_IsInActivityLuckDraw; }
        private set { m_IsInActivityLuckDraw = value; }
    }

    // 钻石抽卡记录
    int diamondRecord;

    private int m_dailyDiamondDiscountTimes;
    /// <summary>
    /// Counts discounted single draws today. It is capped by the length of the VIP level's
    /// diamondDrawTimes list and zeroed by the reset notify.
    /// </summary>
    public int dailyDiamondDiscountTimes
    {
        set { m_dailyDiamondDiscountTimes = value; }
        get { return m_dailyDiamondDiscountTimes; }
    }

    public void Init()            
    {
        LogicSession.Instance.RegNotifyHandler(InCodes.ResetNotify, OnRecvResetNotify);
    }

    public void Unit()            
    {
        LogicSession.Instance.UnregNotifyHandler(InCodes.ResetNotify, OnRecvResetNotify);
    }

    public void SetActivityLuckdrawState(bool _inActivity)
    {
        isInActivityLuckDraw = _inActivity;

        // Checked for null because the event may have no subscribers.
        if (null != ActivityLuckdrawStateChangeEvent)
            ActivityLuckdrawStateChangeEvent();
    }

    public void SetActivityLuckDrawTimeString(string _timeString)
    {
        activityLuckDrawTime = _timeString;
    }

    public LuckDrawData GetLuckDrawData()
    {
        return luckDrawData;
    }

    public void SetDiamondLuckdrawCount(int _count)
    {
        luckDrawData.diamondLuckdrawTimes = _count;
    }

    /// <summary>
    /// 抽取卡牌
    /// </summary> 
    public void Send_DrawHero(byte _etype, byte _times, bool _free, System.Action<bool, List<LuckDrawResultInfo>> _callBack)
    {
        luckDrawCallBack = _callBack;
        // The snapshot is taken before sending, so the reply can tell whether this draw changed
        // the diamond balance.
        diamondRecord = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);

        ProtoSender.Send_DrawHero(_etype, _times, _free, LuckDrawCallBack);
    }

    /// <summary>
    /// 加载卡池价格
    /// </summary>
    /// <param name="_infoString"></param>
    public void AddLuckDrawBaseData(string _infoString)
    {
        if (string.IsNullOrEmpty(_infoString))
        {
            return;
        }

        // Index 0 is skipped, and indices 1 to 6 map to the six fields in order. Fewer than seven
        // parts throws IndexOutOfRangeException, and a non-numeric part throws FormatException.
        // Example: "x,2,3,0,1,4,100" sets goldTenTimes 2, goldOnceLuckDrawTotal 3, diamondTenTimes
        // 0, diamondOnceLuckDrawTotal 1, TodayFreeGold 4 and RemainPoint 100.
        string[] tempInfo = _infoString.Split(',');

        luckDrawData.goldTenTimes               = int.Parse(tempInfo[1]);
        luckDrawData.goldOnceLuckDrawTotal      = int.Parse(tempInfo[2]);
        luckDrawData.diamondTenTimes            = int.Parse(tempInfo[3]);
        luckDrawData.diamondOnceLuckDrawTotal   = int.Parse(tempInfo[4]);
        // IsGoldFree is not refreshed here; it reflects this count only if the gold timer is
        // applied afterwards.
        luckDrawData.TodayFreeGold              = int.Parse(tempInfo[5]);
        luckDrawData.RemainPoint                = int.Parse(tempInfo[6]);
    }

    /// <summary>
    /// 加载玩家的免费抽卡计时器
    /// </summary>
    /// <param name="_timerList"></param>
    public void AddLuckDrawTimerData(List<NetClient.MsgRemainTime> _timerList)
    {
        // Timer types other than the two free-draw ones are ignored. The remaining time is cast to
        // int before going through the LuckDrawData setter, which recomputes the free flag.
        for (int i = 0; i < _timerList.Count; i++)
        {
            switch ((PlayerTimerType)_timerList[i]._etype)
            {
                case PlayerTimerType.GoldDrawFree:
                    luckDrawData.GoldDrawFreeRemainTime = (int)_timerList[i]._remain_tm;
                    break;
                case PlayerTimerType.DiaDrawFree:
                    luckDrawData.DiaDrawFreeRemainTime = (int)_timerList[i]._remain_tm;
                    break;
            }
        }
    }

    /// <summary>
    /// 卡牌抽取的处理
    /// </summary>
    /// <param name="_protoSend"></param>
    /// <param name="_protoRecv"></param>
    private void LuckDrawCallBack(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        // Any other reply code is ignored, and the stored callback is not called.
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("召唤失败！");

                if (null != luckDrawCallBack)
                {
                    luckDrawCallBack(false, null);
                }
                break;
            case InCodes.DrawHeroOk:
                DrawHeroOk draw_result = new DrawHeroOk();
                _protoRecv.UnPack(draw_result);

                GainItemBatch reward_items = draw_result._final_rewards;
                DrawHero draw_req = _protoSend.ProtoBody as DrawHero;
                // Only paid diamond draws add to diamondLuckdrawTimes, by the requested count.
                if (!draw_req._free && draw_req._etype == (byte)LuckDrawType.diamond)
                {
                    luckDrawData.diamondLuckdrawTimes += draw_req._times;
                }
                int maxNum = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value).diamondDrawTimes.Count;
                bool is_discount = false;
                // A single draw counts as discounted when the balance differs from the pre-send
                // snapshot and today's count is below maxNum. Example: a VIP list of 3 entries
                // with 2 used allows one more, raising the count to 3, after which no draw
                // qualifies.
                if(draw_req._times == 1  && diamondRecord != Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond) && dailyDiamondDiscountTimes < maxNum)
                {
                    is_discount = true;
                    dailyDiamondDiscountTimes += 1;
                }

                OtherItem2 item;
                RefUniformItem refItem;
                RefCard refCard;
                var Result = new List<LuckDrawResultInfo>();

                // Holds card actor ids already seen in this reply, so a second copy of a new hero
                // is marked as owned.
                var actoridSet = new List<int>();

                var GetList = draw_result._original_rewards;
                // Used without new, so it is a struct. Each iteration sets all three fields, and
                // Add stores a copy.
                LuckDrawResultInfo LuckDrawItem;
                for (int i = 0; i < GetList.Count; i++)
                {
                    item    = GetList[i];
                    refItem = RefUniformItem.GetRefdata(item._item_id);
                    if (refItem.ItemType == ItemType.Card)
                    {
                        refCard = RefCard.GetRefData(item._item_id);

                        // Example: rewards A, A with A not yet owned give IsHeroActived false for
                        // the first and true for the second.
                        if (HeroModule.BizHero.IsHeroActived(refCard.ActorID) || actoridSet.Contains(refCard.ActorID))
                        {
                            LuckDrawItem.IsHeroActived = true;
                        }
                        else
                        {
                            LuckDrawItem.IsHeroActived = false;
                        }

                        // 把新英雄的id保存
						actoridSet.Add(refCard.ActorID);
                    }
                    else
                    {
                        LuckDrawItem.IsHeroActived = false;
                    }

                    LuckDrawItem.ItemId         = item._item_id;
                    LuckDrawItem.Count          = (int)item._quantity;
                    Result.Add(LuckDrawItem);
                }

                // The callback runs before heroes and equipment reach ItemManager. The result list
                // comes from _original_rewards, while the inventory is fed from _final_rewards.
                if (null != luckDrawCallBack)
                {
                    luckDrawCallBack(true, Result);
                }

                Singleton<ItemManager>.Instance.AddHeroList(reward_items._hero_set);
                Singleton<ItemManager>.Instance.AddEquipList(reward_items._equip_set);
                break;
        }
    }
    void OnRecvResetNotify(ProtoRecv _protoRecv)
    {
        // The daily reset clears the free gold state and the discount count, then raises
        // ResetEvent.
        luckDrawData.ResetFree();
        dailyDiamondDiscountTimes = 0;
        if (null != ResetEvent)
            ResetEvent();
    }
}
