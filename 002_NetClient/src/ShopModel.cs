/*
 * Keeps per-shop goods lists filled from server replies, tracks each shop's refresh countdown, and
 * sends material draw requests. RequestShopInfo and RequestRefreshShop send requests. Their
 * replies pass through QueryShopInfoCallBack or ShopRefreshCallBack into UpdateShop, which refills
 * the matching Good list in place and raises ShopRefreshEvent, and the getters then hand out
 * copies. shopGotStateDict marks which shops are cached; reset notifications and VIP or team level
 * changes clear flags so the next request fetches again. UpdateCallBack counts down each
 * ShopRefreshData and re-queries a shop when its countdown runs out. Init must run before
 * SubsribeVipLevel or any request because it creates the dictionaries, and Unit undoes its
 * registrations.
 */
using System.Collections.Generic;
using System;
using NetClient;
using UniRx;

/// <summary>
/// Holds one shop's refresh countdown and refresh count, copying each into a ReactiveProperty so
/// windows can subscribe to changes.
/// </summary>
public class ShopRefreshData
{
    /// <summary>
    /// Fractional seconds left; kept apart from the reactive copy, which holds only whole seconds.
    /// </summary>
    private float mLeftSecond;
    public float leftSecond
    {
        get
        {
            return mLeftSecond;
        }
        set
        {
            mLeftSecond = value;
            // The cast truncates toward zero, e.g. 12.7 seconds publishes 12 and -0.4 publishes 0.
            mNextRefreshLeftTime.Value = (int)value;
        }
    }

    /// <summary>
    /// The countdown in whole seconds, for the windows that show it.
    /// </summary>
    public ReactiveProperty<int> mNextRefreshLeftTime = new ReactiveProperty<int>(0);

    /// <summary>
    /// Backing store for refreshTimes; subscribers see every assignment made through that property.
    /// </summary>
    public ReactiveProperty<int> mRefreshTimes = new ReactiveProperty<int>(0);
    public int refreshTimes
    {
        get
        {
            return mRefreshTimes.Value;
        }
        set
        {
            mRefreshTimes.Value = value;
        }
    }

    /// <summary>
    /// Both values go through the setters, so the reactive properties hold them once the
    /// constructor returns.
    /// </summary>
    public ShopRefreshData(int _refreshTimes, int _lifeSecond)
    {
        refreshTimes = _refreshTimes;
        leftSecond = _lifeSecond;
    }
}
/// <summary>
///  协议 ShopModel
/// </summary>
public class ShopModel : IShopData, IPersistent
{

    # region  Public Variables & Properties

