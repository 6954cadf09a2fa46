/*
 * Keeps the client-side state of the tower-climbing mode: per-tier stars and lock state,
 * star-milestone rewards, remaining resets, sweep results and daily reward lists. Each public
 * request method stores the caller's callback in the single requestCallBack field and sends a
 * message through LogicSession. The matching OnRecv handler then updates state from the reply,
 * invokes that callback with success or failure, and clears it. Init must run before any request,
 * because it builds the tier array and the star-reward table that the handlers index into. The
 * needRequestTowInfo and needQueryStarRewards flags let repeated queries answer at once from
 * cached state until a reset notification or a won fight marks the data stale. Only one callback
 * is held, so starting a second request before the first reply arrives replaces the first caller's
 * callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NetClient;
using UniRx;

public class TowerModel : IPersistent, ITowerModel {

    //请求发往的服务器编号
    private const byte GameServerId = 122;

    //爬塔按层排序的静态数据
    private TowerTierInfo[] towerInfos;

    //爬塔按星排序的静态数据
    private SortedList<int, StarRewardInfo> starRewardInfos;

    //爬塔星数
    private ushort totalStars;
    //网络请求的回调函数
    private System.Action<bool> requestCallBack;
    //扫荡结果
    private List<TowerResulInfo> towerResulInfoList = new List<TowerResulInfo>();
    //界面显示爬塔层
    private int currentFightTowerId;
    //已通关的爬塔层
    private int maxProgressTowerId;
    //当前要显示/挑战的爬塔层
    private int showFightTowerId;
    //是否显示当前要挑战的爬塔层
    private bool showFightTower = true;
    //每日爬塔的奖励
    private List<OtherItem2> dailyRewardList;
    //明日爬塔的奖励
    private List<OtherItem2> tomorrowRewardList;
    //剩余的爬塔重置次数
    private int resetCount = 0;
    //TowerTierInfo3是否需要从服务器请求
    private bool needRequestTowInfo = true;
    //是否需要向服务器发送回获取爬塔星级奖励的请求
    private bool needQueryStarRewards = true;
    //目前爬塔的最高层数
    private int topTier;
    //扫荡红点
    private ReactiveProperty<bool> towerSweepFlag;
    //星级奖励红点
    private ReactiveProperty<bool> towerStarsRewardsFlag;
    //设置是否展示当前要挑战的爬塔层
    public void SetShowFightTower(bool _isShow)
    {
        showFightTower = _isShow;
    }

    /// <summary>
    /// Returns the tier the UI should show or challenge, which the query, reset and sweep replies
    /// set; it differs from currentFightTowerId, the tier sent by the last TowerBeginFight.
    /// </summary>
    public int GetFightTowerId()
    {
        return this.showFightTowerId;
    }

    public bool GetShowFightTower()
    {
        return showFightTower;
    }
    //初始化方法
    public void Init()
    {
        // Both flags are created anew on every Init call, so anything subscribed to the earlier
        // instances stops receiving updates after a second Init.
        TowerSweepFlag = new ReactiveProperty<bool>(false);
        TowerStarsRewardsFlag = new ReactiveProperty<bool>(false);
        // topTier bounds every tier loop and the unlocking of the next tier in the query handlers.
        topTier = RefTower.Tiers;
        //设置按塔层排序的静态数据No.1到顶层
        if(towerInfos == null)
        {
            // The array is sized topTier + 2 so that tier ids index it directly: slot 0 and slot
            // topTier + 1 stay null and slots 1..topTier hold tiers. For example, topTier 50 gives
            // length 52 with entries 1..50 filled; the handlers skip the null slot 0.
            towerInfos = new TowerTierInfo[topTier + 2];
            for(int i = 0;i < topTier;i++)
            {
                int index = i + 1;
                towerInfos[index] = new TowerTierInfo();
                towerInfos[index].id = (ushort)index;
                towerInfos[index].star = 0;
                // Every tier starts locked and only query replies unlock tiers. The reset and
                // sweep loops stop at the first locked tier, so they assume the unlocked tiers run
                // without gaps from tier 1.
                towerInfos[index].inLock = true;
                towerInfos[index].refTower = RefTower.GetRefdata(index);
            }
        }

        //设置按星级排序的静态数据
        if (starRewardInfos == null)
        {
            // Keyed by the milestone's star count (RefTowerStarReward Id). SortedList keeps the
            // keys ascending, so GetRewardInfoByIndex can map a UI index to the nth smallest
            // milestone; Add throws on a duplicate Id.
            starRewardInfos = new SortedList<int, StarRewardInfo>();
            int count = 0;
            IEnumerator<RefTowerStarReward> towerStarRewardEnumerator = RefTowerStarReward.GetEnumerator();
            while (towerStarRewardEnumerator.MoveNext())
            {
                StarRewardInfo t = new StarRewardInfo();
                t.starNum = towerStarRewardEnumerator.Current.Id;
                // A milestone stays unclaimed until OnRecvTowerQueryStarRewards lists it or a
                // claim through TowerQueryGainStarReward succeeds.
                t.gained = false;
                t.refTowerStarReward = towerStarRewardEnumerator.Current;
                starRewardInfos.Add(t.starNum, t);
                count++;
            }
        }

        //监听其他玩家的重置爬塔的消息
        LogicSession.Instance.RegNotifyHandler(InCodes.ResetNotify, OnRecvResetNotify);
    }

    //取消监听重置爬塔的消息
    public void Unit()
    {
        // Pairs with the RegNotifyHandler call in Init, so that reset notifications stop reaching
        // this instance.
        LogicSession.Instance.UnregNotifyHandler(InCodes.ResetNotify, OnRecvResetNotify);
    }

    ~TowerModel()
    {
        LogicSession.Instance.UnregNotifyHandler(InCodes.ResetNotify, OnRecvResetNotify);
    }

    //收到服务重置爬塔数据
    void OnRecvResetNotify(ProtoRecv _protoRecv)
    {
        // Only marks the cached progress as stale. The next RequestTowerInfo or
        // RequestTowerInfoNew then goes to the server instead of answering from cache.
        needRequestTowInfo = true;
    }

    //根据VIP等级变更爬塔重置次数
    public void VipRefreshReset(int _oldVipLevel,int _newVipLevel)
    {
        RefVip refVip1 = RefVip.GetRefData(_oldVipLevel);
        RefVip refVip2 = RefVip.GetRefData(_newVipLevel);
        // Adjusts the remaining resets by the change in per-VIP allowance instead of asking the
        // server. For example, an old level allowing 2 and a new one allowing 5 turn a resetCount
        // of 1 into 4.
        resetCount = resetCount + (refVip2.towerResetTimes - refVip1.towerResetTimes);
    }

    //检测星级奖励红点
    void CheckStarRewardFlag()
    {
        // Scans only milestones already reached, from totalStars down to 1. With totalStars 25 and
        // milestones at 10, 20 and 30, it checks 20 and then 10, and 30 is ignored. With
        // totalStars 0 the loop never runs and the flag becomes false.
        bool hasUnclaimed = false;
        for(int i = this.totalStars;i>0;i--)
        {
            if (starRewardInfos.ContainsKey(i))
            {
                // A claimed milestone leaves hasUnclaimed false and the scan goes on, so only an unclaimed
                // one ends the loop with true.
                hasUnclaimed = !starRewardInfos[i].gained;
                if (hasUnclaimed)
                    break;
            }
        }
        // UniRx ReactiveProperty notifies subscribers such as TowerRedPointBiz only when the value
        // actually changes.
        TowerStarsRewardsFlag.Value = hasUnclaimed;
    }

    public ReactiveProperty<bool> TowerSweepFlag
    {
        get { return towerSweepFlag; }
        private set { towerSweepFlag = value; }
    }
    public ReactiveProperty<bool> TowerStarsRewardsFlag
    {
        get { return towerStarsRewardsFlag; }
        private set { towerStarsRewardsFlag = value; }
    }

    //总星数
    public ushort TotalStars
    {
        get { return totalStars; }
        private set
        {
            if (totalStars != value)
            {
                totalStars = value;
            }
        }
    }
    
    

    #region Server ACK function

    //发送爬塔重置请求的ACK函数
    void OnRecvTowerRequireReset(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool result = true;
        switch (_protoRecv.InCode)
        {
            case InCodes.OpOk:
                // After a reset the view returns to tier 1.
                showFightTowerId = 1;
                // Clamp keeps the count at zero or more, so a reply arriving with 0 resets left
                // leaves it at 0.
                resetCount = Mathf.Clamp(resetCount - 1, 0, int.MaxValue);
                // Clears the current stars of each unlocked tier from tier 1 up to the first
                // locked tier. historystar is kept, and a later sweep copies it back into star.
                for (int i = 0; i < towerInfos.Length; i++ )
                {
                    if (towerInfos[i] == null) 
                        continue;
                    if (towerInfos[i].inLock == true)
                        break;
                    towerInfos[i].star = 0;
                }
                CatDebugger.Log("重置成功");
                break;
             case InCodes.OpNg:
                CatDebugger.Log("重置失败");
                result = false;
                break;
             default:
                GameMessage.TipsMessage("未处理 inCode", 200f, 1f);
                result = false;
                break;
        }

        // The callback is invoked once and then cleared, so a later reply of another kind cannot
        // call this caller's callback again.
        if (requestCallBack != null)
        {
            requestCallBack(result);
        }
        requestCallBack = null;
    }

    //发送爬塔扫荡请求的ACK函数
    void OnRecvTowerRequireSweep(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool result = true;
        switch (_protoRecv.InCode)
        {
            //扫荡成功
            case InCodes.TowerRequireSweepOk:
                CatDebugger.Log("扫荡成功");
                TowerRequireSweepOk sweepOk = new TowerRequireSweepOk();
                _protoRecv.UnPack<TowerRequireSweepOk>(sweepOk);
                
                // Results of the previous sweep are dropped, so GetTowerResulInfoList returns only
                // the latest sweep.
                this.towerResulInfoList.Clear();
                // After a sweep the view moves to the furthest unlocked tier.
                this.showFightTowerId = maxProgressTowerId;
                // Restores each unlocked tier's current stars to its best historic rating, walking
                // from tier 1 to the first locked tier.
                for (int i = 0; i < towerInfos.Length; i++)
                {
                    if (towerInfos[i] == null)
                        continue;
                    if (towerInfos[i].inLock == true)
                        break;
                    towerInfos[i].star = towerInfos[i].historystar;
                }
                // Builds one result per swept tier, with that tier's historic stars. _tower_id is
                // used directly as an array index, so it must lie in 1..topTier.
                for (int i = 0; i < sweepOk._res.Count; i++)
                {
                    TowerResulInfo towerResulInfo = new TowerResulInfo(
                        sweepOk._res[i]._tower_id,
                        towerInfos[sweepOk._res[i]._tower_id].historystar,
                        sweepOk._res[i]._rewards);
                    towerResulInfoList.Add(towerResulInfo);
                }
                break;
            //扫荡失败
            case InCodes.OpNg:
                CatDebugger.Log("扫荡失败");
                result = false;
                break;
            //缺省情况下的处理
            default:
                GameMessage.TipsMessage("未处理 inCode", 200f, 1f);
                result = false;
                break;
        }

        if (requestCallBack != null)
        {
            requestCallBack(result);
        }
        requestCallBack = null;
    }

    //收到请求查询爬塔新的进度信息的回调
    void OnRecvQueryTowerInfoNew(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool result = true;
        switch (_protoRecv.InCode)
        {
            //查询爬塔当前进度成功
            case InCodes.TowerQueryProgress2Ok:
                TowerQueryProgress2Ok reply = new TowerQueryProgress2Ok();
                _protoRecv.UnPack<TowerQueryProgress2Ok>(reply);

                // The server value replaces any local adjustment made by VipRefreshReset or a
                // reset reply.
                resetCount = reply._reset_count;

                ushort stars = 0;
                // Progress is rebuilt from scratch on every reply. Tiers not in the reply keep
                // whatever star and lock state they had before.
                maxProgressTowerId = 0;
                showFightTowerId = 0;
                bool nextFightFound = false;
                // Each reported tier is unlocked with its current and historic stars. The highest
                // reported id becomes maxProgressTowerId, and the first zero-star tier in reply
                // order becomes the tier to show.
                for (int i = 0; i < reply._tower_set.Count;i++)
                {
                    TowerClient2 towerClient = reply._tower_set[i];
                    ushort towerId = towerClient._tower_id;
                    if (towerId > maxProgressTowerId)
                    {
                        maxProgressTowerId = towerId;
                    }
                    TowerTierInfo towerTierInfo = towerInfos[towerId];
                    if (towerTierInfo != null)
                    {
                        towerInfos[towerId].star = towerClient._star;
                        towerInfos[towerId].historystar = towerClient._history_star;
                        towerInfos[towerId].inLock = false;
                        if(towerClient._star == 0 && !nextFightFound)
                        {
                            nextFightFound = true;
                            showFightTowerId = towerId;
                        }
                    }
                    // Stars are summed over every entry, including ids that have no slot in
                    // towerInfos, and the sum is kept in a ushort.
                    stars += towerClient._star;
                }

                //最前层一定不是卡皇帝的层，因此如果没有打到前层的话 那么通过之前已经通过的塔加上去
                if (maxProgressTowerId < topTier)
                {
                    // Unlocks the tier after the highest reported one with 0 stars so it can be
                    // attempted. With tiers 1 to 7 reported and topTier 50, tier 8 is unlocked; an
                    // empty reply unlocks tier 1.
                    maxProgressTowerId++;
                    if (maxProgressTowerId < towerInfos.Length && towerInfos[maxProgressTowerId] != null)
                    {
                        towerInfos[maxProgressTowerId].star = 0;
                        towerInfos[maxProgressTowerId].inLock = false;
                    }
                }

                //某些情况下maxProgressTowerId为0，显示第一层
                if (showFightTowerId == 0)
                {
                    // Used when no reported tier has 0 stars. For example, if tiers 1 to 7 all
                    // have stars, the view shows the newly unlocked tier 8.
                    showFightTowerId = maxProgressTowerId;
                }  
                
                // totalStars must be set before CheckStarRewardFlag, which reads it as the upper
                // bound of its scan.
                totalStars = stars;
                CheckStarRewardFlag();
                // Later RequestTowerInfo calls answer from this cache until a reset notification
                // or a won fight sets the flag again.
                needRequestTowInfo = false;
                if (maxProgressTowerId >= topTier)
                    CatDebugger.LogWarning("当前的进度的塔层已达最大层数!");
                break;
            //查询爬塔当前进度失败
            case InCodes.OpNg:
                GameMessage.TipsMessage("Request TowerQueryProgress failure!", 200f, 1f);
                result = false;
                break;
            //缺省情况下的处理
            default:
                GameMessage.TipsMessage("未处理 inCode", 200f, 1f);
                result = false;
                break;
        }
        if (requestCallBack != null)
        {
            requestCallBack(result);
        }
        requestCallBack = null;
    }

    //收到请求查询爬塔当前进度的回调
    void OnRecvQueryTowerInfo(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool result = true;
        switch (_protoRecv.InCode)
        {
            //查询爬塔当前进度成功
            case InCodes.TowerQueryProgressOk:
                TowerQueryProgressOk reply = new TowerQueryProgressOk();
                _protoRecv.UnPack<TowerQueryProgressOk>(reply);
                // These lists are filled only here, which is why RequestTowerInfoNew keeps
                // querying while either list is null.
                dailyRewardList = reply._daily_rewards;
                tomorrowRewardList = reply._tmr_rewards;

                ushort stars = 0;
                maxProgressTowerId = 0;
                showFightTowerId = 0;
                bool needRecommend = false;
                // Same scan as OnRecvQueryTowerInfoNew, but this reply has only current stars
                // (_stars). It carries no historic stars and no reset count, so historystar and
                // resetCount are left untouched.
                for (int i = 0; i < reply._tower_set.Count; i++)
                {
                    TowerClient towerClient = reply._tower_set[i];
                    ushort towerId = towerClient._tower_id;
                    if (towerId > maxProgressTowerId)
                    {
                        maxProgressTowerId = towerId;
                    }
                    TowerTierInfo towerTierInfo = towerInfos[towerId];
                    if (towerTierInfo != null)
                    {
                        towerInfos[towerId].star = towerClient._stars;
                        towerInfos[towerId].inLock = false;
                        if (towerClient._stars == 0 && !needRecommend)
                        {
                            needRecommend = true;
                            showFightTowerId = towerId;
                        }
                    }
                    stars += towerClient._stars;
                }

                //最前层一定不是卡皇帝的层，因此如果没有打到前层的话 那么通过之前已经通过的塔加上去
                if (maxProgressTowerId < topTier)
                {
                    maxProgressTowerId ++;
                    if (maxProgressTowerId < towerInfos.Length && towerInfos[maxProgressTowerId] != null)
                    {
                        towerInfos[maxProgressTowerId].star = 0;
                        towerInfos[maxProgressTowerId].inLock = false;
                    }
                }

                //某些情况下maxProgressTowerId为0，显示第一层
                if (showFightTowerId == 0)
                {
                    showFightTowerId = maxProgressTowerId;
                }  
                
                totalStars = stars;
                CheckStarRewardFlag();
                needRequestTowInfo = false;
                if (maxProgressTowerId >= topTier)
                    CatDebugger.LogWarning("当前的进度的塔层已达最大层数!");
                break;
            //查询爬塔当前进度失败
            case InCodes.OpNg:
                GameMessage.TipsMessage("Request TowerQueryProgress failure!", 200f, 1f);
                result = false;
                break;
            //缺省情况下的处理
            default:
                GameMessage.TipsMessage("未处理 inCode", 200f, 1f);
                result = false;
                break;
        }
        if (requestCallBack != null)
        {
            requestCallBack(result);
        }
        requestCallBack = null;
    }

    //收到请求指定爬塔层战斗开始的回调
    void OnRecvTowerBeginFight(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool result = true;
        switch (_protoRecv.InCode)
        {
            //爬塔战斗请求成功
            case InCodes.OpOk:
                // Loads the stage of currentFightTowerId, which TowerBeginFight stores before
                // sending. That id must therefore stay unchanged until this reply arrives.
                DungeonStage.LoadDungeon(RefTower.GetRefdata(currentFightTowerId).stageId, null);
                MsgSender.SendMsg(SendType.TowerFightBegin);
                break;
            //爬塔战斗请求失败
            case InCodes.OpNg:
                GameMessage.TipsMessage("Request TowerBeginFight failure!", 200f, 1f);
                result = false;
                break;
            //缺省情况下的处理
            default:
                GameMessage.TipsMessage("未处理 inCode", 200f, 1f);
                result = false;
                break;
        }

        if (requestCallBack != null)
        {
            requestCallBack(result);
        }
        requestCallBack = null;
    }

    //收到请求指定层爬塔成功的回调
    void OnRecvTowerFightWin(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool result = true;
        switch(_protoRecv.InCode)
        {
            case InCodes.TowerFightWinOk2:
                TowerFightWinOk2 _msg = new TowerFightWinOk2();
                _protoRecv.UnPack<TowerFightWinOk2>(_msg);
                BattleSettlementWinbiz biz = new BattleSettlementWinbiz(_msg);
                Singleton<UIWindowController>.Instance.OpenWindow("BattleSettlementWin", biz);
                // A win changes progress, so the next progress request goes to the server instead
                // of using the cache.
                needRequestTowInfo = true;
                break;
            case InCodes.OpNg:
                GameMessage.TipsMessage("Request TowerFightWinOk failure!", 200f, 1f);
                result = false;
                break;
            case InCodes.OpNg2:
                // On OpNg2 all windows are closed and the failure window opens, while result stays
                // true for the callback.
                Singleton<UIWindowController>.Instance.CloseAllWindow();
                Singleton<UIWindowController>.Instance.OpenWindow("BattleFailureWin");
                break;
            default:
                GameMessage.TipsMessage(string.Format("未处理 inCode", _protoRecv.InCode), 200f, 1f);
                result = false;
                break;
        }

        if (requestCallBack != null)
        {
            requestCallBack(result);
        }
        requestCallBack = null;
    }

   void OnRecvTowerFightLose(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool result = true; 
        switch (_protoRecv.InCode)
        {
            // A loss changes no local state; the reply only decides the result passed to the
            // callback.
            case InCodes.OpOk:               
                break;
            case InCodes.OpNg:              
                result = false;
                break;
            default:
                GameMessage.TipsMessage("未处理 inCode", 200f, 1f);
                result = false;
                break;
        }

        if (requestCallBack != null)
        {
            requestCallBack(result);
        }
        requestCallBack = null;
    }

    //收到查询爬塔层数收获情况的回调
    void OnRecvTowerQueryStarRewards(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool result = true;
        switch (_protoRecv.InCode)
        {
            case InCodes.TowerQueryStarRewardsOk:
                TowerQueryStarRewardsOk reply = new TowerQueryStarRewardsOk();
                _protoRecv.UnPack<TowerQueryStarRewardsOk>(reply);
                // Marks every listed milestone as claimed; star counts with no matching milestone
                // are ignored.
                for (int i = 0; i < reply._list.Count; i++)
                {
                    int starNum = reply._list[i];
                    if (starRewardInfos.ContainsKey(starNum))
                        starRewardInfos[starNum].gained = true;
                }
                // Later TowerQueryStarRewards calls answer from this state without contacting the
                // server.
                needQueryStarRewards = false;
                break;
            case InCodes.OpNg:
                GameMessage.TipsMessage("Request TowerQueryStarRewards failure!", 200f, 1f);
                result = false;
                break;
            default:
                GameMessage.TipsMessage("未处理 inCode", 200f, 1f);
                result = false;
                break;
        }

        if (requestCallBack != null)
        {
            requestCallBack(result);
        }
        requestCallBack = null;

    }

    //收到获取星级爬塔收益请求的回调
    void OnRecvTowerQueryGainStarReward(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        // Starts false, so only the success branch reports true to the callback.
        bool result = false;
        switch (_protoRecv.InCode)
        {
            case InCodes.TowerQueryGainStarRewardOk:
                TowerQueryGainStarRewardOk reply = new TowerQueryGainStarRewardOk();
                _protoRecv.UnPack<TowerQueryGainStarRewardOk>(reply);

                // The equipment list is handed to AwardReceiveBiz while empty. Items go to
                // ItemManager only if the list has entries when the count is checked.
                List<EquipInfo1> _equipItemList = new List<EquipInfo1>();
                List<OtherItem2> _newList = new List<OtherItem2>();
                _newList.AddRange(reply._rewards);
                AwardReceiveBiz biz = new AwardReceiveBiz(null, _equipItemList, _newList);
                Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin",biz);
                if(_equipItemList.Count > 0)
                {
                    Singleton<ItemManager>.Instance.AddEquipList(_equipItemList);
                }
                // The reply does not say which milestone was claimed, so the star count saved by
                // TowerQueryGainStarReward identifies it.
                if (starRewardInfos.ContainsKey(pendingStarNum))
                    starRewardInfos[pendingStarNum].gained = true;
                // Recomputed after marking the claim, so the red point clears once no reached
                // milestone is left unclaimed.
                CheckStarRewardFlag();
                result = true;
                break;
            case InCodes.OpNg:
                GameMessage.TipsMessage("Request TowerQueryGainStarReward failure!", 200f, 1f);
                break;
            default:
                GameMessage.TipsMessage(string.Format("未处理 inCode :{0}", _protoRecv.InCode), 200f, 1f);
                break;
        }

        if (requestCallBack != null)
        {
            requestCallBack(result);
        }
        requestCallBack = null;
    }

    #endregion Server ACK function


    #region ITowerModel method

    //获取爬塔层级静态数据列表
    public TowerTierInfo[] GetTowerTierInfos()
    {
        return towerInfos;
    }

    //获取爬塔奖励数据
    public List<TowerResulInfo> GetTowerResulInfoList()
    {
        return towerResulInfoList;
    }

    //获取指定索引位置的星级奖励数据
    public StarRewardInfo GetRewardInfoByIndex(int _index)
    {
        // Indexes the ascending star keys. With milestones at 10, 20 and 30, index 1 returns the
        // 20-star entry; any index outside 0..2 returns null.
        if (_index < starRewardInfos.Keys.Count && _index >= 0)
        {
            int starNum = starRewardInfos.Keys[_index];
            return starRewardInfos[starNum];
        }
        else 
            return null;
    }

    //获取当前玩家爬塔进度的最大值
    public int GetMaxProgressTier()
    {
        return this.maxProgressTowerId;
    }

    //获取剩余的爬塔重置次数
    public int GetResetCount()
    {
        return this.resetCount;
    }

    //请求爬塔重置
    public void TowerRequireReset(System.Action<bool> _callBack)
    {
        // Overwrites any callback still waiting for an earlier reply.
        requestCallBack = _callBack;

        TowerRequireReset tempSend = new TowerRequireReset();
        ProtoSend proto = new ProtoSend(OutCodes.TowerRequireReset, MessageType.Request, GameServerId, tempSend);
        LogicSession.Instance.Send(proto, OnRecvTowerRequireReset);
    }

    //请求爬塔扫荡
    public void TowerRequireSweep(System.Action<bool> _callBack)
    {
        requestCallBack = _callBack;

        TowerRequireSweep tempSend = new TowerRequireSweep();
        ProtoSend proto = new ProtoSend(OutCodes.TowerRequireSweep, MessageType.Request, GameServerId, tempSend);

        LogicSession.Instance.Send(proto, OnRecvTowerRequireSweep);
    }

    public void RequestTowerInfo(System.Action<bool> _callBack)
    {
        // This path sends TowerQueryProgress2, whose handler also refreshes historic stars and the
        // reset count. On a cache hit the callback runs at once with true, and requestCallBack is
        // left untouched.
        if(needRequestTowInfo)
        {
            requestCallBack = _callBack;
            TowerQueryProgress2 request = new TowerQueryProgress2();
            ProtoSend proto = new ProtoSend(OutCodes.TowerQueryProgress2, MessageType.Request, GameServerId, request);
            LogicSession.Instance.Send(proto, OnRecvQueryTowerInfoNew);
        }
        else
        {
            if (_callBack != null)
            {
                _callBack.Invoke(true);
            }
        }
    }

    //请求爬塔进度信息
    public void RequestTowerInfoNew(System.Action<bool> _callBack)
    {
        // Also queries when the daily or tomorrow lists are missing. Only the TowerQueryProgress
        // reply fills them, so a cache made by RequestTowerInfo alone does not satisfy this
        // method.
        if (needRequestTowInfo || dailyRewardList == null || tomorrowRewardList == null)
        {
            requestCallBack = _callBack;
            TowerQueryProgress request = new TowerQueryProgress();
            ProtoSend proto = new ProtoSend(OutCodes.TowerQueryProgress, MessageType.Request, GameServerId, request);
            LogicSession.Instance.Send(proto, OnRecvQueryTowerInfo);
        }
        else
        {
            if (_callBack != null)
            {
                _callBack.Invoke(true);
            }
        }
    }

    //领取每日战斗奖励
    public int GainDailyReward()
    {
        int result = 0;
        // Works only on local data and needs dailyRewardList filled by OnRecvQueryTowerInfo. It
        // returns the first entry's quantity and zeroes it: a stored 120 returns 120 once, and
        // later calls return 0 until the list is refreshed.
        if (dailyRewardList.Count > 0)
        {
            result = (int)dailyRewardList[0]._quantity;
            dailyRewardList[0]._quantity = 0;
        }
        return result;
    }

    public int GetTomorrowRewardQuality()
    {
        // Reads only the first entry; an empty list gives 0.
        if (tomorrowRewardList.Count > 0)
        {
            return (int)tomorrowRewardList[0]._quantity;
        }
        else
        {
            return 0;
        }
    }
    //开始爬塔战斗
    public void TowerBeginFight(byte _towerId, System.Action<bool> _callBack)
    {
        requestCallBack = _callBack;

        TowerBeginFight tempFight = new TowerBeginFight();

        tempFight._tower_id = _towerId;

        // Stored before sending, so that OnRecvTowerBeginFight and GetCurrentFightTowerId use the
        // tier that was requested.
        currentFightTowerId = _towerId;
        ProtoSend proto = new ProtoSend(OutCodes.TowerBeginFight, MessageType.Request, GameServerId, tempFight);
        CatDebugger.Log(string.Format("发送爬塔请求 {0}", _towerId));
        LogicSession.Instance.Send(proto, OnRecvTowerBeginFight);
    }

    //爬塔战斗胜利
    public void TowerFightWin(byte _stars, System.Action<bool> _callBack, List<PlayerBattleData> _battleData, List<FightDataCheatCheck> _cheatList)
    {
        requestCallBack = _callBack;
        TowerFightWin3 winTemp = new TowerFightWin3();
        winTemp._stars = _stars;
        winTemp._check_info = _cheatList;
        // The record holds up to three entries, written as "actorId,damage" and joined by ';'. For
        // example, two entries (101, 500) and (102, 300) give "101,500;102,300". An empty list
        // skips the loop and leaves _record at its initial value.
        int entryCount = Mathf.Min(_battleData.Count, 3);
        for (int i = 1; i <= entryCount;i++ )
        {
            winTemp._record = winTemp._record + _battleData[i - 1].ActorId.ToString() + "," + _battleData[i - 1].Damage.ToString();
            if(i != entryCount)
            {
                winTemp._record = winTemp._record + ";";
            }
        }
        CatDebugger.LogWarning("战斗数据 : " + winTemp._record);
        ProtoSend proto = new ProtoSend(OutCodes.TowerFightWin3, MessageType.Request, GameServerId, winTemp);
        LogicSession.Instance.Send(proto, OnRecvTowerFightWin);
    }

    //爬塔战斗失败
    public void TowerFightLose(System.Action<bool> _callBack, List<PlayerBattleData> _battleData)
    {
        requestCallBack = _callBack;
        TowerFightLose2 loseTemp = new TowerFightLose2();
        // Builds the record the same way as TowerFightWin, from at most the first three battle
        // entries.
        int entryCount = Mathf.Min(_battleData.Count, 3);
        for (int i = 1; i <= entryCount;i++ )
        {
            loseTemp._record = loseTemp._record + _battleData[i - 1].ActorId.ToString() + "," + _battleData[i - 1].Damage.ToString();
            if (i != entryCount)
            {
                loseTemp._record = loseTemp._record + ";";
            }
        }
        CatDebugger.LogWarning("战斗数据 : " + loseTemp._record);
        ProtoSend proto = new ProtoSend(OutCodes.TowerFightLose2, MessageType.Request, GameServerId, loseTemp);
        LogicSession.Instance.Send(proto, OnRecvTowerFightLose);
    }


    //请求查询爬塔领取了哪些星级奖励
    public void TowerQueryStarRewards(System.Action<bool> _callBack)
    {
        // Contacts the server only until the first successful reply; after that the callback runs
        // at once with true.
        if(needQueryStarRewards)
        {
            requestCallBack = _callBack;
            TowerQueryStarRewards request = new TowerQueryStarRewards();
            ProtoSend send = new ProtoSend(OutCodes.TowerQueryStarRewards, MessageType.Request, GameServerId, request);
            LogicSession.Instance.Send(send, OnRecvTowerQueryStarRewards);
        }
        else
        {
            if (_callBack != null)
            {
                _callBack.Invoke(true);
            }
        }
    }

    /// <summary>
    /// Holds the milestone of the latest claim request; a second claim before the reply replaces
    /// it.
    /// </summary>
    ushort pendingStarNum = 0;
    //领取爬塔星级
    public void TowerQueryGainStarReward(ushort _star, System.Action<bool> _callBack)
    {
        requestCallBack = _callBack;
        TowerQueryGainStarReward request = new TowerQueryGainStarReward();
        request._stars = _star;
        ProtoSend send = new ProtoSend(OutCodes.TowerQueryGainStarReward, MessageType.Request, GameServerId, request);
        pendingStarNum = _star;
        LogicSession.Instance.Send(send, OnRecvTowerQueryGainStarReward);
    }

    //获取将要挑战的爬塔层id
    public int GetCurrentFightTowerId()
    {
        // Returns the tier sent by the latest TowerBeginFight, which may differ from the tier
        // GetFightTowerId shows.
        return currentFightTowerId;
    }

    #endregion
}
