/*
 * Caches the backpack's star souls by slot position and by set, holds the star soul screen's
 * selection state, and sends equip, unequip and upgrade requests through StarSoulModel. The
 * constructor creates empty buckets for positions 1 to 6 and for every set id from
 * RefStarSoulSkill, then ParseStarSoulData fills them from the backpack list. Each successful
 * server response rebuilds them the same way before events fire. Selection methods change the
 * current position, set or material list and raise the matching event. Request methods keep one
 * pending caller callback per operation, which the private response handler calls once and then
 * clears.
 */
using System;
using System.Collections.Generic;

public class StarSoulBiz : CatBizBase
{
    #region 业务对象字段
    /// <summary>
    /// Source of star soul instances and target of every server request; fetched from PersistentMgr
    /// in the constructor.
    /// </summary>
    private StarSoulModel model;
    /// <summary>
    /// Subscription to current hero changes, released in Dispose.
    /// </summary>
    private IDisposable heroSubscribe;

    /// <summary>
    /// Instance being upgraded; CanAddStarSoulUpgredeMaterials reads its level and exp, so it must
    /// be set before materials are added.
    /// </summary>
    public int needUpGradeStarSoulInstanceId;
    public int toolTipWinShowStarSoulInstanceId;
    public StarSoulToolTipWinPosType starSoulToolTipWinPosType;
    public Dictionary<ActorPropertyType, float> UpGradeBeforebasePropertyDict;
    public Dictionary<ActorPropertyType, float> UpGradeBeforeextraPropertyDict;
    public int beforeLevel;

    /// <summary>
    /// One slot per operation, so a second request made before the first response replaces the
    /// first caller's callback.
    /// </summary>
    private Action<bool> putonStarSoulCallBack;
    private Action<bool> putoffStarSoulCallBack;
    private Action<bool> upgradeStarSoulCallBack;
    #endregion

    #region 组合状态

    /// <summary>
    /// Both maps hold instance ids of backpack souls and are rebuilt by ParseStarSoulData; their
    /// key sets are fixed in the constructor.
    /// </summary>
    private Dictionary<int, List<int>> setStarSoulDict = new Dictionary<int, List<int>>();                // <Set,List<instanceId>>
    private Dictionary<int, List<int>> slotIndexStarSoulDict = new Dictionary<int, List<int>>();          // <Position,List<instanceId>>
    /// <summary>
    /// Sent with RequestUpgradeStarSoul and cleared only when the upgrade succeeds.
    /// </summary>
    public List<int> selectedUpgradeMaterials = new List<int>();                                          // 升级选取的星魂

    #endregion

    #region 外部调用字段
    public event Action reconnectedEvent;
    public event Action switchHeroEvent;

    /// <summary>
    /// Selection events carry the new position, instance id or set id; position 0 and instance -1
    /// mean the selection was cleared.
    /// </summary>
    public event Action<int> selectedStarSoulSlotEevent;
    public event Action<int> selectedStarSoulItemEevent;
    public event Action<int> selectedStarSoulSetEvent;

    /// <summary>
    /// Raised only after a successful response and after the caches are rebuilt, with the instance
    /// id the server reported.
    /// </summary>
    public event Action<int> putonStarSoulEvent;
    public event Action<int> putoffStarSoulEvent;
    public event Action<int> upgradeStarSoulEvent;
    public event Action<int> addStarSoulSlotUpgredeMaterialsEevent;
    public event Action<int> removeStarSoulSlotUpgredeMaterialsEevent;

    /// <summary>
    /// Stored for callers; nothing in this class reads it.
    /// </summary>
    public FiltrateType filetrateType
    {
        get { return _filetrateType; }
        set { _filetrateType = value; }
    }
    public int actorId
    {
        get { return _actorId; }
        private set { _actorId = value; }
    }
    public int currentSelectedSet
    {
        get { return _currentSelectedSet; }
        set { _currentSelectedSet = value; }
    }
    /// <summary>
    /// 0 means no position filter; when nonzero, TryGetStarSoulSetBySet and QueryStarSoulCountBySet
    /// keep only souls whose Situation equals it.
    /// </summary>
    public int currentSelectedPosition
    {
        get { return _currentSelectedPosition; }
        private set { _currentSelectedPosition = value; }
    }
    #endregion

