/*
 * Keeps a priority-ordered list of pending secretary reminders and raises
 * secretaryRemindUpdateEvent whenever that list changes. The list is built from every
 * RefSecretaryRemind entry whose condition currently holds, then sorted by a weight column chosen
 * from the team level. After that, hero red point streams and shop, quest and UGC events re-check
 * single reminders, and these checks only ever remove entries. A reminder dismissed through
 * SetsecretaryRemindOver is flagged and kept out. Init registers OnReconnected, which clears the
 * build flag so the next InstallizeSecretaryRemind rebuilds the list and resets every dismissal.
 */
using System.Collections.Generic;
using System;
using UniRx;

public class SecretaryRemindModel : IPersistent
{
    private HeroRedPointBiz heroRedPointBiz;
    /// <summary>
    /// Set once the list is built; while it is true, InstallizeSecretaryRemind only re-attaches
    /// listeners. OnReconnected clears it.
    /// </summary>
    private bool refreshsecretaryRemindFlag;

    public event System.Action secretaryRemindUpdateEvent;

    /// <summary>
    /// Subscriptions to hero red point streams for all heroes, disposed together as one group.
    /// </summary>
    private List<IDisposable> subscribes = new List<IDisposable>();
    /// <summary>
    /// Pending reminders, highest weight first; index 0 is what
    /// GetFirstPrioritysecretaryRemindEvent returns.
    /// </summary>
    private List<SecretaryRemindEvent> secretaryRemindEventList = new List<SecretaryRemindEvent>();
    /// <summary>
    /// True for a reminder dismissed since the last rebuild. Every table entry gets a key during
    /// the rebuild, and UpdateSecretaryRemindEvent reads it with the indexer, which throws for a
    /// key that was never seeded.
    /// </summary>
    private System.Collections.Generic.Dictionary<SecretaryRemindEvent, bool> secretaryRemindEventFlags = new System.Collections.Generic.Dictionary<SecretaryRemindEvent, bool>();

    public void Init()
    {
        // Drops any red point subscriptions left from before; the reminder list itself is built
        // later by InstallizeSecretaryRemind.
        subscribes.Dispose();
        NetClient.LogicSession.Instance.RegSessionBuiltEvent(OnReconnected);
    }

    /// <summary>
    /// Reverses Init and the listeners added by InstallizeSecretaryRemind.
    /// </summary>
    public void Unit()
    {
        RemoveListenUnHeroSecretaryRemind();
        RemoveListenHeroSecretaryRemind();
        NetClient.LogicSession.Instance.UnRegSessionBuiltEvent(OnReconnected);
    }

    /// <summary>
    /// Builds the reminder list on the first call after start or after a reconnect, and re-attaches
    /// listeners on every call. Passing null skips hero red point listening, and the
    /// red-point-based checks then return false.
    /// </summary>
    public void InstallizeSecretaryRemind(HeroRedPointBiz _heroRedPoint)
    {
        heroRedPointBiz = _heroRedPoint;

        if (!refreshsecretaryRemindFlag)
        {
            refreshsecretaryRemindFlag = true;

            secretaryRemindEventList.Clear();
            List<int> validsecretaryRemindIDList = RefSecretaryRemind.GetAllsecretaryRemind();
            for (int i = 0; i < validsecretaryRemindIDList.Count; ++i)
            {
                RefSecretaryRemind info = RefSecretaryRemind.GetRefData(validsecretaryRemindIDList[i]);
                SecretaryRemindEvent e = (SecretaryRemindEvent)info.id;
                // Every table entry, valid or not, has its dismissal flag reset here, so a
                // dismissal lasts only until the next rebuild.
                secretaryRemindEventFlags[e] = false;
                // Only reminders valid at this moment enter the list; one that becomes valid later
                // waits for the next rebuild.
                if (IsValidsecretaryRemindEvent(e))
                {
                    secretaryRemindEventList.Add(e);
                }
            }
            SortsecretaryRemindEvent(ref secretaryRemindEventList);
            // Fires even when the list ends up empty, so the entrance button can hide.
            if (secretaryRemindUpdateEvent != null)
            {
                secretaryRemindUpdateEvent();
            }
        }

        if (heroRedPointBiz != null)
        {
            // Removing before adding keeps a single set of subscriptions and a single newHeroEvent
            // handler across repeated calls.
            RemoveListenHeroSecretaryRemind();
            ListenHeroSecretaryRemind();
        }

        RemoveListenUnHeroSecretaryRemind();
        ListenUnHeroSecretaryRemind();
    }

