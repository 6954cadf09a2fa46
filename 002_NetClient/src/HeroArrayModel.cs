/*
 * Keeps a client-side cache of three hero arrays, keyed 1 to 3, and keeps it in step with the
 * server. Each array holds a main hero and vice slots. Init seeds the arrays and hooks the
 * reconnect, team-level, item-stack and hero-activation signals, and Unit removes those hooks.
 * Each Request method stores one caller callback and sends a request; its reply handler patches
 * the cache, recalculates hero properties, raises change events, then reports the outcome once and
 * clears the callback. Keys are 1-based locally and 0-based on the wire, and TestRedpoint
 * re-evaluates the red-point flag after each change.
 */
using System;
using System.Collections.Generic;
using UniRx;
using NetClient;

public class HeroArrayModel : IPersistent
{
    #region private
    /// <summary>
    /// Query-in-progress flag; within this class only OnReconnected writes it, resetting it to
    /// false.
    /// </summary>
    private bool m_IsQuering;
    /// <summary>
    /// One pending caller callback per request kind. A second request of the same kind sent before
    /// the reply replaces the stored delegate, so only the latest caller hears the outcome.
    /// </summary>
    private Action<bool> queryHeroArrayCallBack;
    private Action<bool> upgradeSlotCallBack;
    private Action<bool> changeMainHeroCallBack;
    private Action<bool> changeViceHeroCallBack;
    /// <summary>
    /// Maps a 1-based array slot to its HeroArray. Init fills keys 1, 2 and 3, and query replies
    /// add or update the entry at server slot + 1.
    /// </summary>
    private Dictionary<int, HeroArray> heroArrayDict = new Dictionary<int, HeroArray>();
    #endregion

    /// <summary>
    /// Both vice events carry (main slot, vice slot) as 1-based keys.
    /// </summary>
    public event Action<int, int> viceSlotUpgradeEvent;
    public event Action<int, int> viceSlotHeroChangeEvent;
    public event Action mainSlotHeroChangeEvent;
    public event Action redpointChangeEvent;

    private bool m_DismondReplacePreference;
    public bool dismondReplacePreference
    {
        get { return m_DismondReplacePreference; }
        set { m_DismondReplacePreference = value; }
    }

    public bool isQuering
    {
        get
        {
            return m_IsQuering;
        }
        set
        {
            m_IsQuering = value;
        }
    }

    /// <summary>
    /// Disposed before resubscribing in Init and again in Unit, so repeated Init calls leave a
    /// single team-level subscription.
    /// </summary>
    private IDisposable teamLevelSubscribe;

    private bool m_Redpoint;
    public bool redpoint
    {
        get { return m_Redpoint; }
        private set
        {
            // redpointChangeEvent fires only when the value flips, so repeated TestRedpoint runs
            // with the same outcome raise nothing.
            if (m_Redpoint != value)
            {
                m_Redpoint = value;
                if (redpointChangeEvent != null)
                {
                    redpointChangeEvent();
                }
            }
        }
    }

    public void Init()
    {
        NetClient.LogicSession.Instance.RegSessionBuiltEvent(OnReconnected);

        // Replaces any existing entries for keys 1 to 3 with fresh arrays, so cached contents are
        // lost until the next query reply.
        heroArrayDict[1] = new HeroArray(1);
        heroArrayDict[2] = new HeroArray(2);
        heroArrayDict[3] = new HeroArray(3);

        if (teamLevelSubscribe != null)
        {
            teamLevelSubscribe.Dispose();
        }
        // Every team-level change re-checks vice slot unlocks and then re-tests the red point.
        teamLevelSubscribe = Singleton<CharacterMgr>.Instance.TeamLevel
            .Subscribe(x => { this.OnTeamLevelChange(x); });

        MsgSender.RegisterMsg(SendType.HeroActiveSuccess, this.OnHeroActived);
        Singleton<ItemManager>.Instance.ItemStackChangeEvent += OnItemStackChange;
    }