    //同一商店的刷新数据
    Dictionary<ShopType, ShopRefreshData> mShopRefreshDict;
    /// <summary>
    /// 商店刷新事件
    /// </summary>
    public event Action<ShopType> ShopRefreshEvent;
    /// <summary>
    /// 今天抽取的次数改变通知
    /// </summary>
    public event Action<ExchangeType> luckdrawOnceAccTimesChangeEvent;
    /// <summary>
    /// 记录商店信息是否已获取
    /// </summary>
    Dictionary<ShopType, bool> shopGotStateDict;
    //存储便利商店商品信息的列表
    List<Good> convenientBuyList = new List<Good>();
    //存储竞技点奖励商店信息的列表
    List<Good> arenaBonusList = new List<Good>();
    //存储竞技点商店商品的列表
    List<Good> arenaReputationGoodList = new List<Good>();
    //存储神秘商店信息
    List<Good> mysteryGoodList = new List<Good>();
    //存储爬塔商店
    List<Good> towerShopGoodList = new List<Good>();
    //存储UGC商店
    List<Good> ugcShopGoodList = new List<Good>();
    //存储高手商店
    List<Good> duelistShopGoodList = new List<Good>();
    //存储公会商店  
    List<Good> guildShopGoodList = new List<Good>();
    //存储vip英雄碎片商店
    List<Good> vipHeroGoodList = new List<Good>();
    //存储vip装备碎片商店
    List<Good> vipEquipGoodList = new List<Good>();
    //存储vipUGC碎片商店商品
    List<Good> vipUGCGoodList = new List<Good>();
    List<Good> vipGiftGoodList = new List<Good>();
    //热销商店（黑市）
    List<Good> hotShopGoodList = new List<Good>();
    public bool isMysteryRefresh
    {
        get { return m_IsMysteryRefresh; }
    }
    //武器材料解签
    //每日总计抽取次数
    int m_MaterialSaleDraw;
    /// <summary>
    /// Every assignment recomputes weaponMaterialFree, including the += in LuckDrawCallBack and the
    /// reset to zero, so the flag stays in step with the count.
    /// </summary>
    public int MaterialSaleDraw
    {
        get { return m_MaterialSaleDraw; }
        set
        {
            m_MaterialSaleDraw = value;
            RefreshLuckdrawFreeState(ExchangeType.WeaponMaterial);
        }
    }
    //UGC碎片解签
    //每日总计抽取次数
    int m_UGCCardSaleDraw;
    /// <summary>
    /// Every assignment recomputes ugcFragmentFree in the same way.
    /// </summary>
    public int UGCCardSaleDraw
    {
        get { return m_UGCCardSaleDraw; }
        set
        {
            m_UGCCardSaleDraw = value;
            RefreshLuckdrawFreeState(ExchangeType.UGCFragment);
        }
    }
    /// <summary>
    /// Written only through RefreshLuckdrawFreeState.
    /// </summary>
    bool m_WeaponMaterialFree;
    /// <summary>
    /// 武器材料是否免费
    /// </summary>
    public bool weaponMaterialFree
    {
        get { return m_WeaponMaterialFree; }
        private set { m_WeaponMaterialFree = value; }
    }
    bool m_UgcFragmentFree;
    /// <summary>
    /// ugc碎片是否免费
    /// </summary>
    public bool ugcFragmentFree
    {
        get { return m_UgcFragmentFree; }
        private set { m_UgcFragmentFree = value; }
    }
    #endregion

    #region States & Fields
    bool m_IsMysteryRefresh;
    // 请求商店信息回调
    Action<bool> requestCallBack;
    // 请求刷新回调
    Action<bool> refreshCallBack;
    // 请求抽取材料回调
    Action<bool> luckdrawCallBack;
    // 正在查询中
    bool isQuering;

    /// <summary>
    /// Subscriptions to the VIP and team levels; SubsribeVipLevel disposes them before subscribing
    /// again, and Unit disposes them.
    /// </summary>
    private List<IDisposable> subsribe;
    #endregion


    #region 距离下次刷新时间

    /// <summary>
    /// 距离下次刷新时间
    /// </summary>
    DateTime lastTime;
    /// <summary>
    /// Frame time summed since the last countdown tick; a tick runs once it passes one second.
    /// </summary>
    float timer;
    /// <summary>
    /// Wall-clock seconds between the last two ticks, subtracted from every running countdown.
    /// </summary>
    float deltaTime;
    #endregion

    /// <summary>
    /// The dictionaries are created only in Init, so members that read them need Init to have run.
    /// </summary>
    public ShopModel()
    {
        subsribe = new List<IDisposable>();
    }


    #region Public APIs

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        m_IsMysteryRefresh = false;
        // Recreating both dictionaries drops every countdown and cached-shop flag, so a later Init
        // makes every shop fetch again.
        mShopRefreshDict = new Dictionary<ShopType, ShopRefreshData>();
        shopGotStateDict = new Dictionary<ShopType, bool>();
        // Sets the wall-clock reference for UpdateCallBack's first tick.
        lastTime = DateTime.Now;
        // Removing before adding keeps a repeated Init from registering UpdateCallBack twice.
        GameTimer.Instance.UpdateCallBack.Del(UpdateCallBack);
        GameTimer.Instance.UpdateCallBack.Add(UpdateCallBack);