    /// <summary>
    /// Returns the head of the sorted list; with an empty list it yields None and false.
    /// </summary>
    public bool GetFirstPrioritysecretaryRemindEvent(out SecretaryRemindEvent _event)
    {
        if (secretaryRemindEventList.Count > 0)
        {
            _event = secretaryRemindEventList[0];
            return true;
        }
        else
        {
            _event = SecretaryRemindEvent.None;
            return false;
        }
    }

    /// <summary>
    /// Dismissing an event that is not in the list does nothing, not even setting its flag.
    /// </summary>
    public void SetsecretaryRemindOver(SecretaryRemindEvent _event)
    {
        if (secretaryRemindEventList.Contains(_event))
        {
            secretaryRemindEventList.Remove(_event);
            secretaryRemindEventFlags[_event] = true;
            if (secretaryRemindUpdateEvent != null)
            {
                secretaryRemindUpdateEvent();
            }
        }
    }

#region HeroSecretaryRemind

    void ListenHeroSecretaryRemind()
    {
        // Reached only with a non-null heroRedPointBiz. Heroes without a red point object are
        // skipped here and picked up later through newHeroEvent.
        for (int i = 0; i < GeneralDefine.HeroList.Count; ++i)
        {
            int heroId = GeneralDefine.HeroList[i];
            HeroRedPoint heroRedPoint = heroRedPointBiz.GetHeroRedPoint(heroId);
            if (heroRedPoint != null)
            {
                ListenHeroRedpoint(heroRedPoint);
            }
        }

        if (heroRedPointBiz != null)
        {

            heroRedPointBiz.newHeroEvent -= OnHeroActive;
            heroRedPointBiz.newHeroEvent += OnHeroActive;
        }
    }

    void RemoveListenHeroSecretaryRemind()
    {
        subscribes.Dispose();
        if (heroRedPointBiz != null)
        {
            heroRedPointBiz.newHeroEvent -= OnHeroActive;
        }
    }

    void OnHeroActive(Int32 _heroId)
    {
        // Adds the new hero's streams to the same subscribes list, so
        // RemoveListenHeroSecretaryRemind disposes them with the rest.
        HeroRedPoint heroRedPoint = heroRedPointBiz.GetHeroRedPoint(_heroId);
        if (heroRedPoint != null)
        {
            ListenHeroRedpoint(heroRedPoint);
        }
    }

    void ListenHeroRedpoint(HeroRedPoint _redpoint)
    {
        if (_redpoint != null)
        {
            // The handlers ignore the emitted value and re-check the reminder across all heroes.
            // EquipRedPointState feeds four separate handlers.
            subscribes.Add(_redpoint.InfoRedPointState.Subscribe(x => { OnHeroLevelChange(x); }));
            subscribes.Add(_redpoint.EquipRedPointState.Subscribe(x => { OnHeroEquipLevelChange(x); }));
            subscribes.Add(_redpoint.EquipRedPointState.Subscribe(x => { OnHeroEquipRefineChange(x); }));
            subscribes.Add(_redpoint.EquipRedPointState.Subscribe(x => { OnHeroEquipStarChange(x); }));
            subscribes.Add(_redpoint.EquipRedPointState.Subscribe(x => { OnHeroPyxBreakChange(x); }));
            subscribes.Add(_redpoint.RuneRedPointState.Subscribe(x => { OnHeroRankLevelChange(x); }));
            subscribes.Add(_redpoint.StarSoulRedPointState.Subscribe(x => { OnHeroStarSoulChange(x); }));
            subscribes.Add(_redpoint.SkillRedPointState.Subscribe(x => { OnHeroSkillStateChange(x); }));
            subscribes.Add(_redpoint.UniqueWeaponsRedPointState.Subscribe(x => { OnHeroWeaponChange(x); }));
            subscribes.Add(_redpoint.HeroBreakRedPointState.Subscribe(x => { OnHeroBreakChange(x); }));
            subscribes.Add(_redpoint.HeroTrainRedPointState.Subscribe(x => { OnHeroTrainChange(x); }));
        }

    }

#endregion


#region UnHeroSecretaryRemind