    public void Unit()
    {
        NetClient.LogicSession.Instance.UnRegSessionBuiltEvent(OnReconnected);
        MsgSender.UnregisterMsg(SendType.HeroActiveSuccess, this.OnHeroActived);
        Singleton<ItemManager>.Instance.ItemStackChangeEvent -= OnItemStackChange;

        if (teamLevelSubscribe != null)
        {
            teamLevelSubscribe.Dispose();
            teamLevelSubscribe = null;
        }
    }

    /// <summary>
    /// 获取所有阵列
    /// </summary>
    public List<int> GetAllArray()
    {
        // Returns a new list of the keys, so callers can modify it without touching the cache.
        return new List<int>(heroArrayDict.Keys);
    }

    /// <summary>
    /// 根据阵位获取阵列
    /// </summary>
    public bool TryGetHeroArray(int _slot, out HeroArray _array)
    {
        return heroArrayDict.TryGetValue(_slot, out _array);
    }

    /// <summary>
    /// 统计达到条件的属性ID
    /// </summary>
    public List<int> CountReachedSlotLevelCondition()
    {
        // For each restraint entry, counts slots across all arrays with
        // HeroArray.CountSlot(arrayLevel) and keeps the id if the count reaches arrayNum. Example:
        // arrayLevel 3 and arrayNum 4, with per-array counts of 2, 1 and 1, sum to 4, so the id is
        // included.
        List<int> slotIds = RefHeroArrayResTrain.GetAllHeroArrayResTrain();
        List<int> result = new List<int>();
        for (int i = 0; i < slotIds.Count; i++)
        {
            var id = slotIds[i];
            RefHeroArrayResTrain refData = RefHeroArrayResTrain.GetRefData(id);
            int slotCount = CountSlot(refData.arrayLevel);
            if (slotCount >= refData.arrayNum)
            {
                result.Add(id);
            }
        }

        return result;
    }

    /// <summary>
    /// 英雄阵列查询
    /// </summary>
    public void RequestQueryHeroArray(Action<bool> _callBack)
    {
        queryHeroArrayCallBack = _callBack;
        HeroMagicArrayQuery _protoBody = new HeroMagicArrayQuery();
        ProtoSend _sendProto = new ProtoSend(OutCodes.HeroMagicArrayQuery, MessageType.Request, 122, _protoBody, true);
        LogicSession.Instance.Send(_sendProto, QueryHeroArrayCallBack);
    }