    #region 交互字段
    private FiltrateType _filetrateType;

    private int _actorId;
    private int _currentSelectedSet = 0;
    private int _currentSelectedPosition = 0;
    /// <summary>
    /// When false, AddUpgradeMaterial and RemoveUpgradeMaterial refuse every change and return
    /// false.
    /// </summary>
    public bool isUpGradeCanInteraction = true;
    #endregion

    public enum FiltrateType
    {
        Set,
        Position
    }

    public enum SortType
    {
        None,
        Position,
        StarLevelHtoL,
        StarLevelLtoH,
        LevelHtoL,
        LevelLtoH,
    }
    #region 业务对象方法

    /// <summary>
    /// 事件监听和初始化缓存
    /// </summary>
    public StarSoulBiz(int _actorId)
    {
        model = Singleton<PersistentMgr>.Instance.GetInterface<StarSoulModel>();
        heroSubscribe = HeroModule.BizHero.SubscribeCurrentHeroId(OnCurrentHeroChange);

        // Positions 1 to 6 match the range SelectStarSoulPosition accepts; a backpack soul whose
        // Situation falls outside it makes ParseStarSoulData throw.
        for (int Position = 1; Position <= 6; Position++)
        {
            slotIndexStarSoulDict[Position] = new List<int>();
        }

        List<int> setList = RefStarSoulSkill.GetAllStarSoulSet();
        for (int i = 0; i < setList.Count; i++)
        {
            setStarSoulDict[setList[i]] = new List<int>();
        }
        // Must run after both dictionaries are keyed, since parsing indexes them directly.
        ParseStarSoulData();
    }

    /// <summary>
    /// 取消事件监听和对应缓存
    /// </summary>
    public void Dispose()
    {
        if (heroSubscribe != null)
        {
            heroSubscribe.Dispose();
            heroSubscribe = null;
        }

        // With the callbacks dropped, a response arriving after Dispose still rebuilds caches and
        // raises events but reaches no caller.
        putonStarSoulCallBack = null;
        putoffStarSoulCallBack = null;
        upgradeStarSoulCallBack = null;
    }

    /// <summary>
    /// 所有背包中的星魂数据
    /// </summary>
    public List<int> GetAllBackpackStarSoul()
    {
        return model.GetBackpackSoulList();
    }

    /// <summary>
    /// SortType.None keeps the model's order, since this overload has no default case.
    /// </summary>
    public List<int> GetAllBackpackStarSoul(SortType _type)
    {
        List<int> _list = model.GetBackpackSoulList();
        switch (_type)
        {
            case SortType.Position:
                SortByPosition(ref _list);
                break;
            case SortType.StarLevelHtoL:
                SortByStarLevelHtoL(ref _list);
                break;
            case SortType.LevelHtoL:
                SortByLevelHtoL(ref _list);
                break;
            case SortType.StarLevelLtoH:
                SortByStarLevelLtoH(ref _list);
                break;
            case SortType.LevelLtoH:
                SortByLevelLtoH(ref _list);
                break;
        }
        return _list;
    }

    /// <summary>
    /// Removes one occurrence of the excluded id, for example the upgrade target, and falls back to
    /// position order for None.
    /// </summary>
    public List<int> GetAllBackpackStarSoul(SortType _type, int _excludeInstanceId)
    {
        List<int> _list = model.GetBackpackSoulList();
        if (_list.Contains(_excludeInstanceId))
        {
            _list.Remove(_excludeInstanceId);
        }
        switch (_type)
        {
            case SortType.Position:
                SortByPosition(ref _list);
                break;
            case SortType.StarLevelHtoL:
                SortByStarLevelHtoL(ref _list);
                break;
            case SortType.LevelHtoL:
                SortByLevelHtoL(ref _list);
                break;
            case SortType.StarLevelLtoH:
                SortByStarLevelLtoH(ref _list);
                break;
            case SortType.LevelLtoH:
                SortByLevelLtoH(ref _list);
                break;
            default:
                SortByPosition(ref _list);
                break;
        }
        return _list;
    }