    void ListenUnHeroSecretaryRemind()
    {
        // The three models are fetched from PersistentMgr on each call and used without a null
        // check.
        ShopModel shop = Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>();
        QuestModel quest = Singleton<PersistentMgr>.Instance.GetInterface<QuestModel>();
        UGCCultivateModel ugc = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();

        shop.ShopRefreshEvent += OnMysteryStoreChange;
        quest.DailyQuestRefreshEvent += OnDailyQuestChange;
        ugc.RedpointUpdateEvent += OnUGCCardChange;
    }

    void RemoveListenUnHeroSecretaryRemind()
    {
        // Removing a handler that was never added leaves a C# event unchanged, so Unit can run
        // this before any listen call.
        ShopModel shop = Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>();
        QuestModel quest = Singleton<PersistentMgr>.Instance.GetInterface<QuestModel>();
        UGCCultivateModel ugc = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();

        shop.ShopRefreshEvent -= OnMysteryStoreChange;
        quest.DailyQuestRefreshEvent -= OnDailyQuestChange;
        ugc.RedpointUpdateEvent -= OnUGCCardChange;
    }
#endregion

    /// <summary>
    /// Each handler below maps one source to one reminder type and discards the value it receives;
    /// UpdateSecretaryRemindEvent does the actual re-check.
    /// </summary>
    void OnHeroSkillStateChange(bool _value)
    {
        UpdateSecretaryRemindEvent(SecretaryRemindEvent.SkillUp);
    }

    void OnHeroLevelChange(bool _value)
    {
        UpdateSecretaryRemindEvent(SecretaryRemindEvent.HeroLevelUp);
    }

    void OnHeroEquipLevelChange(bool _value)
    {
        UpdateSecretaryRemindEvent(SecretaryRemindEvent.EquipUpgrade);
    }

    void OnHeroRankLevelChange(bool _value)
    {
        UpdateSecretaryRemindEvent(SecretaryRemindEvent.RankLevelUp);
    }

    void OnHeroEquipRefineChange(bool _value)
    {
        UpdateSecretaryRemindEvent(SecretaryRemindEvent.EquipRefine);
    }

    void OnHeroWeaponChange(bool _value)
    {
        UpdateSecretaryRemindEvent(SecretaryRemindEvent.ExclusiveWeapon);
    }

    void OnHeroBreakChange(bool _value)
    {
        UpdateSecretaryRemindEvent(SecretaryRemindEvent.HeroBreak);
    }

    void OnHeroEquipStarChange(bool _value)
    {
        UpdateSecretaryRemindEvent(SecretaryRemindEvent.EquipStarUp);
    }

    void OnHeroPyxBreakChange(bool _value)
    {
        UpdateSecretaryRemindEvent(SecretaryRemindEvent.EquipStarUp);
    }

    void OnHeroTrainChange(bool _value)
    {
        UpdateSecretaryRemindEvent(SecretaryRemindEvent.HeroTrain);
    }

    void OnHeroStarSoulChange(bool _value)
    {
        UpdateSecretaryRemindEvent(SecretaryRemindEvent.StarSoul);
    }

    void OnUGCCardChange()
    {
        UpdateSecretaryRemindEvent(SecretaryRemindEvent.UGCCard);
    }

    void OnMysteryStoreChange(ShopType _type)
    {
        UpdateSecretaryRemindEvent(SecretaryRemindEvent.MysteryStore);
    }

    void OnDailyQuestChange()
    {
        UpdateSecretaryRemindEvent(SecretaryRemindEvent.DailyQuest);
    }

    /// <summary>
    /// Can only remove. A dismissed reminder is removed if present; otherwise a reminder is removed
    /// once IsValidsecretaryRemindEvent returns false. A reminder not in the list stays out even
    /// after it becomes valid, and listeners are notified only when something was removed.
    /// </summary>
    void UpdateSecretaryRemindEvent(SecretaryRemindEvent _event)
    {
        if (secretaryRemindEventFlags[_event])
        {
            if (secretaryRemindEventList.Contains(_event))
            {
                secretaryRemindEventList.Remove(_event);
                if (secretaryRemindUpdateEvent != null)
                {
                    secretaryRemindUpdateEvent();
                }
            }
            return;
        }

        bool isValid = IsValidsecretaryRemindEvent(_event);
        // For example, with MysteryStore in the list and the store no longer mysteryable, isValid
        // is false and removeevent is true, so the entry is removed and one notification fires.
        bool removeevent = (!isValid) && secretaryRemindEventList.Contains(_event);
        if (removeevent)
        {
            secretaryRemindEventList.Remove(_event);
            if (secretaryRemindUpdateEvent != null)
            {
                secretaryRemindUpdateEvent();
            }
        }
    }

#region SecretaryRemind Tools