        // OnResetNotify runs on each server reset notification until Unit removes it.
        LogicSession.Instance.RegNotifyHandler(InCodes.ResetNotify, OnResetNotify);
    }
    public void Unit()
    {
        // Undoes Init's registrations and SubsribeVipLevel's subscriptions; the dictionaries and
        // goods lists are left as they are.
        UGUITool.DisposeSubscribeList(subsribe);
        GameTimer.Instance.UpdateCallBack.Del(UpdateCallBack);
        LogicSession.Instance.UnregNotifyHandler(InCodes.ResetNotify, OnResetNotify);

    }
    public void SubsribeVipLevel()
    {
        //vip等级监听
        isQuering = false;
        // Old subscriptions are disposed first so repeated calls do not stack handlers.
        UGUITool.DisposeSubscribeList(subsribe);
        // A UniRx ReactiveProperty pushes its current value on Subscribe, so OnVipLevelChange and
        // OnTeamLevelChange run at once and write to shopGotStateDict, which Init must already
        // have created.
        subsribe.Add(Singleton<CharacterMgr>.Instance.VipLevel.Subscribe(x => OnVipLevelChange(x)));
        subsribe.Add(Singleton<CharacterMgr>.Instance.TeamLevel.Subscribe(x => OnTeamLevelChange(x)));
    }

    /// <summary>
    /// 从服务器端获得存储的商品信息
    /// </summary>
    /// <param name="shopType">Shop type.</param>
    public void RequestShopInfo(ShopType shopType, Action<bool> _callback)
    {
        m_IsMysteryRefresh = false;
        // A shop marked as fetched answers from the cache: the callback gets true at once and
        // nothing is sent.
        if (shopGotStateDict.ContainsKey(shopType) && shopGotStateDict[shopType])
        {
            if (_callback != null)
            {
                _callback(true);
            }

            return;
        }

        // Each request keeps its own callback and sets it only while its reply is handled.
        ProtoSender.Send_RequestShopInfo((ushort)shopType, (send, recv) =>
        {
            requestCallBack = _callback;
            QueryShopInfoCallBack(send, recv);
            // Clearing it afterwards means a reply handled without this wrapper, such as the
            // countdown re-query, finds no callback.
            requestCallBack = null;
        });
        return;
    }

    /// <summary>
    /// 请求刷新商店
    /// </summary>
    /// <param name="shopType">Shop type.</param>
    public void RequestRefreshShop(ShopType shopType, Action<bool> _callback)
    {
        // One field holds the callback, so a second refresh request before the first reply
        // replaces the first callback.
        refreshCallBack = _callback;
        ProtoSender.Send_RefreshShop((ushort)shopType, ShopRefreshCallBack);
    }

    /// <summary>
    /// 一键抽取材料
    /// </summary>
    /// <param name="_type">Exchange type.</param>
    /// <param name="_times">Times.</param>
    /// <param name="_callBack">Callback.</param>
    public void RequestLuckdrawMaterial(ExchangeType _type, int _times, Action<bool> _callBack)
    {
        // Only one draw may be in flight; a call made while isQuering is set returns without
        // sending and never invokes its callback.
        if (isQuering)
        {
            return;
        }
        isQuering = true;
        luckdrawCallBack = _callBack;
        DrawMaterial drawMaterial = new DrawMaterial();
        // Both values travel as bytes, so the type and the count must each fit in 0 to 255.
        drawMaterial._etype = (byte)_type;
        drawMaterial._times = (byte)_times;

        ProtoSend drawMaterialMessage = new ProtoSend(OutCodes.DrawMaterial, MessageType.Request, 122, drawMaterial, true);
        // LuckDrawCallBack handles the reply and clears isQuering whatever the reply code.
        LogicSession.Instance.Send(drawMaterialMessage, LuckDrawCallBack);
    }
    #endregion

    /// <summary>
    /// Failure codes report false. On success, single draws count toward the daily limit, the
    /// rewards are shown, and heroes and equipment go into the inventory before true is reported.
    /// </summary>
    private void LuckDrawCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        isQuering = false;

        switch (_callBack.InCode)
        {
            case InCodes.OpNg:
                if (luckdrawCallBack != null)
                {
                    luckdrawCallBack(false);
                    luckdrawCallBack = null;
                }

                break;
            case InCodes.DrawMaterialOk:
                DrawMaterialOk unpack = new DrawMaterialOk();
                _callBack.UnPack(unpack);
                // The request is read back from the sent message so the handler knows which type
                // and count were asked for.
                DrawMaterial request = _send.ProtoBody as DrawMaterial;

                // Only single draws move the daily counters; multi-draws leave them unchanged and
                // raise no change event.
                if (request._times == 1)
                {
                    try
                    {
                        RefVip vipRef = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);
                        int totalTimes = 0;
                        switch ((ExchangeType)request._etype)
                        {
                            case ExchangeType.WeaponMaterial:
                                // The limit is the length of the VIP level's list. Example: with 3
                                // entries and MaterialSaleDraw at 2, the count becomes 3; at 3 it
                                // stays 3.
                                totalTimes = vipRef.materialSaleDraw.Count;

                                if (MaterialSaleDraw < totalTimes)
                                {
                                    MaterialSaleDraw += request._times;
                                }
                                break;
                            case ExchangeType.UGCFragment:
                                totalTimes = vipRef.ugcCardSaleDraw.Count;

                                if (UGCCardSaleDraw < totalTimes)
                                {
                                    UGCCardSaleDraw += request._times;
                                }
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception from the lookup is logged and swallowed, so the change
                        // event and the reward handling still run.
                        CatDebugger.Log(e);
                    }

                    if (luckdrawOnceAccTimesChangeEvent != null)
                    {
                        luckdrawOnceAccTimesChangeEvent((ExchangeType)request._etype);
                    }
                }

                List<GainItemBatch> genearlItemList = unpack._rewards;
                List<HeroInfo1> heroInfos = new List<HeroInfo1>();
                List<EquipInfo1> equipInfos = new List<EquipInfo1>();
                List<OtherItem2> otherItem2 = new List<OtherItem2>();

                // Every batch adds its heroes, equipment and other items, flattening the batches
                // in order into three lists.
                for (int i = 0; i < genearlItemList.Count; i++)
                {
                    heroInfos.AddRange(genearlItemList[i]._hero_set);
                    equipInfos.AddRange(genearlItemList[i]._equip_set);
                    otherItem2.AddRange(genearlItemList[i]._item_set);
                }

                var bizResult = new ItemSuppliesResultBiz(request._times,
                    (ExchangeType)request._etype,
                    heroInfos,
                    equipInfos,
                    otherItem2,
                    null);

                // The window gets all three lists; heroes and equipment are then added to
                // ItemManager.
                Singleton<UIWindowController>.Instance.OpenWindow("ItemSuppliesResultWin", bizResult);
                Singleton<ItemManager>.Instance.AddHeroList(heroInfos);
                Singleton<ItemManager>.Instance.AddEquipList(equipInfos);

                if (luckdrawCallBack != null)
                {
                    luckdrawCallBack(true);
                    luckdrawCallBack = null;
                }

                break;
            default:
                if (luckdrawCallBack != null)
                {
                    luckdrawCallBack(false);
                    luckdrawCallBack = null;
                }
                break;
        }
    }

    /// <summary>
    /// _rack is read only for the reputation shop, where it picks the normal or bonus rack; every
    /// other type searches its single list. The result is null when nothing matches.
    /// </summary>
    public Good GetShopGood(ShopType _shopType, int _rack, int _goodId)
    {
        Good good = null;
        switch (_shopType)
        {
            case ShopType.ReputationShop:
                TryGetGood((ArenaShopRack)_rack, _goodId, out good);
                break;
            default:
                TryGetGood(_shopType, _goodId, out good);
                break;
        }

        return good;
    }
    /// <summary>
    /// A copy of the normal rack, so a caller may sort it.
    /// </summary>
    public List<Good> GetArenaReputationGoodList()
    {
        return new List<Good>(arenaReputationGoodList);
    }

    public List<Good> GetArenaBonusGoodList()
    {
        // Returns a copy, in whatever order the stored bonus rack currently has.
        return new List<Good>(arenaBonusList);
    }

    /// <summary>
    /// 得到商品列表
    /// </summary>
    /// <param name="shopType">Shop type.</param>
    public List<Good> GetGoodListByShopType(ShopType shopType)
    {
        // Returns a new list so callers can change it without touching the cache; the Good objects
        // inside are shared.
        List<Good> tempList = new List<Good>();
        switch (shopType)
        {
            case ShopType.ConvenientBuyShop:
                tempList.AddRange(convenientBuyList);
                break;
            case ShopType.ReputationShop:
                tempList.AddRange(arenaReputationGoodList);
                // Sorts the stored bonus rack itself, largest buyConditionValue first, then
                // appends it after the normal rack. Example: values 10, 30, 20 come out as 30, 20,
                // 10.
                arenaBonusList.Sort((good1, good2) => {
                    return good1.buyConditionValue <= good2.buyConditionValue ? 1 : -1;
                });
                tempList.AddRange(arenaBonusList);

                break;
            case ShopType.MysteryShop:
                tempList.AddRange(mysteryGoodList);
                break;
            case ShopType.TowerShop:
                tempList.AddRange(towerShopGoodList);
                break;
            case ShopType.UGCShop:
                tempList.AddRange(ugcShopGoodList);
                break;
            case ShopType.DuelistShop:
                tempList.AddRange(duelistShopGoodList);
                break;
            case ShopType.GuildShop:
                tempList.AddRange(guildShopGoodList);
                break;
            case ShopType.VipEquipShop:
                tempList.AddRange(vipEquipGoodList);
                break;
            case ShopType.VipHeroShop:
                tempList.AddRange(vipHeroGoodList);
                break;
            case ShopType.VipGiftShop:
                tempList.AddRange(vipGiftGoodList);
                break;
            case ShopType.HotShop:
                tempList.AddRange(hotShopGoodList);
                break;
            case ShopType.VipUGCShop:
                tempList.AddRange(vipUGCGoodList);
                break;
        }
        // A type with no case gives an empty list.
        return tempList;
    }

    /// <summary>
    /// 神秘商店是否有免费
    /// </summary>
    public bool MysteryIsHaveFreeGood()
    {
        bool result = false;
        for (int i = 0; i < mysteryGoodList.Count; i++)
        {
            // A good counts as free when one unit costs zero and purchases remain, e.g. totalTimes
            // 2 and buyTimes 1 leaves 1.
            if (mysteryGoodList[i].GetCostCurrencyNum(1) == 0 && (mysteryGoodList[i].totalTimes - mysteryGoodList[i].buyTimes) > 0)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    #region  监听
    /// <summary>
    /// Linear search that returns the first good with the id. ReputationShop has no case here and
    /// yields false with a null good, so its lookups go through the rack overload.
    /// </summary>
    private bool TryGetGood(ShopType _shopType, int _goodId, out Good _good)
    {
        List<Good> goodList = null;
        switch (_shopType)
        {
            case ShopType.ConvenientBuyShop:
                goodList = convenientBuyList;
                break;
            case ShopType.DuelistShop:
                goodList = duelistShopGoodList;
                break;
            case ShopType.MysteryShop:
                goodList = mysteryGoodList;
                break;
            case ShopType.GuildShop:
                goodList = guildShopGoodList;
                break;
            case ShopType.TowerShop:
                goodList = towerShopGoodList;
                break;
            case ShopType.UGCShop:
                goodList = ugcShopGoodList;
                break;
            case ShopType.VipEquipShop:
                goodList = vipEquipGoodList;
                break;
            case ShopType.VipHeroShop:
                goodList = vipHeroGoodList;
                break;
            case ShopType.VipUGCShop:
                goodList = vipUGCGoodList;
                break;
            case ShopType.VipGiftShop:
                goodList = vipGiftGoodList;
                break;
            case ShopType.HotShop:
                goodList = hotShopGoodList;
                break;
        }
        bool ret = false;
        _good = null;
        if (goodList != null)
        {
            for (int i = 0; i < goodList.Count; i++)
            {
                if (goodList[i].id == _goodId)
                {
                    _good = goodList[i];
                    ret = true;
                    break;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// The same search over one of the two arena racks; other rack values yield false.
    /// </summary>
    private bool TryGetGood(ArenaShopRack _rackType, int _goodId, out Good _good)
    {
        List<Good> goodList = null;
        switch (_rackType)
        {
            case ArenaShopRack.NormalShop:
                goodList = arenaReputationGoodList;
                break;
            case ArenaShopRack.BonusShop:
                goodList = arenaBonusList;
                break;
        }

        bool ret = false;
        _good = null;
        if (goodList != null)
        {
            for (int i = 0; i < goodList.Count; i++)
            {
                if (goodList[i].id == _goodId)
                {
                    _good = goodList[i];
                    ret = true;
                    break;
                }
            }
        }
        return ret;
    }
    //查询商店的回调
    private void QueryShopInfoCallBack(ProtoSend protoSend, ProtoRecv _protoRecv)
    {
        // The shop type comes from the sent request body, not from the reply.
        QueryShopInfo qs = (QueryShopInfo)protoSend.ProtoBody;
        ShopType type = (ShopType)qs._shop_id;
        switch (_protoRecv.InCode)
        {
            case InCodes.QueryShopInfoOk:
        		QueryShopInfoOk unPackBody = new QueryShopInfoOk();
                _protoRecv.UnPack(unPackBody);

                // Every shop except the convenience shop gets a refresh record. An existing record
                // is updated in place so subscribers to its reactive properties stay attached.
                if (type != ShopType.ConvenientBuyShop)
                {
                    ShopRefreshData shoprefresh = null;
                    if (mShopRefreshDict.TryGetValue(type, out shoprefresh))
                    {
                        shoprefresh.leftSecond = unPackBody._upgrade_tm;
                        shoprefresh.refreshTimes = unPackBody._upgrade_tms;
                    }
                    else
                    {
                        mShopRefreshDict[type] = new ShopRefreshData(unPackBody._upgrade_tms, (int)unPackBody._upgrade_tm);
                    }
                }


            	// Marks the shop cached, so RequestShopInfo answers locally until a reset or level
            	// handler clears the flag.
            	shopGotStateDict[(ShopType)qs._shop_id] = true;
        		// The goods are rebuilt before the callback runs, so the callback sees the new
        		// lists.
        		UpdateShop(qs._shop_id, unPackBody._racks);

                if (requestCallBack != null)
                {
                    requestCallBack(true);
                }

        		break;
            case InCodes.OpNg:
                CatDebugger.LogError("商店信息获取失败");

                if (requestCallBack != null)
                {
                    requestCallBack(false);
                }
		        break;
            default:

                // Other reply codes report false without logging.
                if (requestCallBack != null)
                {
                    requestCallBack(false);
                }
		        break;
        }
    }


    /// <summary>
    /// For the reputation shop, each rack's _idx is mapped to an ArenaShopRack. The listed
    /// single-rack shops use only the first rack, and types not listed change no list.
    /// </summary>
    private void UpdateShop(int shopId, List<Rack> _racks)
    {
        List<Rack> x_racks = _racks;
        switch ((ShopType)shopId)
        {
            case ShopType.ReputationShop:
                for (int index = 0; index < x_racks.Count; index++)
                {
                    Rack rack = x_racks[index];
                    UpdateShopGoodList((ArenaShopRack)(int)rack._idx, rack._goods);
                }
                break;
            case ShopType.ConvenientBuyShop:
            case ShopType.MysteryShop:
            case ShopType.UGCShop:
            case ShopType.DuelistShop:
            case ShopType.TowerShop:
            case ShopType.GuildShop:
            case ShopType.HotShop:
            case ShopType.VipHeroShop:
            case ShopType.VipEquipShop:
            case ShopType.VipGiftShop:
            case ShopType.VipUGCShop:
                UpdateShopGoodList((ShopType)shopId, x_racks[0]._goods);
                break;
        }
    }
    /// <summary>
    /// Refills the existing list instead of replacing it, so each field keeps the same instance.
    /// ShopRefreshEvent fires even when the type has no list.
    /// </summary>
    private void UpdateShopGoodList(ShopType _shopType, List<Goods> _goodsList)
    {
        List<Good> m_goodList = null;
        switch (_shopType)
        {
            case ShopType.ConvenientBuyShop:
                m_goodList = convenientBuyList;
                break;
            case ShopType.DuelistShop:
                m_goodList = duelistShopGoodList;
                break;
            case ShopType.MysteryShop:
                m_goodList = mysteryGoodList;
                break;
            case ShopType.GuildShop:
                m_goodList = guildShopGoodList;
                break;
            case ShopType.TowerShop:
                m_goodList = towerShopGoodList;
                break;
            case ShopType.UGCShop:
                m_goodList = ugcShopGoodList;
                break;
            case ShopType.VipGiftShop:
                m_goodList = vipGiftGoodList;
                break;
            case ShopType.VipEquipShop:
                m_goodList = vipEquipGoodList;
                break;
            case ShopType.VipHeroShop:
                m_goodList = vipHeroGoodList;
                break;
            case ShopType.HotShop:
                m_goodList = hotShopGoodList;
                break;
            case ShopType.VipUGCShop:
                m_goodList = vipUGCGoodList;
                break;
        }
        if (m_goodList != null)
        {
            m_goodList.Clear();
            for (int i = 0; i < _goodsList.Count; i++)
            {
                m_goodList.Add(new Good(_goodsList[i]));
            }
        }
        if (ShopRefreshEvent != null)
        {
            ShopRefreshEvent(_shopType);
        }
    }

    /// <summary>
    /// The event fires once per rack, so a reply with both racks raises it twice for
    /// ReputationShop.
    /// </summary>
    private void UpdateShopGoodList(ArenaShopRack _shopRack, List<Goods> _goodsList)
    {
        List<Good> m_goodList = null;
        switch (_shopRack)
        {
            case ArenaShopRack.NormalShop:
                m_goodList = arenaReputationGoodList;
                break;
            case ArenaShopRack.BonusShop:
                m_goodList = arenaBonusList;
                break;
        }
        if (m_goodList != null)
        {
            m_goodList.Clear();
            for (int i = 0; i < _goodsList.Count; i++)
            {
                m_goodList.Add(new Good(_goodsList[i]));
            }
        }
        if (ShopRefreshEvent != null)
        {
            ShopRefreshEvent(ShopType.ReputationShop);
        }
    }

    /// <summary>
    /// 获取商店刷新数据
    /// </summary>
    public ShopRefreshData GetShopRefreshData(ShopType shopType)
    {
        // Null when the shop has not been fetched or refreshed since Init, and always for the
        // convenience shop, which never gets a record.
        ShopRefreshData data = null;
        mShopRefreshDict.TryGetValue(shopType, out data);
        return data;
    }

    //刷新商店的回调
    void ShopRefreshCallBack(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        // Works like the query reply but leaves the cached flag unchanged; codes other than
        // ShopRefreshOk and OpNg are ignored.
        switch (protoRecv.InCode)
        {
            case InCodes.ShopRefreshOk:
                ShopRefreshOk unPackBody = new ShopRefreshOk();
                protoRecv.UnPack(unPackBody);
                // The shop id is read from the sent request, as in the query reply.
                ShopRefresh shopRefresh = (ShopRefresh)protoSend.ProtoBody;

                ShopType type = (ShopType)shopRefresh._shop_id;
                if (type != ShopType.ConvenientBuyShop)
                {
                    ShopRefreshData shoprefresh = null;
                    if (mShopRefreshDict.TryGetValue(type, out shoprefresh))
                    {
                        shoprefresh.leftSecond = unPackBody._upgrade_tm;
                        shoprefresh.refreshTimes = unPackBody._upgrade_tms;
                    }
                    else
                    {
                        mShopRefreshDict[type] = new ShopRefreshData(unPackBody._upgrade_tms, (int)unPackBody._upgrade_tm);
                    }
                }
                UpdateShop(shopRefresh._shop_id, unPackBody._racks);

                if (refreshCallBack != null)
                {
                    refreshCallBack(true);
                    // Cleared after use; other reply codes leave it
                    // pending.
                    refreshCallBack = null;
                }

                break;
            case InCodes.OpNg:
                if (refreshCallBack != null)
                {
                    refreshCallBack(false);
                    refreshCallBack = null;
                }

                CatDebugger.LogError("刷新商店失败");
                break;
        }
    }

    #endregion

    #region 重置

    private void OnResetNotify(ProtoRecv _protoRecv)
    {
        // The flag is cleared first so the next RequestShopInfo sends instead of answering from
        // the cache.
        shopGotStateDict[ShopType.ConvenientBuyShop] = false;
        RequestShopInfo(ShopType.ConvenientBuyShop, null);
        // The setters recompute both free flags before the events below fire.
        MaterialSaleDraw = 0;
        UGCCardSaleDraw = 0;
        if (luckdrawOnceAccTimesChangeEvent != null)
        {
            luckdrawOnceAccTimesChangeEvent(ExchangeType.WeaponMaterial);
        }
        if (luckdrawOnceAccTimesChangeEvent != null)
        {
            luckdrawOnceAccTimesChangeEvent(ExchangeType.UGCFragment);
        }
    }

    #endregion

    #region vip监听
    /// <summary>
    /// Clears the cached flags of the convenience, VIP and hot shops so their next RequestShopInfo
    /// fetches again; nothing is sent here.
    /// </summary>
    private void OnVipLevelChange(int _vipLevel)
    {
        shopGotStateDict[ShopType.ConvenientBuyShop] = false;
        shopGotStateDict[ShopType.VipEquipShop] = false;
        shopGotStateDict[ShopType.VipHeroShop] = false;
        shopGotStateDict[ShopType.VipGiftShop] = false;
        shopGotStateDict[ShopType.HotShop] = false;
        shopGotStateDict[ShopType.VipUGCShop] = false;

        // Recomputes both free flags from the current counts.
        RefreshLuckdrawFreeState(ExchangeType.UGCFragment);
        RefreshLuckdrawFreeState(ExchangeType.WeaponMaterial);
    }
    //玩家等级发生升级时
    private void OnTeamLevelChange(int _teamLevel)
    {
        shopGotStateDict[ShopType.ConvenientBuyShop] = false;
    }
    #endregion

    #region 免费解签

    /// <summary>
    /// A type is free while its count is below the total from VipShopBiz. Example: with a total of
    /// 1 and a count of 0 it is free; after one counted single draw the count is 1 and it is not.
    /// Other types change nothing.
    /// </summary>
    void RefreshLuckdrawFreeState(ExchangeType _type)
    {
        int curTimes = 0;

        int totalTimes = VipShopBiz.GetLuckDrawFreeTotalTimes(_type);
        switch (_type)
        {
            case ExchangeType.WeaponMaterial:
                    curTimes = MaterialSaleDraw;
                    weaponMaterialFree = curTimes < totalTimes;
                break ;
            case ExchangeType.UGCFragment:
                {
                    curTimes = UGCCardSaleDraw;
                    ugcFragmentFree = curTimes < totalTimes;
                }
                break;
        }
    }
    #endregion

    #region 更新

    private void UpdateCallBack(float _deltaTime)
    {
        timer = timer + _deltaTime;
        // Strictly greater, so frames of 0.4 seconds tick on the third frame, at 1.2.
        if (timer > 1)
        {
            // Wall-clock time is used, not the summed frame time, so countdowns follow real
            // elapsed seconds.
            deltaTime = (float)((DateTime.Now - lastTime).TotalSeconds);

            lastTime = DateTime.Now;
            ShopRefreshData data = null;
            foreach (ShopType tempShopType in mShopRefreshDict.Keys)
            {
                data = mShopRefreshDict[tempShopType];

                // Only running countdowns are reduced; one at zero or below stays there until a
                // reply sets a new value.
                if (data.leftSecond > 0)
                {
                    data.leftSecond -= deltaTime;

                    //刷新
                    if (data.leftSecond <= 0)
                    {
                        //清空回调
                        requestCallBack = null;
                        // Sends straight to QueryShopInfoCallBack and skips RequestShopInfo's
                        // cache check; the reply replaces the goods and the countdown.
                        ProtoSender.Send_RequestShopInfo((ushort)tempShopType, QueryShopInfoCallBack);
                    }
                }
            }

            // The leftover frame time is dropped, but the next tick still measures wall-clock time
            // from lastTime, so the countdown loses nothing.
            timer = 0;
        }
    }

    #endregion

}