    /// <summary>
    /// 改变StarSOulForm界面的状态
    /// 选中 Position
    /// </summary>
    public void SelectStarSoulPosition(int _position)
    {
        // Accepts only 1 to 6, and only an actual change raises the event.
        if (_position > 0 && _position < 7 && currentSelectedPosition != _position)
        {
            currentSelectedPosition = _position;
            if (selectedStarSoulSlotEevent != null)
            {
                selectedStarSoulSlotEevent(currentSelectedPosition);
            }
        }
        else
        {
            CatDebugger.Log("错误的位置序号");
        }
    }

    /// <summary>
    /// Raises the event with 0 even when nothing was selected.
    /// </summary>
    public void CancelSelectStarSoulPosition()
    {
        currentSelectedPosition = 0;
        if (selectedStarSoulSlotEevent != null)
        {
            selectedStarSoulSlotEevent(currentSelectedPosition); // 传入0 表示取消选中position
        }
    }

    public void SelectBackpackStarSoul(int _instanceId)
    {
        StarSoul _soul;
        // Only unequipped souls (heroId 0) reach listeners; an equipped or unknown id is ignored.
        if (model.TryGetStarSoul(_instanceId, out _soul) && _soul.heroId == 0 && selectedStarSoulItemEevent != null)
        {
            selectedStarSoulItemEevent(_instanceId);
        }
        if (_instanceId == -1 && selectedStarSoulItemEevent != null)
        {
            selectedStarSoulItemEevent(-1);
        }
    }

    /// <summary>
    /// 改变StarSoulForm界面的状态
    /// 选中 Set
    /// </summary>
    public void SelectStarSoulSet(int _setId)
    {
        // Unknown sets and reselecting the current set are ignored without any event.
        if (RefStarSoulSkill.IsValidSet(_setId) && currentSelectedSet != _setId)
        {
            currentSelectedSet = _setId;
            if (selectedStarSoulSetEvent != null)
            {
                selectedStarSoulSetEvent(currentSelectedSet);
            }
        }
    }


    public bool TryGetStarSoul(int _instanceId, out StarSoul _soul)
    {
        return model.TryGetStarSoul(_instanceId, out _soul);
    }