    /// <summary>
    /// Most types need both the function-open switch and the team level from RefFunctionOpen for
    /// their own FunctionOpenType. HeroLevelUp, EquipUpgrade, UGCCard and MysteryStore skip that
    /// gate. None and unknown values are never valid.
    /// </summary>
    bool IsValidsecretaryRemindEvent(SecretaryRemindEvent _event)
    {
        // Read once so every branch compares against the same level.
        int MyTeamLevel = Singleton<CharacterMgr>.Instance.TeamLevel.Value;

        bool functionIsOpen = false;

        switch (_event)
        {
            case SecretaryRemindEvent.SkillUp:
                functionIsOpen = RefFunctionOpen.IsFunctionOpen(FunctionOpenType.TrainSkillUploadButton) && (MyTeamLevel >= RefFunctionOpen.GetRefData(FunctionOpenType.TrainSkillUploadButton).TeamLevelNeed);
                return functionIsOpen && IsAnyHeroSkillUp();
            case SecretaryRemindEvent.HeroLevelUp:
                return IsAnyHeroLevelUp();
            case SecretaryRemindEvent.EquipUpgrade:
                return IsAnyEquipLevelUp();
            case SecretaryRemindEvent.RankLevelUp:
                functionIsOpen = RefFunctionOpen.IsFunctionOpen(FunctionOpenType.HeroRankLevelUp) && (MyTeamLevel >= RefFunctionOpen.GetRefData(FunctionOpenType.HeroRankLevelUp).TeamLevelNeed);
                return functionIsOpen && IsAnyRankLevelUp();
            case SecretaryRemindEvent.EquipRefine:
                functionIsOpen = RefFunctionOpen.IsFunctionOpen(FunctionOpenType.EquipRefine) && (MyTeamLevel >= RefFunctionOpen.GetRefData(FunctionOpenType.EquipRefine).TeamLevelNeed);
                return functionIsOpen && IsAnyEquipRefine();
            case SecretaryRemindEvent.ExclusiveWeapon:
                functionIsOpen = RefFunctionOpen.IsFunctionOpen(FunctionOpenType.HeroWeapon) && (MyTeamLevel >= RefFunctionOpen.GetRefData(FunctionOpenType.HeroWeapon).TeamLevelNeed);
                return functionIsOpen && IsAnyHeroWeaponUp();
            case SecretaryRemindEvent.HeroBreak:
                functionIsOpen = RefFunctionOpen.IsFunctionOpen(FunctionOpenType.Break) && (MyTeamLevel >= RefFunctionOpen.GetRefData(FunctionOpenType.Break).TeamLevelNeed);
                return functionIsOpen && IsAnyHeroBreak();
            case SecretaryRemindEvent.PyxUpgrade:
                functionIsOpen = RefFunctionOpen.IsFunctionOpen(FunctionOpenType.HeroPyx) && (MyTeamLevel >= RefFunctionOpen.GetRefData(FunctionOpenType.HeroPyx).TeamLevelNeed);
                return functionIsOpen && IsAnyPyxBreak();
            case SecretaryRemindEvent.EquipStarUp:
                functionIsOpen = RefFunctionOpen.IsFunctionOpen(FunctionOpenType.EquipmentStar) && (MyTeamLevel >= RefFunctionOpen.GetRefData(FunctionOpenType.EquipmentStar).TeamLevelNeed);
                return functionIsOpen && IsAnyEquipStarUp();
            case SecretaryRemindEvent.HeroTrain:
                functionIsOpen = RefFunctionOpen.IsFunctionOpen(FunctionOpenType.HeroTrain) && (MyTeamLevel >= RefFunctionOpen.GetRefData(FunctionOpenType.HeroTrain).TeamLevelNeed);
                return functionIsOpen && IsAnyHeroTrain();
            case SecretaryRemindEvent.StarSoul:
                functionIsOpen = RefFunctionOpen.IsFunctionOpen(FunctionOpenType.StarSoul) && (MyTeamLevel >= RefFunctionOpen.GetRefData(FunctionOpenType.StarSoul).TeamLevelNeed);
                return functionIsOpen && IsAnyStarSoul();
            case SecretaryRemindEvent.UGCCard:
                return IsAnyUGCCard();
            case SecretaryRemindEvent.MysteryStore:
                return IsMysteryStore();
            case SecretaryRemindEvent.DailyQuest:
                functionIsOpen = RefFunctionOpen.IsFunctionOpen(FunctionOpenType.Quest) && (MyTeamLevel >= RefFunctionOpen.GetRefData(FunctionOpenType.Quest).TeamLevelNeed);
                return functionIsOpen && IsAnyDailyQuest();
            default:
                return false;
        }
    }