    /// <summary>
    /// OpNg and OpNg2 report failure. HeroMagicArrayQueryOk merges every entry into the cache. Any
    /// other in-code does nothing and leaves the stored callback set.
    /// </summary>
    private void QueryHeroArrayCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        switch (_callBack.InCode)
        {
            case InCodes.OpNg:
                if (queryHeroArrayCallBack != null)
                {
                    queryHeroArrayCallBack(false);
                    queryHeroArrayCallBack = null;
                }
                break;
            case InCodes.HeroMagicArrayQueryOk:
                HeroMagicArrayQueryOk _protoBody = new HeroMagicArrayQueryOk();
                _callBack.UnPack<HeroMagicArrayQueryOk>(_protoBody);

                for (int i = 0; i < _protoBody._infos.Count; i++)
                {
                    HeroMagicArray item = _protoBody._infos[i];
                    // Server slot 0 maps to key 1. A known array is updated in place, so existing
                    // references to it stay current; an unknown slot gets a new array.
                    if (heroArrayDict.ContainsKey(item._slot + 1))
                    {
                        heroArrayDict[item._slot + 1].UpdateHeroArray(item);//本地缓存的索引是从1开始
                    }
                    else
                    {
                        heroArrayDict[item._slot + 1] = new HeroArray(item);
                    }
                }

                // The red point is re-tested before the callback runs, so the caller already sees
                // the updated flag.
                TestRedpoint();

                if (queryHeroArrayCallBack != null)
                {
                    queryHeroArrayCallBack(true);
                    queryHeroArrayCallBack = null;
                }
                break;
            case InCodes.OpNg2:
                if (queryHeroArrayCallBack != null)
                {
                    queryHeroArrayCallBack(false);
                    queryHeroArrayCallBack = null;
                }
                break;
        }
    }

    /// <summary>
    /// 升级阵列
    /// </summary>
    public void RequestUpgradeSlot(int _mainSlot, int _viceSlot, Action<bool> _callBack)
    {
        upgradeSlotCallBack = _callBack;
        HeroMagicArrayUpdate _protoBody = new HeroMagicArrayUpdate();
        // Converts to the 0-based wire index. Example: main slot 2 and vice slot 3 are sent as
        // bytes 1 and 2. A value below 1 wraps on the byte cast, so both arguments must be 1 or
        // more.
        _protoBody._main_slot = (byte)(_mainSlot - 1);
        _protoBody._slot = (byte)(_viceSlot - 1);
        ProtoSend _sendProto = new ProtoSend(OutCodes.HeroMagicArrayUpdate, MessageType.Request, 122, _protoBody, true);
        LogicSession.Instance.Send(_sendProto, UpgradeSlotCallBack);
    }
    private void UpgradeSlotCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        // The reply carries only the new level, so the target slots are read back from the request
        // that was sent.
        var sendBody = _send.ProtoBody as HeroMagicArrayUpdate;

        switch (_callBack.InCode)
        {
            case InCodes.OpNg:
                if (upgradeSlotCallBack != null)
                {
                    upgradeSlotCallBack(false);
                    upgradeSlotCallBack = null;
                }
                break;
            case InCodes.HeroMagicArrayUpdateOk:
                HeroMagicArrayUpdateOk _protoBody = new HeroMagicArrayUpdateOk();
                _callBack.UnPack<HeroMagicArrayUpdateOk>(_protoBody);

                HeroArray heroArray = null;
                if (TryGetHeroArray(sendBody._main_slot + 1, out heroArray))
                {
                    var lv = _protoBody._level;
                    heroArray.UpdateViceSlotLevel(sendBody._slot + 1, lv);//本地缓存的索引是从1开始

                    if (viceSlotUpgradeEvent != null)
                    {
                        viceSlotUpgradeEvent(sendBody._main_slot + 1, sendBody._slot + 1);
                    }
                }

                int slot;
                // Recalculates the properties of every array's main hero, not only the upgraded
                // array's. Empty main positions (0) are skipped.
                foreach (var iter in heroArrayDict.Keys)
                {
                    slot = iter;
                    HeroArray key = heroArrayDict[slot];
                    int heroId = key.main;
                    if (heroId > 0)
                    {
                        HeroModule.BizHero.CalculateProperties(heroId);
                    }
                }

                TestRedpoint();

                if (upgradeSlotCallBack != null)
                {
                    upgradeSlotCallBack(true);
                    upgradeSlotCallBack = null;
                }
                break;
            case InCodes.OpNg2:
                if (upgradeSlotCallBack != null)
                {
                    upgradeSlotCallBack(false);
                    upgradeSlotCallBack = null;
                }
                break;
        }
    }

    /// <summary>
    /// 改变主力英雄
    /// </summary>
    public void RequestChangeMainHero(int _mainSlot, int _heroId, Action<bool> _callBack)
    {
        changeMainHeroCallBack = _callBack;
        HeroMagicArrayMainChange _protoBody = new HeroMagicArrayMainChange();
        _protoBody._slot = (byte)(_mainSlot - 1);
        _protoBody._hero_id = (ushort)_heroId;
        ProtoSend _sendProto = new ProtoSend(OutCodes.HeroMagicArrayMainChange, MessageType.Request, 122, _protoBody, true);
        LogicSession.Instance.Send(_sendProto, ChangeMainHeroesCallBack);
    }
    private void ChangeMainHeroesCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        var protoBody = _send.ProtoBody as HeroMagicArrayMainChange;

        switch (_callBack.InCode)
        {
            case InCodes.OpNg:
                if (changeMainHeroCallBack != null)
                {
                    changeMainHeroCallBack(false);
                    changeMainHeroCallBack = null;
                }
                break;
            case InCodes.OpOk:
                var desArray = new HeroArray();
                int slot;
                // Before the hero is placed, it is taken out of its old position. If it is the
                // main hero of an array, that main is cleared and recalculated; if it sits in a
                // vice slot, that slot is emptied and viceSlotHeroChangeEvent fires. The scan
                // stops at the first match, so a hero is expected to appear in only one place.
                foreach (var iter in heroArrayDict.Keys)
                {
                    slot = iter;
                    desArray = heroArrayDict[slot];
                    if (desArray.main == protoBody._hero_id)
                    {
                        desArray.main = 0;//被替换的
                        HeroModule.BizHero.CalculateProperties(protoBody._hero_id);
                        break;
                    }
                    else
                    {
                        int viceSlot = 0;
                        if (desArray.TryGetViceSlotByHero(protoBody._hero_id, out viceSlot))
                        {
                            desArray.UpdateViceHero(viceSlot, 0);//主力英雄下阵时，同时检查是否有在副阵位的英雄需要下阵
                            if (viceSlotHeroChangeEvent != null)
                            {
                                viceSlotHeroChangeEvent(desArray.slot, viceSlot);
                            }
                            break;
                        }
                    }
                }

                // The success callback and mainSlotHeroChangeEvent run only when key slot+1
                // exists. The old main id is kept so both the new hero and the displaced one are
                // recalculated; oldId is 0 when the position was empty.
                if (heroArrayDict.TryGetValue(protoBody._slot + 1, out desArray))//本地缓存的索引是从1开始
                {
                    var oldId = desArray.main;
                    desArray.main = protoBody._hero_id;

                    HeroModule.BizHero.CalculateProperties(protoBody._hero_id);
                    HeroModule.BizHero.CalculateProperties(oldId);

                    if (mainSlotHeroChangeEvent != null)
                    {
                        mainSlotHeroChangeEvent();
                    }

                    if (changeMainHeroCallBack != null)
                    {
                        changeMainHeroCallBack(true);
                        changeMainHeroCallBack = null;
                    }
                }

                TestRedpoint();
                break;
            case InCodes.OpNg2:
                if (changeMainHeroCallBack != null)
                {
                    changeMainHeroCallBack(false);
                    changeMainHeroCallBack = null;
                }
                break;
        }
    }

    /// <summary>
    /// 改变副位英雄
    /// </summary>
    public void RequestChangeViceHero(int _mainSlot, int _viceSlot, int _heroId, Action<bool> _callBack)
    {
        changeViceHeroCallBack = _callBack;
        HeroMagicArrayChange _protoBody = new HeroMagicArrayChange();
        _protoBody._main_slot = (byte)(_mainSlot - 1);
        _protoBody._slot = (byte)(_viceSlot - 1);
        _protoBody._hero_id = (ushort)_heroId;
        ProtoSend _sendProto = new ProtoSend(OutCodes.HeroMagicArrayChange, MessageType.Request, 122, _protoBody, true);
        LogicSession.Instance.Send(_sendProto, ChangeViceHeroCallBack);
    }
    private void ChangeViceHeroCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        var protoBody = _send.ProtoBody as HeroMagicArrayChange;

        switch (_callBack.InCode)
        {
            case InCodes.OpNg:
                if (changeViceHeroCallBack != null)
                {
                    changeViceHeroCallBack(false);
                    changeViceHeroCallBack = null;
                }
                break;
            case InCodes.OpOk:
                // A hero id of 0 means the vice slot is being cleared, so there is no earlier
                // position to remove.
                if (protoBody._hero_id > 0)
                {
                    var desArray = new HeroArray();
                    int slot;
                    foreach (var iter in heroArrayDict.Keys)
                    {
                        slot = iter;
                        desArray = heroArrayDict[slot];
                        int viceSlot = 0;
                        if (desArray.main == protoBody._hero_id)
                        {
                            desArray.main = 0;//主位英雄也不能改变
                            if (mainSlotHeroChangeEvent != null)
                            {
                                mainSlotHeroChangeEvent();
                            }
                            break;
                        }
                        else if (desArray.TryGetViceSlotByHero(protoBody._hero_id, out viceSlot))
                        {
                            desArray.UpdateViceHero(viceSlot, 0);//相同的英雄不能上阵，先把之前的下阵下
                            if (viceSlotHeroChangeEvent != null)
                            {
                                viceSlotHeroChangeEvent(desArray.slot, viceSlot);
                            }
                            break;
                        }
                    }
                }

                // The target is written after the removal step. Example: moving a hero from vice
                // slot 1 to vice slot 2 of the same array empties slot 1, then fills slot 2, and
                // the vice event fires for each.
                heroArrayDict[protoBody._main_slot + 1].UpdateViceHero(protoBody._slot + 1, protoBody._hero_id);//本地缓存的索引是从1开始

                // The array's main hero is recalculated because that array's vice line-up changed.
                var mainId = heroArrayDict[protoBody._main_slot + 1].main;
                if (mainId > 0)
                {
                    HeroModule.BizHero.CalculateProperties(mainId);
                }

                if (protoBody._hero_id > 0)
                {
                    HeroModule.BizHero.CalculateProperties(protoBody._hero_id);
                }

                if (viceSlotHeroChangeEvent != null)
                {
                    viceSlotHeroChangeEvent(protoBody._main_slot + 1, protoBody._slot + 1);
                }

                TestRedpoint();
                if (changeViceHeroCallBack != null)
                {
                    changeViceHeroCallBack(true);
                    changeViceHeroCallBack = null;
                }
                break;
            case InCodes.OpNg2:
                if (changeViceHeroCallBack != null)
                {
                    changeViceHeroCallBack(false);
                    changeViceHeroCallBack = null;
                }
                break;
        }
    }

    /// <summary>
    /// Locally raises each vice slot of arrays 1 to 3 that is below level 1 and now reported
    /// unlocked to level 1, with no server round trip. Unlock status comes from
    /// HeroArrayBiz.IsViceSlotUnLock rather than the passed level.
    /// </summary>
    private void OnTeamLevelChange(int _level)
    {
        var mainSlot = 0;
        var viceSlot = 0;
        for (int i = 0; i < 3; i++)
        {
            mainSlot = i + 1;//本地缓存的索引是从1开始
            var array = new HeroArray();
            TryGetHeroArray(mainSlot, out array);
            for (int j = 0; j < 3; j++)
            {
                viceSlot = j + 1;
                // TryGetHeroArray leaves array null when the key is missing, and such arrays are
                // skipped.
                if (array != null)
                {
                    int lv = 0;
                    array.TryGetSlotLevel(viceSlot, out lv);
                    if (lv < 1 && HeroArrayBiz.IsViceSlotUnLock(mainSlot, viceSlot))
                    {
                        array.UpdateViceSlotLevel(viceSlot, 1);//本地缓存的索引是从1开始
                    }
                }
            }
        }

        TestRedpoint();
    }

    private void OnItemStackChange(ItemStack _stack)
    {
        int itemId = _stack.Item.UniformRefdata.ItemID;
        // Only items listed in ArrayCheckItem trigger a red-point re-test.
        if (Singleton<GeneralDefine>.Instance.ArrayCheckItem.Contains(itemId))
        {
            TestRedpoint();
        }
    }

    /// <summary>
    /// Activating a hero changes the activated-hero count that TestRedpoint compares against.
    /// </summary>
    private void OnHeroActived(params object[] _obj)
    {
        TestRedpoint();
    }

    /// <summary>
    /// Linear scan over all arrays; returns true if any array has this hero as its main.
    /// </summary>
    public bool IsMainHero(int _heroId)
    {
        bool result = false;
        int slot;
        foreach (var iter in heroArrayDict.Keys)
        {
            slot = iter;
            HeroArray array = heroArrayDict[slot];
            if (array.main == _heroId)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Linear scan over all arrays; returns true if the hero occupies a vice slot in any array.
    /// </summary>
    public bool IsViceHero(int _heroId)
    {
        bool result = false;
        int slot;
        foreach (var iter in heroArrayDict.Keys)
        {
            slot = iter;
            HeroArray key = heroArrayDict[slot];
            int vice = 0;
            if (key.TryGetViceSlotByHero(_heroId, out vice))
            {
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Sums HeroArray.CountSlot(_level) over every cached array.
    /// </summary>
    private int CountSlot(int _level)
    {
        int result = 0;
        List<int> allArrays = GetAllArray();
        for (int i = 0; i < allArrays.Count; i++)
        {
            HeroArray array = new HeroArray();
            if (TryGetHeroArray(allArrays[i], out array))
            {
                result += array.CountSlot(_level);
            }
        }
        return result;
    }

    #region redpoint
    /// <summary>
    /// Decides the red point in two stages. It is off while the MagicArray function is closed or
    /// the team level is below its requirement. It is on if there are free positions and unplaced
    /// activated heroes. Otherwise it is on only if some vice slot can be upgraded right now.
    /// </summary>
    void TestRedpoint()
    {
        int teamLevel = Singleton<CharacterMgr>.Instance.TeamLevel.Value;
        if (RefFunctionOpen.IsFunctionOpen((int)FuncId.MagicArray) == false
            || teamLevel < RefFunctionOpen.GetRefData((int)FuncId.MagicArray).TeamLevelNeed)
        {
            redpoint = false;
            return;
        }

        int activeHero = HeroModule.BizHero.GetActivedHeroCount();
        int heroCount = 0;
        // Starts at 3 for the three main positions and adds each array's CountSlot(1).
        int maxLock = 3/*默认解锁的3个阵位*/;

        foreach (var key in heroArrayDict.Keys)
        {
            HeroArray array = heroArrayDict[key];
            int main = array.main;
            if (main > 0)
            {
                heroCount++;
            }
            heroCount += array.CountHero();
            maxLock += array.CountSlot(1);
        }
        // Example: maxLock 5, heroCount 3 and activeHero 4 give true, because an empty position
        // exists and an activated hero could fill it.
        bool needChange = maxLock > heroCount && activeHero > heroCount;
        redpoint = needChange;

        // Once a placement is possible, the upgrade scan is skipped.
        if (redpoint == true)
        {
            return;
        }

        bool canUpgrade = false;
        // If ArrayLevelLimit is absent, the default of 0 fails the lv < maxLevel test for every
        // level from 0 up, so no upgrade is found.
        int maxLevel = RefGeneral.GetIntValue("ArrayLevelLimit", 0);
        foreach (var key in heroArrayDict.Keys)
        {
            HeroArray array = heroArrayDict[key];
            List<int> slots = array.GetSlots();
            for (int index = 0; index < slots.Count; index++)
            {
                int slotId = slots[index];
                int lv = 0;
                if (array.TryGetSlotLevel(slotId, out lv))
                {
                    if (lv < maxLevel)
                    {
                        // Looks up the next level's cost by array slot, vice slot and level. The
                        // slot is upgradable when both the team level and the item stock meet that
                        // cost, and the search stops at the first one found.
                        RefHeroArray next = RefHeroArray.GetRefData(array.slot, slotId, lv + 1);
                        if (teamLevel >= next.playerLevel && Singleton<ItemManager>.Instance.GetItemNum(next.itemID) >= next.itemNum)
                        {
                            canUpgrade = true;
                            break;
                        }
                    }
                }
            }

            if (canUpgrade == true)
            {
                break;
            }
        }

        redpoint = canUpgrade;
    }
    #endregion



    void OnReconnected()
    {
        // After the session is rebuilt, any in-progress query flag is reset.
        isQuering = false;
    }
}