    /// <summary>
    /// 按照槽位分类和星魂等级降序的id列表
    /// </summary>
    public bool TryGetStarSoulSetByPosition(int _position, out List<int> _list)
    {
        // Hands out the cached list itself, sorted in place, so a caller that edits it changes the
        // cache until the next rebuild.
        if (slotIndexStarSoulDict.TryGetValue(_position, out _list))
        {
            SortByStarLevelHtoL(ref _list);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 按照星魂等级降序的id列表
    /// </summary>
    public bool TryGetStarSoulSetBySet(int _setId, out List<int> _list)
    {
        List<int> _resultList = new List<int>();
        _list = new List<int>();
        // An unknown set id returns false with _list empty, not null.
        if (setStarSoulDict.TryGetValue(_setId, out _resultList))
        {
            // With no position selected the cached list itself is returned and sorted in place;
            // otherwise a new list is built, so position 3 keeps only this set's souls whose
            // Situation is 3.
            if (currentSelectedPosition == 0)
            {
                _list = _resultList;
            }
            else
            {
                StarSoul _soul;
                for (int i = 0; i < _resultList.Count; i++)
                {
                    if (model.TryGetStarSoul(_resultList[i], out _soul))
                    {
                        if (_soul.refStarSoulData.Situation == currentSelectedPosition)
                        {
                            _list.Add(_resultList[i]);
                        }
                    }
                }
            }

            SortByStarLevelHtoL(ref _list);
            return true;

        }
        return false;
    }

    /// <summary>
    /// Counts the same ids TryGetStarSoulSetBySet would return, without sorting; an unknown set
    /// gives 0.
    /// </summary>
    public int QueryStarSoulCountBySet(int _setId)
    {
        int count = 0;
        if (setStarSoulDict.ContainsKey(_setId))
        {
            List<int> _starSoulList = setStarSoulDict[_setId];
            if (currentSelectedPosition == 0)
            {
                count = setStarSoulDict[_setId].Count;
            }
            else
            {
                StarSoul _soul;
                for (int i = 0; i < _starSoulList.Count; i++)
                {
                    if (model.TryGetStarSoul(_starSoulList[i], out _soul))
                    {
                        if (_soul.refStarSoulData.Situation == currentSelectedPosition)
                        {
                            count++;
                        }
                    }
                }
            }
        }
        else
        {
            count = 0;
        }
        return count;
    }

    public bool AddUpgradeMaterial(int _instanceId)
    {
        if (!isUpGradeCanInteraction)
        {
            return false;
        }
        if (!CanAddStarSoulUpgredeMaterials())
        {
            // The materials already chosen would take the target to the level cap, so no more may
            // be added.
            GameMessage.TipsMessage(GameMessage.GetLang("StarSoulMaxTips"), 200, 1);
            return false;
        }
        // A duplicate is refused with false and no event.
        if (!selectedUpgradeMaterials.Contains(_instanceId))
        {
            selectedUpgradeMaterials.Add(_instanceId);
            if (addStarSoulSlotUpgredeMaterialsEevent != null)
            {
                addStarSoulSlotUpgredeMaterialsEevent(_instanceId);
            }
            return true;
        }
        return false;
    }

    public bool RemoveUpgradeMaterial(int _instanceId)
    {
        if (!isUpGradeCanInteraction)
        {
            return false;
        }
        if (selectedUpgradeMaterials.Contains(_instanceId))
        {
            selectedUpgradeMaterials.Remove(_instanceId);
            if (removeStarSoulSlotUpgredeMaterialsEevent != null)
            {
                removeStarSoulSlotUpgredeMaterialsEevent(_instanceId);
            }
            return true;
        }
        return false;
    }

    public bool IsSelectedMaterials(int _instanceId)
    {
        return selectedUpgradeMaterials.Contains(_instanceId);
    }

    public void RequestPutonStarSoul(int _instanceId, Action<bool> _callBack)
    {
        putonStarSoulCallBack = _callBack;
        // The model answers through PutonStarSoulCallBack, which rebuilds caches before the caller
        // sees the result; actorId is the current hero id and stays 0 until OnCurrentHeroChange
        // runs.
        model.RequestPutonStarSoul(_instanceId, actorId, PutonStarSoulCallBack);
    }

    public void RequestPutoffStarSoul(int _instanceId, Action<bool> _callBack)
    {
        putoffStarSoulCallBack = _callBack;
        // Same flow as equipping, answered by PutoffStarSoulCallBack.
        model.RequestPutoffStarSoul(_instanceId, actorId, PutoffStarSoulCallBack);
    }

    /// <summary>
    /// Returns true only while the target plus the materials already selected would stay below
    /// level 15, leaving room for one more material.
    /// </summary>
    public bool CanAddStarSoulUpgredeMaterials()
    {
        RefStarSoulStrengthen _refStarSoulStrengthen = null;
        StarSoul _targetStarSoul = null;
        List<StarSoul> _materialsStarSoul = new List<StarSoul>();
        model.TryGetStarSoul(needUpGradeStarSoulInstanceId, out _targetStarSoul);
        // With no target soul nothing can be upgraded.
        if (_targetStarSoul == null)
        {
            return false;
        }
        for (int i = 0; i < selectedUpgradeMaterials.Count; i++)
        {
            StarSoul _materialStarSoul = null;
            model.TryGetStarSoul(selectedUpgradeMaterials[i], out _materialStarSoul);
            if (_materialStarSoul != null)
            {
                _materialsStarSoul.Add(_materialStarSoul);
            }
        }

        int _currentExp = _targetStarSoul.exp;
        int _curretLevel = _targetStarSoul.level;
        // 满级
        if (_targetStarSoul.level == 15)
        {
            return false;
        }

        int _upGradeCost = 0;
        for (int i = 0; i < _materialsStarSoul.Count; i++)
        {
            int _starLevel = _materialsStarSoul[i].refStarSoulData.StarLevel;
            // Strengthen rows are keyed star level times 100 plus level, so a star 3 soul at level
            // 5 uses row 305; a material with no row adds no exp.
            _refStarSoulStrengthen = RefStarSoulStrengthen.GetRefData(_starLevel * 100 + _materialsStarSoul[i].level);
            if (_refStarSoulStrengthen != null)
            {
                _currentExp += _refStarSoulStrengthen.StarSoulTurnExp;
                _upGradeCost += _refStarSoulStrengthen.UpgradeCostGold;
            }
        }

        int _tempExp = _currentExp;
        // Row for the target's current level; its StrengthenNeedExp is the exp needed to leave
        // that level.
        RefStarSoulStrengthen _tempSoulStrengthen = RefStarSoulStrengthen.GetRefData(_targetStarSoul.refStarSoulData.StarLevel * 100 + _targetStarSoul.level);

        // Simulates level ups, stepping to the next row by id + 1, the next level at the same star
        // level. Example: star 3 target at level 13 with 10 exp plus 90 from materials, rows 313
        // and 314 needing 60 and 50: 100 - 60 leaves 40 at level 14, 40 is below 50, so the loop
        // stops and the method returns true.
        while (_tempExp >= _tempSoulStrengthen.StrengthenNeedExp)
        {
            _tempExp -= _tempSoulStrengthen.StrengthenNeedExp;
            _curretLevel += 1;
            _tempSoulStrengthen = RefStarSoulStrengthen.GetRefData(_tempSoulStrengthen.id + 1);
            if (_curretLevel == 15)
            {
                break;
            }
        }
        // Reaching 15 means the current selection already fills the target, so another material is
        // refused.
        if (_curretLevel == 15)
        {
            return false;
        }
        return true;
    }
    public void RequestUpgradeStarSoul(int _instanceId, Action<bool> _callBack)
    {
        upgradeStarSoulCallBack = _callBack;
        StarSoul _soul = null;
        model.TryGetStarSoul(_instanceId, out _soul);
        // Uses the soul's own hero rather than actorId and passes the shared material list, which
        // UpgradeStarSoulCallBack clears only on success.
        model.RequestUpgradeStarSoul(_instanceId, _soul.heroId, selectedUpgradeMaterials, UpgradeStarSoulCallBack);
    }
    #endregion

    #region 业务回调和重连

    /// <summary>
    /// Rebuilds caches and raises the event only on success; the caller's callback runs for both
    /// outcomes and is nulled so it fires once.
    /// </summary>
    private void PutonStarSoulCallBack(bool _ok, int _instanceId)
    {
        if (_ok)
        {
            ParseStarSoulData();
            if (putonStarSoulEvent != null)
            {
                putonStarSoulEvent(_instanceId);
            }
        }

        if (putonStarSoulCallBack != null)
        {
            putonStarSoulCallBack(_ok);
            putonStarSoulCallBack = null;
        }
    }

    private void PutoffStarSoulCallBack(bool _ok, int _instanceId)
    {
        if (_ok)
        {
            ParseStarSoulData();
            if (putoffStarSoulEvent != null)
            {
                putoffStarSoulEvent(_instanceId);
            }
        }

        if (putoffStarSoulCallBack != null)
        {
            putoffStarSoulCallBack(_ok);
            putoffStarSoulCallBack = null;
        }
    }
    private void UpgradeStarSoulCallBack(bool _ok, int _instanceId)
    {
        if (_ok)
        {
            ParseStarSoulData();
            // Materials are consumed on success, so the selection resets; after a failure it is
            // kept.
            selectedUpgradeMaterials.Clear();
            if (upgradeStarSoulEvent != null)
            {
                upgradeStarSoulEvent(_instanceId);
            }
        }

        if (upgradeStarSoulCallBack != null)
        {
            upgradeStarSoulCallBack(_ok);
            upgradeStarSoulCallBack = null;
        }
    }
    /// <summary>
    /// Listeners are told after the base reconnect handling; the caches are not rebuilt here.
    /// </summary>
    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
        if (reconnectedEvent != null)
        {
            reconnectedEvent();
        }
    }

    #endregion

    #region 辅助方法
    private void OnCurrentHeroChange(int _actorId)
    {
        // Only stores the id and notifies listeners; the caches are not rebuilt on a hero switch.
        actorId = _actorId;
        if (switchHeroEvent != null)
        {
            switchHeroEvent();
        }
    }

    /// <summary>
    /// Empties every bucket and refills them from the backpack list, placing each listed soul in
    /// one position list and one set list. A Situation or SuitType with no bucket throws
    /// KeyNotFoundException.
    /// </summary>
    private void ParseStarSoulData()
    {
        foreach (int key in slotIndexStarSoulDict.Keys)
        {
            slotIndexStarSoulDict[key].Clear();
        }

        foreach (int key in setStarSoulDict.Keys)
        {
            setStarSoulDict[key].Clear();
        }

        List<int> instanceList = GetAllBackpackStarSoul();
        StarSoul _soul;
        RefStarSoul _refData;
        int _instanceId = 0;
        for (int i = 0; i < instanceList.Count; i++)
        {
            _instanceId = instanceList[i];
            if (model.TryGetStarSoul(_instanceId, out _soul))
            {
                _refData = _soul.refStarSoulData;
                slotIndexStarSoulDict[_refData.Situation].Add(_instanceId);
                setStarSoulDict[_refData.SuitType].Add(_instanceId);
            }
        }
    }

    /// <summary>
    /// Ascending by Situation, then star level, then level, with ItemID descending as the last tie
    /// breaker; every id must resolve in the model.
    /// </summary>
    private void SortByPosition(ref List<int> _starSoulList)
    {
        _starSoulList.Sort(
            delegate (int a, int b)
            {
                StarSoul sa, sb;
                model.TryGetStarSoul(a, out sa);
                model.TryGetStarSoul(b, out sb);
                if (sa.refStarSoulData.Situation < sb.refStarSoulData.Situation)
                {
                    return -1;
                }
                else if (sa.refStarSoulData.Situation > sb.refStarSoulData.Situation)
                {
                    return 1;
                }

                if (sa.refStarSoulData.StarLevel < sb.refStarSoulData.StarLevel)
                {
                    return -1;
                }
                else if (sa.refStarSoulData.StarLevel > sb.refStarSoulData.StarLevel)
                {
                    return 1;
                }

                if (sa.level < sb.level)
                {
                    return -1;
                }
                else if (sa.level > sb.level)
                {
                    return 1;
                }

                if (sa.refItemData.ItemID > sb.refItemData.ItemID)
                {
                    return -1;
                }
                else if (sa.refItemData.ItemID < sb.refItemData.ItemID)
                {
                    return 1;
                }

                return 0;
            }
            );
    }
    /// <summary>
    /// Star level, then level, then ItemID, all descending; both cached lists are sorted this way
    /// before they are returned.
    /// </summary>
    private void SortByStarLevelHtoL(ref List<int> _starSoulList)
    {
        _starSoulList.Sort(
            delegate (int a, int b)
            {
                StarSoul sa, sb;
                model.TryGetStarSoul(a, out sa);
                model.TryGetStarSoul(b, out sb);
                if (sa.refStarSoulData.StarLevel > sb.refStarSoulData.StarLevel)
                {
                    return -1;
                }
                else if (sa.refStarSoulData.StarLevel < sb.refStarSoulData.StarLevel)
                {
                    return 1;
                }

                if (sa.level > sb.level)
                {
                    return -1;
                }
                else if (sa.level < sb.level)
                {
                    return 1;
                }

                if (sa.refItemData.ItemID > sb.refItemData.ItemID)
                {
                    return -1;
                }
                else if (sa.refItemData.ItemID < sb.refItemData.ItemID)
                {
                    return 1;
                }
                return 0;
            }
            );
    }

    /// <summary>
    /// Level first, then star level, then ItemID, all descending.
    /// </summary>
    private void SortByLevelHtoL(ref List<int> _starSoulList)
    {
        _starSoulList.Sort(
            delegate (int a, int b)
            {
                StarSoul sa, sb;
                model.TryGetStarSoul(a, out sa);
                model.TryGetStarSoul(b, out sb);
                if (sa.level > sb.level)
                {
                    return -1;
                }
                else if (sa.level < sb.level)
                {
                    return 1;
                }

                if (sa.refStarSoulData.StarLevel > sb.refStarSoulData.StarLevel)
                {
                    return -1;
                }
                else if (sa.refStarSoulData.StarLevel < sb.refStarSoulData.StarLevel)
                {
                    return 1;
                }

                if (sa.refItemData.ItemID > sb.refItemData.ItemID)
                {
                    return -1;
                }
                else if (sa.refItemData.ItemID < sb.refItemData.ItemID)
                {
                    return 1;
                }
                return 0;
            }
            );
    }

    /// <summary>
    /// Star level and level ascend, while ItemID stays descending as the last tie breaker.
    /// </summary>
    private void SortByStarLevelLtoH(ref List<int> _starSoulList)
    {
        _starSoulList.Sort(
            delegate (int a, int b)
            {
                StarSoul sa, sb;
                model.TryGetStarSoul(a, out sa);
                model.TryGetStarSoul(b, out sb);
                if (sa.refStarSoulData.StarLevel < sb.refStarSoulData.StarLevel)
                {
                    return -1;
                }
                else if (sa.refStarSoulData.StarLevel > sb.refStarSoulData.StarLevel)
                {
                    return 1;
                }

                if (sa.level < sb.level)
                {
                    return -1;
                }
                else if (sa.level > sb.level)
                {
                    return 1;
                }

                if (sa.refItemData.ItemID > sb.refItemData.ItemID)
                {
                    return -1;
                }
                else if (sa.refItemData.ItemID < sb.refItemData.ItemID)
                {
                    return 1;
                }
                return 0;
            }
            );
    }
    /// <summary>
    /// Level then star level ascend, with ItemID descending last.
    /// </summary>
    private void SortByLevelLtoH(ref List<int> _starSoulList)
    {
        _starSoulList.Sort(
            delegate (int a, int b)
            {
                StarSoul sa, sb;
                model.TryGetStarSoul(a, out sa);
                model.TryGetStarSoul(b, out sb);
                if (sa.level < sb.level)
                {
                    return -1;
                }
                else if (sa.level > sb.level)
                {
                    return 1;
                }

                if (sa.refStarSoulData.StarLevel < sb.refStarSoulData.StarLevel)
                {
                    return -1;
                }
                else if (sa.refStarSoulData.StarLevel > sb.refStarSoulData.StarLevel)
                {
                    return 1;
                }

                if (sa.refItemData.ItemID > sb.refItemData.ItemID)
                {
                    return -1;
                }
                else if (sa.refItemData.ItemID < sb.refItemData.ItemID)
                {
                    return 1;
                }
                return 0;
            }
            );
    }

    #endregion
}