    /// <summary>
    /// Returns false without a HeroRedPointBiz; otherwise looks for any hero whose skill red point
    /// is lit.
    /// </summary>
    bool IsAnyHeroSkillUp()
    {
        if (heroRedPointBiz != null)
        {
            bool hasRedPoint = false;
            for (int i = 0; i < GeneralDefine.HeroList.Count; ++i)
            {
                HeroRedPoint redpoint = heroRedPointBiz.GetHeroRedPoint(GeneralDefine.HeroList[i]);
                if (redpoint != null)
                {
                    // hasRedPoint is overwritten for each hero and stops at the first true. A later
                    // null red point does not reset an earlier true.
                    hasRedPoint = redpoint.SkillRedPointState.Value;
                    if (hasRedPoint)
                    {
                        break;
                    }
                }
            }
            return hasRedPoint;
        }
        return false;
    }

    /// <summary>
    /// Same scan as IsAnyHeroSkillUp, over InfoRedPointState.
    /// </summary>
    bool IsAnyHeroLevelUp()
    {
        if (heroRedPointBiz != null)
        {

            bool hasRedPoint = false;
            for (int i = 0; i < GeneralDefine.HeroList.Count; ++i)
            {
                HeroRedPoint redpoint = heroRedPointBiz.GetHeroRedPoint(GeneralDefine.HeroList[i]);
                if (redpoint != null)
                {
                    hasRedPoint = redpoint.InfoRedPointState.Value;
                    if (hasRedPoint)
                    {
                        break;
                    }
                }
            }
            return hasRedPoint;
        }
        return false;
    }

    /// <summary>
    /// Checks equipment directly rather than red points. Only activated heroes count, and both
    /// loops stop at the first equipment that can be upgraded.
    /// </summary>
    bool IsAnyEquipLevelUp()
    {
        bool canUpgrade = false;
        for (int i = 0; i < GeneralDefine.HeroList.Count; ++i)
        {
            if (!HeroModule.BizHero.IsHeroActived(GeneralDefine.HeroList[i]))
                continue;
            List<HeroEquipSlot> slot = HeroModule.BizHero.GetDataHeroEquipSlotInList(GeneralDefine.HeroList[i]);
            for (int j = 0; j < slot.Count; ++j)
            {
                if (slot[j].Equip.Value.CheckCanUpgrade())
                {
                    canUpgrade = true;
                    break;
                }
            }
            if (canUpgrade)
            {
                break;
            }
        }
        return canUpgrade;
    }

    /// <summary>
    /// Same red point scan as IsAnyHeroSkillUp, over RuneRedPointState.
    /// </summary>
    bool IsAnyRankLevelUp()
    {
        if (heroRedPointBiz != null)
        {

            bool hasRedPoint = false;
            for (int i = 0; i < GeneralDefine.HeroList.Count; ++i)
            {
                HeroRedPoint redpoint = heroRedPointBiz.GetHeroRedPoint(GeneralDefine.HeroList[i]);
                if (redpoint != null)
                {
                    hasRedPoint = redpoint.RuneRedPointState.Value;
                    if (hasRedPoint)
                    {
                        break;
                    }
                }
            }
            return hasRedPoint;
        }
        return false;
    }

    /// <summary>
    /// Same two-level search as IsAnyEquipLevelUp, using CheckCanRefine.
    /// </summary>
    bool IsAnyEquipRefine()
    {
        bool canRefine = false;
        for (int i = 0; i < GeneralDefine.HeroList.Count; ++i)
        {
            if (!HeroModule.BizHero.IsHeroActived(GeneralDefine.HeroList[i]))
                continue;
            List<HeroEquipSlot> slot = HeroModule.BizHero.GetDataHeroEquipSlotInList(GeneralDefine.HeroList[i]);
            for (int j = 0; j < slot.Count; ++j)
            {
                if (slot[j].Equip.Value.CheckCanRefine())
                {
                    canRefine = true;
                    break;
                }
            }
            if (canRefine)
            {
                break;
            }
        }
        return canRefine;
    }

    /// <summary>
    /// Same red point scan, over UniqueWeaponsRedPointState.
    /// </summary>
    bool IsAnyHeroWeaponUp()
    {
        if (heroRedPointBiz != null)
        {

            bool hasRedPoint = false;
            for (int i = 0; i < GeneralDefine.HeroList.Count; ++i)
            {
                HeroRedPoint redpoint = heroRedPointBiz.GetHeroRedPoint(GeneralDefine.HeroList[i]);
                if (redpoint != null)
                {
                    hasRedPoint = redpoint.UniqueWeaponsRedPointState.Value;
                    if (hasRedPoint)
                    {
                        break;
                    }
                }
            }
            return hasRedPoint;
        }
        return false;
    }

    /// <summary>
    /// Same red point scan, over HeroBreakRedPointState.
    /// </summary>
    bool IsAnyHeroBreak()
    {
        if (heroRedPointBiz != null)
        {

            bool hasRedPoint = false;
            for (int i = 0; i < GeneralDefine.HeroList.Count; ++i)
            {
                HeroRedPoint redpoint = heroRedPointBiz.GetHeroRedPoint(GeneralDefine.HeroList[i]);
                if (redpoint != null)
                {
                    hasRedPoint = redpoint.HeroBreakRedPointState.Value;
                    if (hasRedPoint)
                    {
                        break;
                    }
                }
            }
            return hasRedPoint;
        }
        return false;
    }

    /// <summary>
    /// Same two-level search as IsAnyEquipLevelUp, using CheckequipUpStar.
    /// </summary>
    bool IsAnyEquipStarUp()
    {
        bool canStarUp = false;
        for (int i = 0; i < GeneralDefine.HeroList.Count; ++i)
        {
            if (!HeroModule.BizHero.IsHeroActived(GeneralDefine.HeroList[i]))
                continue;
            List<HeroEquipSlot> slot = HeroModule.BizHero.GetDataHeroEquipSlotInList(GeneralDefine.HeroList[i]);
            for (int j = 0; j < slot.Count; ++j)
            {
                if (slot[j].Equip.Value.CheckequipUpStar())
                {
                    canStarUp = true;
                    break;
                }
            }
            if (canStarUp)
            {
                break;
            }
        }
        return canStarUp;
    }

    /// <summary>
    /// Same two-level search as IsAnyEquipLevelUp, using CheckPyxCanBreak.
    /// </summary>
    bool IsAnyPyxBreak()
    {
        bool canBreak = false;
        for (int i = 0; i < GeneralDefine.HeroList.Count; ++i)
        {
            if (!HeroModule.BizHero.IsHeroActived(GeneralDefine.HeroList[i]))
                continue;
            List<HeroEquipSlot> slot = HeroModule.BizHero.GetDataHeroEquipSlotInList(GeneralDefine.HeroList[i]);
            for (int j = 0; j < slot.Count; ++j)
            {
                if (slot[j].Equip.Value.CheckPyxCanBreak())
                {
                    canBreak = true;
                    break;
                }
            }
            if (canBreak)
            {
                break;
            }
        }
        return canBreak;
    }

    /// <summary>
    /// Same red point scan, over HeroTrainRedPointState.
    /// </summary>
    bool IsAnyHeroTrain()
    {
        if (heroRedPointBiz != null)
        {
            bool hasRedPoint = false;
            for (int i = 0; i < GeneralDefine.HeroList.Count; ++i)
            {
                int heroId = GeneralDefine.HeroList[i];
                HeroRedPoint redpoint = heroRedPointBiz.GetHeroRedPoint(heroId);
                if (redpoint != null)
                {
                    hasRedPoint = redpoint.HeroTrainRedPointState.Value;
                    if (hasRedPoint)
                    {
                        break;
                    }
                }
            }
            return hasRedPoint;
        }
        return false;
    }

    /// <summary>
    /// Same red point scan, over StarSoulRedPointState.
    /// </summary>
    bool IsAnyStarSoul()
    {
        if (heroRedPointBiz != null)
        {
            bool hasRedPoint = false;
            for (int i = 0; i < GeneralDefine.HeroList.Count; ++i)
            {
                int heroId = GeneralDefine.HeroList[i];
                HeroRedPoint redpoint = heroRedPointBiz.GetHeroRedPoint(heroId);
                if (redpoint != null)
                {
                    hasRedPoint = redpoint.StarSoulRedPointState.Value;
                    if (hasRedPoint)
                    {
                        break;
                    }
                }
            }

            return hasRedPoint;
        }

        return false;
    }

    bool IsAnyUGCCard()
    {
        // Reads the UGC model's flag directly and does not depend on heroRedPointBiz.
        UGCCultivateModel ugc = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();
        return ugc.cardUpgradeRedpoint;
    }

    bool IsMysteryStore()
    {
        // Outside the main stage the store counts as unavailable and false is returned.
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if(mainStage != null)
        {
            MysteryStore mysteryStore = mainStage.MainCityBiz.GetBuildingBiz(BuildingType.MysteryStore) as MysteryStore;
            return mysteryStore.Mysteryable.Value;
        }

        return false;
    }

    bool IsAnyDailyQuest()
    {
        QuestModel quest = Singleton<PersistentMgr>.Instance.GetInterface<QuestModel>();
        // Any daily quest in the list counts; a null or empty list means no reminder.
        List<int> list = quest.GetQuestList(QuestType.daily);
        return list != null && list.Count > 0;
    }

    /// <summary>
    /// Sorts in place by descending weight, using one column of each entry's weight array. The
    /// column is the highest index whose level threshold the team level reaches. For example, with
    /// thresholds [1, 20, 40] at level 25, index 2 fails (25 &lt; 40) and index 1 passes, so column
    /// 1 is used; at level 45, column 2 is used.
    /// </summary>
    void SortsecretaryRemindEvent(ref List<SecretaryRemindEvent> _eventList)
    {
        int MyTeamLevel = Singleton<CharacterMgr>.Instance.TeamLevel.Value;
        List<int> thresholdList = Singleton<GeneralDefine>.Instance.secretaryRemindSortIndexLevelRequirement;
        int sortIndex = thresholdList.Count - 1;
        // Levels under the lowest threshold use column 0. Without this branch the loop below would
        // find no match and leave sortIndex at the last index.
        if (MyTeamLevel < Singleton<GeneralDefine>.Instance.secretaryRemindSortIndexLevelRequirement[0])
        {
            sortIndex = 0;
        }
        else {
            for (int i = thresholdList.Count - 1; i >= 0; i--)
            {
                if (MyTeamLevel >= thresholdList[i])
                {
                    sortIndex = i;
                    break;
                }
            }
        }
        _eventList.Sort(delegate (SecretaryRemindEvent a, SecretaryRemindEvent b)
        {
            RefSecretaryRemind eventInfoA = RefSecretaryRemind.GetRefData((int)a);
            RefSecretaryRemind eventInfoB = RefSecretaryRemind.GetRefData((int)b);
            // Comparing B to A gives descending order. Each weight array needs at least sortIndex
            // + 1 entries. List.Sort is not stable, so equal weights may come out in any order.
            return eventInfoB.weight[sortIndex].CompareTo(eventInfoA.weight[sortIndex]);
        });
    }

    /// <summary>
    /// Clears the build flag so the call below rebuilds the list and resets dismissals. If no
    /// HeroRedPointBiz has been given yet, the rebuild waits for the first
    /// InstallizeSecretaryRemind.
    /// </summary>
    void OnReconnected()
    {
        refreshsecretaryRemindFlag = false;
        if (heroRedPointBiz != null)
        {
            InstallizeSecretaryRemind(heroRedPointBiz);
        }
    }

#endregion
}
