/*
 * Runs the hero skill training screen: it follows the current hero through a subscription made in
 * the constructor, tracks which normal skill or UGC slot is being viewed, and switches between a
 * hero and its deformation actor. Upgrade checks read a skill's level from the hero's train data
 * and compare the next level's costs from the cost table against the items the player holds.
 * StartFakeSkillUp snapshots levels, FakeHeroSkillUp deducts costs locally and records the item
 * counts it first saw, and RequestSkillUpgradeOnekey sends the real request. SkillUpgradeCallBack
 * clears the busy flag and, on failure, writes those snapshots back. Static helpers build
 * localized skill descriptions, names and icons from config formulas and attribute types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds per-screen state for one hero at a time. Most query helpers are static and take the actor
/// id explicitly, so other screens can call them for any hero.
/// </summary>
public class HeroSkillTrainBiz : CatBizBase
{
    /// <summary>
    /// Selects which tab the screen shows: the regular skills, or the UGC slots indexed by
    /// currentViewUGCSkillIndex.
    /// </summary>
    public enum ViewType
    {
        NormalSkill,
        UGCSkill
    }
    /// <summary>
    /// Result of QuerySkillState, checked in this order: MaxLevel first, then Lock, then
    /// LevelLimit. Upable is returned only when all three checks pass.
    /// </summary>
    public enum SkillState
    {
        Lock,
        MaxLevel,
        LevelLimit,
        Upable
    }
    public delegate void       SkillTrainHandler();
    /// <summary>
    /// UI callback stored by each upgrade request and invoked by SkillUpgradeCallBack with
    /// (success, actor id, skill ids). It is set to null in OnDispose so no reply reaches a
    /// disposed screen.
    /// </summary>
    private Action<bool, int, List<int>> skillUpgradeCallBack;


    /// <summary>
    /// Actor id captured when a request starts, so the reply and any rollback target that hero even
    /// if ActorId changes in the meantime.
    /// </summary>
    private int skillUpActorRef;
    /// <summary>
    /// A single list instance is cleared and refilled by every request and passed to callbacks by
    /// reference, so a caller that keeps it sees its contents change at the next request.
    /// </summary>
    private List<int> upSkillIdRef = new List<int>();
    /// <summary>
    /// Handle returned by SubscribeCurrentHeroId in the constructor; OnDispose disposes it to stop
    /// hero-change notifications.
    /// </summary>
    private IDisposable subscribe;
    /// <summary>
    /// Raised by OnCurrentHeroChange after ActorId and the deformation state have been reset, so
    /// handlers read the new hero's values.
    /// </summary>
    public event               SkillTrainHandler HeroChangeEvent;
    public event               SkillTrainHandler ViewSkillChangeEvent;
    public event               SkillTrainHandler ViewUGCSkillChangeEvent;

    /// <summary>
    /// Set by RequestSkillUpgradeOnekey and cleared by SkillUpgradeCallBack or OnAfterReconnected.
    /// While it is true, both upgrade requests and both fake upgrades return at once without doing
    /// anything.
    /// </summary>
    public  bool   isServerQuerying{ get; private set; }
    /// <summary>
    /// Backed by the actorId field near the end of the class, which OnCurrentHeroChange sets.
    /// Instance queries such as QuerySkillLevel(int) read that field directly.
    /// </summary>
    public int  ActorId { get { return actorId; } set { actorId = value; } }

    /// <summary>
    /// True when the current hero's config has deformationActorId &gt; 0; recomputed on every hero
    /// change.
    /// </summary>
    public bool hasSubsidiaryState { get; private set; }

    /// <summary>
    /// Whether the screen is currently showing the deformation actor; reset to false on every hero
    /// change.
    /// </summary>
    public bool inSubsidiaryState { get; private set; }

    /// <summary>
    /// Actor used for display behaviour: ActorId normally, the config's deformationActorId while
    /// inSubsidiaryState is true.
    /// </summary>
    public int behaviorActorId { get; set; }

    /// <summary>
    /// 0 means no skill is being viewed; StopViewSkill restores that value.
    /// </summary>
    public int currentViewSkillId { get; private set; }

    /// <summary>
    /// -1 means no UGC slot is being viewed, because index 0 is a real slot (the active UGC skill).
    /// </summary>
    public int currentViewUGCSkillIndex { get; private set; }

    public ViewType viewType { get; set; }

    /// <summary>
    /// Sets the defaults (normal tab, no skill viewed, no UGC slot viewed) before subscribing, so a
    /// hero-change notification during subscription sees a consistent state.
    /// </summary>
    public HeroSkillTrainBiz()
    {
        isServerQuerying = false;
        viewType = ViewType.NormalSkill;
        currentViewSkillId = 0;
        currentViewUGCSkillIndex = -1;
        subscribe = HeroModule.BizHero.SubscribeCurrentHeroId(OnCurrentHeroChange);
    }

    /// <summary>
    /// Releases the hero subscription and drops the pending UI callback before base cleanup, so a
    /// later server reply does not call back into a disposed screen.
    /// </summary>
    protected override void OnDispose()
    {
        if (subscribe != null)
        {
            subscribe.Dispose();
        }
        skillUpgradeCallBack = null;
        base.OnDispose();
    }
    /// <summary>
    /// Toggles between the base hero and its deformation actor and returns true, or returns false
    /// and changes nothing when the hero has no deformation. behaviorActorId is chosen from the old
    /// state before the flag flips.
    /// </summary>
    public bool SwitchSubsidiaryState()
    {
        if (hasSubsidiaryState)
        {
            if (inSubsidiaryState)
            {
                // Leaving the deformation form returns behaviour to the base hero.
                behaviorActorId = ActorId;
            }
            else
            {
                // Entering the deformation form reads the target actor from the base hero's
                // config.
                var heroConfig = RefActor.GetRefData(ActorId);
                behaviorActorId = heroConfig.deformationActorId;
            }
            inSubsidiaryState = !inSubsidiaryState;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the deformationIcon of the actor not currently shown: the base hero's entry while
    /// deformed, otherwise the deformation actor's own entry. It returns an empty string when the
    /// hero has no deformation.
    /// </summary>
    public string GetSwitchIcon()
    {
        if (hasSubsidiaryState)
        {
            var baseHero = RefActor.GetRefData(ActorId);
            if(inSubsidiaryState)
            {
                return baseHero.deformationIcon;
            }
            var heroConfig = RefActor.GetRefData(baseHero.deformationActorId);
            return heroConfig.deformationIcon;
        }
        return string.Empty;
    }

    /// <summary>
    /// Checks a single skill for the current hero. The out codes are 4 for max level, 5 for the
    /// level limit, 6 for locked, 3 when both costs are short, 1 when only the first is short, 2
    /// when only the second is short, and 0 on success.
    /// </summary>
    public bool CheckSkillUpgradable(int _skillId, out int _errorId)
    {
        var result = true;
        _errorId = 0;
        // QuerySkillLevel rereads the hero's train data on each call; the level it returns here is
        // the current level, not the target level.
        var skillState = QuerySkillState(ActorId, _skillId, QuerySkillLevel(_skillId));
        if (skillState != SkillState.Upable)
        {
            switch (skillState)
            {
                case SkillState.MaxLevel:
                    _errorId = 4;
                    break;
                case SkillState.LevelLimit:
                    _errorId = 5;
                    break;
                case SkillState.Lock:
                    _errorId = 6;
                    break;
            }
            result = false;
        }
        else
        {
            // Costs are looked up for the next level, current + 1. When a cost slot is missing,
            // both the need and the amount held come back as 0, so that slot passes.
            var costId1 = QueryCostId(_skillId, QuerySkillLevel(_skillId) + 1, 0);
            var costNum1 = CalculateItemNeed(_skillId, QuerySkillLevel(_skillId) + 1, 0);
            var costHas1 = QueryItemQuantity(_skillId, QuerySkillLevel(_skillId) + 1, 0);
            var costId2 = QueryCostId(_skillId, QuerySkillLevel(_skillId) + 1, 1);
            var costNum2 = CalculateItemNeed(_skillId, QuerySkillLevel(_skillId) + 1, 1);
            var costHas2 = QueryItemQuantity(_skillId, QuerySkillLevel(_skillId) + 1, 1);
            // The both-short case is tested first, so code 3 takes priority over 1 and 2. For
            // example, holding 5 of 10 and 2 of 4 gives 3.
            if (costHas1 < costNum1 && costHas2 < costNum2)
            {
                _errorId = 3;
                result = false;
            }
            else if (costHas1 < costNum1)
            {
                _errorId = 1;
                result = false;
            }
            else if (costHas2 < costNum2)
            {
                _errorId = 2;
                result = false;
            }
            else
            {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Checks three skills that are upgraded together. Any list that is null or does not have
    /// exactly three entries fails with code 7 before any lookup is made.
    /// </summary>
    public bool CheckSkillUpgradable(List<int> _skillIds, out int _errorId)
    {
        var result = true;
        _errorId = 0;
        if (_skillIds == null ||
            _skillIds.Count != 3)
        {
            _errorId = 7;
            result = false;
            return result;
        }
        var skill1State = QuerySkillState(ActorId, _skillIds[0], QuerySkillLevel(_skillIds[0]));
        var skill2State = QuerySkillState(ActorId, _skillIds[1], QuerySkillLevel(_skillIds[1]));
        var skill3State = QuerySkillState(ActorId, _skillIds[2], QuerySkillLevel(_skillIds[2]));
        // Priority is max (only when all three are at max) over lock (any one locked) over level
        // limit (any one limited). A mix of max and upable skills falls through to the cost check.
        var isSkillMax = skill1State == SkillState.MaxLevel && skill2State == SkillState.MaxLevel && skill3State == SkillState.MaxLevel;
        var isSkillLock = skill1State == SkillState.Lock || skill2State == SkillState.Lock || skill3State == SkillState.Lock;
        var isSkillLevelLimit = skill1State == SkillState.LevelLimit || skill2State == SkillState.LevelLimit || skill3State == SkillState.LevelLimit;
        if (isSkillMax)
        {
            _errorId = 4;
            result = false;
        }
        else if (isSkillLock)
        {
            _errorId = 6;
            result = false;
        }
        else if (isSkillLevelLimit)
        {
            _errorId = 5;
            result = false;
        }
        else
        {
            // Needs are summed over all three skills, but the amount held is read only for
            // skillIds[0]'s cost item. This treats all three as paying with the same item.
            var costId1 = QueryCostId(_skillIds[0], QuerySkillLevel(_skillIds[0]) + 1, 0);
            var costNum1 = 0;
            // Example: per-skill needs of 10, 12 and 15 give costNum1 = 37, which is compared
            // against the count of skillIds[0]'s first cost item.
            for(int i =0;i<_skillIds.Count;i++)
            {
                costNum1 += CalculateItemNeed(_skillIds[i], QuerySkillLevel(_skillIds[i]) + 1, 0);
            }
            var costHas1 = QueryItemQuantity(_skillIds[0], QuerySkillLevel(_skillIds[0]) + 1, 0);
            var costId2 = QueryCostId(_skillIds[0], QuerySkillLevel(_skillIds[0]) + 1, 1);
            var costNum2 = 0;
            for (int i = 0; i < _skillIds.Count; i++)
            {
                costNum2 += CalculateItemNeed(_skillIds[i], QuerySkillLevel(_skillIds[i]) + 1, 1);
            }
            var costHas2 = QueryItemQuantity(_skillIds[0], QuerySkillLevel(_skillIds[0]) + 1, 1);
            if (costHas1 < costNum1 && costHas2 < costNum2)
            {
                _errorId = 3;
                result = false;
            }
            else if (costHas1 < costNum1)
            {
                _errorId = 1;
                result = false;
            }
            else if (costHas2 < costNum2)
            {
                _errorId = 2;
                result = false;
            }
            else
            {
                result = true;
            }
        }
        return result;
    }
    /// <summary>
    /// Snapshots each skill's current level, in list order, into fakeSkillUpLevelList and clears
    /// the cost recorders. SkillUpgradeCallBack restores from these lists on failure, so this has
    /// to run before the fake deductions whose effects may need undoing.
    /// </summary>
    public void StartFakeSkillUp(List<int> _skillIdList)
    {
        // Ids and levels are kept in two parallel lists; index i of one matches index i of the
        // other.
        fakeSkillUpIdList.Clear();
        fakeSkillUpIdList.AddRange(_skillIdList);
        fakeSkillUpLevelList.Clear();
        for(int i=0;i<_skillIdList.Count;i++)
        {
            fakeSkillUpLevelList.Add(QuerySkillLevel(_skillIdList[i]));
        }
        fakeSkillUpCostIdRecorder.Clear();
        fakeSkillUpCostNumRecorder.Clear();
    }


    /// <summary>
    /// Rollback state shared by the fake upgrades and SkillUpgradeCallBack: skill ids with their
    /// pre-upgrade levels, and cost item ids with the quantity each held the first time it was
    /// charged.
    /// </summary>
    private  List<int> fakeSkillUpIdList = new List<int>(); 
    private List<int> fakeSkillUpLevelList= new List<int>(); 
    private List<int> fakeSkillUpCostIdRecorder= new List<int>(); 
    private List<int> fakeSkillUpCostNumRecorder= new List<int>(); 
    /// <summary>
    /// Applies one skill upgrade locally before any server confirmation, through
    /// HeroModule.BizHero.FakeHeroSkillUp plus a delegate that deducts the costs and reports
    /// success to the UI. It does nothing while a server request is pending.
    /// </summary>
    public void FakeHeroSkillUp(int _skillId, Action<bool, int, List<int>> _uiCallBack)
    {
        if(isServerQuerying)
        {
            return;
        }
        skillUpgradeCallBack = _uiCallBack;
        skillUpActorRef = actorId;
        upSkillIdRef.Clear();
        upSkillIdRef.Add(_skillId);
        // The level is read once, before the hero module runs, and the cost id and amount for both
        // slots are taken from that level.
        int level = QuerySkillLevel(_skillId);
        int costId1=QueryCostId(_skillId, level, 0);
        int costId2 = QueryCostId(_skillId, level, 1);
        int costNum1 = CalculateItemNeed(_skillId, level, 0);
        int costNum2 = CalculateItemNeed(_skillId, level, 1);
        // The hero module is addressed by skill category, not skill id, so the category comes from
        // the skill-level config.
        var refData = RefSkillLevel.GetRefData(_skillId);
        SkillCategory category = refData.Category;
        // The delegate runs whenever the hero module invokes it. skillUpActorRef and upSkillIdRef
        // are fields, so the UI callback receives their values at that moment.
        HeroModule.BizHero.FakeHeroSkillUp(actorId, category, delegate ()
        {
            var item01 = RefUniformItem.GetRefdata(costId1);
            // Only the first deduction of a cost item since StartFakeSkillUp records its quantity.
            // Repeated fake upgrades then roll back to the count held before the first one.
            if(!fakeSkillUpCostIdRecorder.Contains(costId1))
            {
                fakeSkillUpCostIdRecorder.Add(costId1);
                fakeSkillUpCostNumRecorder.Add(Singleton<ItemManager>.Instance.GetItemNum(costId1));
            }
            // Gold and diamond balances are set through CurrencyMgr; any other item type is set in
            // ItemManager.
            switch (item01.ItemType)
            {
                case ItemType.Gold:
                    var goldCount = Singleton<CurrencyMgr>.Instance.GoldCount;
                    var goldVal = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold);
                    // Clamping keeps the balance from going negative. For example, holding 50 gold
                    // with a cost of 80 sets the balance to 0.
                    goldCount.Value = Mathf.Clamp( goldVal - costNum1, 0, int.MaxValue);
                    break;
                case ItemType.Diamond:
                    var diamondCount = Singleton<CurrencyMgr>.Instance.DiamondCount;
                    var diamondVal = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);
                    diamondCount.Value = Mathf.Clamp(diamondVal -costNum1, 0, int.MaxValue);
                    break;
                default:
                    Singleton<ItemManager>.Instance.SetOneItem(costId1, Mathf.Clamp(Singleton<ItemManager>.Instance.GetItemNum(costId1) - costNum1, 0, int.MaxValue));
                    break;
            }
            // The second cost is optional: QueryCostId returns 0 when the config has no second
            // entry, and then nothing is charged.
            if (costId2 > 0)
            {
                if (!fakeSkillUpCostIdRecorder.Contains(costId2))
                {
                    fakeSkillUpCostIdRecorder.Add(costId2);
                    fakeSkillUpCostNumRecorder.Add(Singleton<ItemManager>.Instance.GetItemNum(costId2));
                }
                var item02 = RefUniformItem.GetRefdata(costId2);
                switch (item02.ItemType)
                {
                    case ItemType.Gold:
                        var goldCount = Singleton<CurrencyMgr>.Instance.GoldCount;
                        var goldVal = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold);
                        goldCount.Value = Mathf.Clamp( goldVal - costNum2, 0, int.MaxValue);
                        break;
                    case ItemType.Diamond:
                        var diamondCount = Singleton<CurrencyMgr>.Instance.DiamondCount;
                        var diamondVal = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);
                        diamondCount.Value = Mathf.Clamp(diamondVal  - costNum2, 0, int.MaxValue);
                        break;
                    default:
                        Singleton<ItemManager>.Instance.SetOneItem(costId2, Mathf.Clamp(Singleton<ItemManager>.Instance.GetItemNum(costId2) - costNum2, 0, int.MaxValue));
                        break;
                }
            }
            // Reports success straight away; a later failed server reply is reported through
            // SkillUpgradeCallBack instead.
            if (_uiCallBack != null)
            {
                _uiCallBack(true, skillUpActorRef, upSkillIdRef);
            }
        });
    }


    /// <summary>
    /// Multi-skill version of the fake upgrade, with the same deduction and recording logic and
    /// amounts summed over all the listed skills.
    /// </summary>
    public void FakeHeroSkillUp(List<int> _skillIdList, Action<bool, int, List<int>> _uiCallBack)
    {
        if (isServerQuerying)
        {
            return;
        }
        skillUpgradeCallBack = _uiCallBack;
        skillUpActorRef = actorId;
        upSkillIdRef.Clear();
        upSkillIdRef.AddRange(_skillIdList);
        // Every skill in the list is costed at the first skill's level, and the cost item ids come
        // from the first skill only.
        int level = QuerySkillLevel(_skillIdList[0]);
        int costId1 = QueryCostId(_skillIdList[0], level, 0);
        int costId2 = QueryCostId(_skillIdList[0], level, 1);
        int costNum1 = 0;
        int costNum2 = 0;
        // Example: if the three skills each need 20 of the first item, costNum1 becomes 60 and is
        // deducted in one step.
        for(int i=0;i<_skillIdList.Count;i++)
        {
            costNum1 += CalculateItemNeed(_skillIdList[i], level, 0);
            costNum2 += CalculateItemNeed(_skillIdList[i], level, 1);
        }
        // The category, and so the hero-module entry that gets upgraded, comes from the first
        // skill in the list.
        var refData = RefSkillLevel.GetRefData(_skillIdList[0]);
        SkillCategory category = refData.Category;
        HeroModule.BizHero.FakeHeroSkillUp(actorId, category, delegate ()
        {
            var item01 = RefUniformItem.GetRefdata(costId1);
            if (!fakeSkillUpCostIdRecorder.Contains(costId1))
            {
                fakeSkillUpCostIdRecorder.Add(costId1);
                fakeSkillUpCostNumRecorder.Add(Singleton<ItemManager>.Instance.GetItemNum(costId1));
            }
            switch (item01.ItemType)
            {
                case ItemType.Gold:
                    var goldCount = Singleton<CurrencyMgr>.Instance.GoldCount;
                    var goldVal = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold);
                    goldCount.Value = Mathf.Clamp(goldVal - costNum1, 0, int.MaxValue);
                    break;
                case ItemType.Diamond:
                    var diamondCount = Singleton<CurrencyMgr>.Instance.DiamondCount;
                    var diamondVal = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);
                    diamondCount.Value = Mathf.Clamp(diamondVal - costNum1, 0, int.MaxValue);
                    break;
                default:
                    Singleton<ItemManager>.Instance.SetOneItem(costId1, Mathf.Clamp(Singleton<ItemManager>.Instance.GetItemNum(costId1) - costNum1, 0, int.MaxValue));
                    break;
            }
            if (costId2 > 0)
            {
                if (!fakeSkillUpCostIdRecorder.Contains(costId2))
                {
                    fakeSkillUpCostIdRecorder.Add(costId2);
                    fakeSkillUpCostNumRecorder.Add(Singleton<ItemManager>.Instance.GetItemNum(costId2));
                }
                var item02 = RefUniformItem.GetRefdata(costId2);
                switch (item02.ItemType)
                {
                    case ItemType.Gold:
                        var goldCount = Singleton<CurrencyMgr>.Instance.GoldCount;
                        var goldVal = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold);
                        goldCount.Value = Mathf.Clamp(goldVal - costNum2, 0, int.MaxValue);
                        break;
                    case ItemType.Diamond:
                        var diamondCount = Singleton<CurrencyMgr>.Instance.DiamondCount;
                        var diamondVal = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);
                        diamondCount.Value = Mathf.Clamp(diamondVal - costNum2, 0, int.MaxValue);
                        break;
                    default:
                        Singleton<ItemManager>.Instance.SetOneItem(costId2, Mathf.Clamp(Singleton<ItemManager>.Instance.GetItemNum(costId2) - costNum2, 0, int.MaxValue));
                        break;
                }
            }
            if (_uiCallBack != null)
            {
                _uiCallBack(true, skillUpActorRef, upSkillIdRef);
            }
        });
    }
    /// <summary>
    /// Sends the real upgrade of one skill to a target level. The busy flag blocks any further
    /// request until SkillUpgradeCallBack or a reconnect clears it.
    /// </summary>
    public void RequestSkillUpgradeOnekey(int _skillId, int _expectLevel, Action<bool, int, List<int>> _uiCallBack)
    {
        if (isServerQuerying)
        {
            return;
        }
        isServerQuerying = true;
        // The reply goes to SkillUpgradeCallBack, which forwards it to this stored callback
        // together with the actor and skill ids saved here.
        skillUpgradeCallBack = _uiCallBack;
        skillUpActorRef = actorId;
        upSkillIdRef.Clear();
        upSkillIdRef.Add(_skillId);
        var category = RefSkillLevel.GetRefData(_skillId).Category;
        HeroModule.BizHero.HeroSkillLevelUpOneKey(actorId, category, _expectLevel, SkillUpgradeCallBack);
    }

    /// <summary>
    /// List version of the request. Only the first skill's category is sent, together with the
    /// target level.
    /// </summary>
    public void RequestSkillUpgradeOnekey(List<int> _skillIdList, int _expectLevel, Action<bool, int, List<int>> _uiCallBack)
    {
        if (isServerQuerying)
        {
            return;
        }
        isServerQuerying = true;
        skillUpgradeCallBack = _uiCallBack;
        skillUpActorRef = actorId;
        upSkillIdRef.Clear();
        upSkillIdRef.AddRange(_skillIdList);
        var category = RefSkillLevel.GetRefData(_skillIdList[0]).Category;
        HeroModule.BizHero.HeroSkillLevelUpOneKey(actorId, category, _expectLevel, SkillUpgradeCallBack);
    }

    /// <summary>
    /// Records the viewed skill and notifies listeners. It performs no check and always returns
    /// true.
    /// </summary>
    public bool TryViewSkill(int _skillId)
    {
        currentViewSkillId = _skillId;
        if (ViewSkillChangeEvent != null)
        {
            ViewSkillChangeEvent();
        }
        return true;
    }

    /// <summary>
    /// Resets the view to 0 (nothing viewed) and notifies the same listeners as TryViewSkill.
    /// </summary>
    public void StopViewSkill()
    {
        currentViewSkillId = 0;
        if(ViewSkillChangeEvent!=null)
        {
            ViewSkillChangeEvent();
        }
    }


    /// <summary>
    /// Records the viewed UGC slot index without range checking and notifies listeners; always
    /// returns true.
    /// </summary>
    public bool TryViewUGCSkill(int _index)
    {
        currentViewUGCSkillIndex = _index;
        if (ViewUGCSkillChangeEvent != null)
        {
            ViewUGCSkillChangeEvent();
        }
        return true;
    }

    /// <summary>
    /// Resets to -1, the no-slot value, and notifies listeners.
    /// </summary>
    public void StopViewUGCSkill()
    {
        currentViewUGCSkillIndex = -1;
        if (ViewUGCSkillChangeEvent != null)
        {
            ViewUGCSkillChangeEvent();
        }
    }



    /// <summary>
    /// Reads the current hero's level from its hero data.
    /// </summary>
    public int QueryCurrentHeroLevel()
    {
        var result = HeroModule.BizHero.GetBoHeroData(actorId).level;
        return result;
    }

    /// <summary>
    /// Instance shortcut that applies the static lookup to the current hero.
    /// </summary>
    public int QuerySkillLevel(int _skillId)
    {
        var result = QuerySkillLevel(_skillId, actorId);
        return result;
    }

    /// <summary>
    /// Maps the skill's config category to the matching level field in the hero's train data. Any
    /// category without a case returns 0.
    /// </summary>
    public static int QuerySkillLevel(int _skillId, int _actorId)
    {
        var refSkillData = RefSkillLevel.GetRefData(_skillId);
        var category = refSkillData.Category;
        var data = HeroModule.BizHero.GetHeroSkillTrainData(_actorId);
        var result = 0;
        switch (category)
        {
            case SkillCategory.SpecialSkill:
                result = data.specialLevel;
                break;
            case SkillCategory.MobaSkill01:
                result = data.mobaLevel01;
                break;
            case SkillCategory.MobaSkill02:
                result = data.mobaLevel02;
                break;
            case SkillCategory.RageSkill01:
                result = data.rageLevel01;
                break;
            case SkillCategory.RageSkill02:
                result = data.rageLevel02;
                break;
            case SkillCategory.RageSkill03:
                result = data.rageLevel03;
                break;
        }
        return result;
    }

    /// <summary>
    /// Returns the rank required to unlock UGC slot _index from config; an index outside the list
    /// requires 0.
    /// </summary>
    public static int QueryUGCSkillUnLockRankLevel(int _index)
    {
        if (_index < 0 || _index >= Singleton<GeneralDefine>.Instance.ugcPassivityUnlockSkill.Count)
        {
            return 0;
        }
        return Singleton<GeneralDefine>.Instance.ugcPassivityUnlockSkill[_index];
    }


    /// <summary>
    /// Compares the hero's rankLevel with the slot's required rank, so any out-of-range index
    /// counts as unlocked for every hero with a rank of 0 or more.
    /// </summary>
    public static bool IsUGCSkillUnLocked(int _heroId, int _index)
    {
        var data = HeroModule.BizHero.GetBoHeroData(_heroId);
        var rankRequire = QueryUGCSkillUnLockRankLevel(_index);
        return data.rankLevel >= rankRequire;
    }

    /// <summary>
    /// Scans the break-level thresholds from the highest down and returns (position + 1) of the
    /// first one reached. Example: thresholds [2, 5, 9] with breakLevel 6 give 2; breakLevel 1
    /// gives 0.
    /// </summary>
    public static int QueryUGCSkillLevel(int _heroId)
    {
        var result = 0;
        var boHero = HeroModule.BizHero.GetBoHeroData(_heroId);
        for (var i = Singleton<GeneralDefine>.Instance.ugcPassivitySkillUp.Count - 1; i >= 0; i--)
        {
            if (boHero.breakLevel >= Singleton<GeneralDefine>.Instance.ugcPassivitySkillUp[i])
            {
                result = i + 1;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Quick yes/no form of the single-skill check, taking an explicit actor and level. It stops as
    /// soon as the first cost is short, without reading the second.
    /// </summary>
    public static bool IsSpecialOrMobaSkillCanUp(int _actorId, int _skillId, int _level)
    {
        var result = true;
        var state = QuerySkillState(_actorId, _skillId, _level);
        if (state != SkillState.Upable)
        {
            result = false;
        }
        else
        {
            var costNum1 = 0;
            var costHas1 = 0;
            costNum1 = CalculateItemNeed(_skillId, _level + 1, 0);
            costHas1 = QueryItemQuantity(_skillId, _level + 1, 0);
            if (costHas1 < costNum1)
            {
                result = false;
                return result;
            }
            var costNum2 = 0;
            var costHas2 = 0;
            costNum2 = CalculateItemNeed(_skillId, _level + 1, 1);
            costHas2 = QueryItemQuantity(_skillId, _level + 1, 1);
            if (costHas2 < costNum2)
            {
                result = false;
            }
        }
        return result;
    }

    /// <summary>
    /// Rage check for the three RageSkill_1_Ids as a group. Only the third id's state is tested at
    /// _level, while costs are summed across all three and compared against the first id's cost
    /// item.
    /// </summary>
    public static bool IsRageSkillCanUp(int _actorId, int _level)
    {
        var result = true;
        var skillIds = RefActor.GetRefData(_actorId).RageSkill_1_Ids;
        // The state check uses skillIds[2] alone, so lock or level limits on the other two rage
        // skills are not considered here.
        var state = QuerySkillState(_actorId, skillIds[2], _level);
        if (state != SkillState.Upable)
        {
            result = false;
        }
        else
        {
            var costNum1 = 0;
            var costHas1 = 0;
            costNum1 += CalculateItemNeed(skillIds[0], _level + 1, 0);
            costNum1 += CalculateItemNeed(skillIds[1], _level + 1, 0);
            costNum1 += CalculateItemNeed(skillIds[2], _level + 1, 0);
            // The amount held is read for skillIds[0] only, the same shared-item rule used in the
            // multi-skill CheckSkillUpgradable.
            costHas1 = QueryItemQuantity(skillIds[0], _level + 1, 0);
            if (costHas1 < costNum1)
            {
                result = false;
                return result;
            }
            var costNum2 = 0;
            var costHas2 = 0;
            costNum2 += CalculateItemNeed(skillIds[0], _level + 1, 1);
            costNum2 += CalculateItemNeed(skillIds[1], _level + 1, 1);
            costNum2 += CalculateItemNeed(skillIds[2], _level + 1, 1);
            costHas2 = QueryItemQuantity(skillIds[0], _level + 1, 1);
            if (costHas2 < costNum2)
            {
                result = false;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns true if any skill of the hero can be upgraded now, for example to flag it in the UI.
    /// It returns false while the team level is below the requirement of function-open entry 34.
    /// </summary>
    public static bool IsHeroHasSomeSkillUpable(int _actorId)
    {
        var result = false;
        var refFunction = RefFunctionOpen.GetRefData(34);
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < refFunction.TeamLevelNeed)
        {
            result = false;
        }
        else
        {
            var skillTrainData = HeroModule.BizHero.GetHeroSkillTrainData(_actorId);
            var refData = RefActor.GetRefData(_actorId);
            // Checks run in order (special, moba 1, moba 2, rage) and the chain stops at the first
            // hit. The rage group is checked at rageLevel03.
            if (IsSpecialOrMobaSkillCanUp(_actorId, refData.OffsettingSkillId, skillTrainData.specialLevel))
            {
                result = true;
            }
            else if (IsSpecialOrMobaSkillCanUp(_actorId, refData.mobaSkillIds[0], skillTrainData.mobaLevel01))
            {
                result = true;
            }
            else if (IsSpecialOrMobaSkillCanUp(_actorId, refData.mobaSkillIds[1], skillTrainData.mobaLevel02))
            {
                result = true;
            }
            else if (IsRageSkillCanUp(_actorId, skillTrainData.rageLevel03))
            {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the state for upgrading from _level to _level + 1. Example: at level 4, if level 5
    /// needs hero level 30 and the hero is level 25, the result is LevelLimit.
    /// </summary>
    public static SkillState QuerySkillState(int _actorId, int _skillId, int _level)
    {
        var isMax = IsMaxLevel(_level, _skillId);
        if (isMax)
        {
            return SkillState.MaxLevel;
        }
        // Lock is judged by the hero module from the skill id alone; _actorId is used only for the
        // level requirement.
        var isunlock = HeroModule.BizHero.IsSkillUnlock(_skillId);
        if(!isunlock)
        {
            return SkillState.Lock;
        }
        var heroLv = HeroModule.BizHero.GetBoHeroData(_actorId).level;
        var unlockLv = QuerySkillUpgradeLevelRequire(_skillId, _level + 1);
        var lvMeet = heroLv >= unlockLv;
        if (lvMeet)
        {
            return SkillState.Upable;
        }
        return SkillState.LevelLimit;
    }

    /// <summary>
    /// True when _level is at or above the category cap from QuerySkillMaxLevel.
    /// </summary>
    public static bool IsMaxLevel(int _level, int _skillId)
    {
        var skillLvMax = QuerySkillMaxLevel(_skillId);
        // An unknown category gives a cap of 0, so any non-negative level counts as max for such a
        // skill.
        if (_level >= skillLvMax)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The UGC cap is the number of break-level thresholds, the same count that QueryUGCSkillLevel
    /// can reach at most.
    /// </summary>
    public static bool IsMaxUGCLevel(int _currentLevel)
    {
        return _currentLevel >= QueryUGCSkillMaxLevel();
    }

    /// <summary>
    /// Reads the level cap per category from general config; moba skills share one cap and the
    /// three rage skills share another.
    /// </summary>
    public static int QuerySkillMaxLevel(int _skillId)
    {
        var skillRefLevel = RefSkillLevel.GetRefData(_skillId);
        var result = 0;
        switch (skillRefLevel.Category)
        {
            case SkillCategory.SpecialSkill:
                result = Singleton<GeneralDefine>.Instance.MaxSpecialSkillLevel;
                break;
            case SkillCategory.MobaSkill01:
            case SkillCategory.MobaSkill02:
                result = Singleton<GeneralDefine>.Instance.MaxMobaSkillLevel;
                break;
            case SkillCategory.RageSkill01:
            case SkillCategory.RageSkill02:
            case SkillCategory.RageSkill03:
                result = Singleton<GeneralDefine>.Instance.MaxRageSkillLevel;
                break;
            default:
                // An unhandled category is logged and returns 0.
                CatDebugger.Log("未处理类型技能");
                break;
        }
        return result;
    }

    public static int QueryUGCSkillMaxLevel()
    { 
        return Singleton<GeneralDefine>.Instance.ugcPassivitySkillUp.Count;
    }

    /// <summary>
    /// The unlock requirement is the hero level needed to reach skill level 1.
    /// </summary>
    public static int QuerySkillUnLockLevel(int _skillId)
    {
        return QuerySkillUpgradeLevelRequire(_skillId, 1);
    }

    /// <summary>
    /// Returns the hero level needed to reach _level, read from the unlock table row for that level
    /// and the column for the skill's category. An unknown category keeps the default of 1.
    /// </summary>
    public static int QuerySkillUpgradeLevelRequire(int _skillId, int _level)
    {
        var result = 1;
        var category = RefSkillLevel.GetRefData(_skillId).Category;
        var refUnlock = RefSkillUnlock.GetRefData(_level);
        switch (category)
        {
            case SkillCategory.MobaSkill01:
                result = refUnlock.MobaNeed1;
                break;
            case SkillCategory.MobaSkill02:
                result = refUnlock.MobaNeed2;
                break;
            case SkillCategory.RageSkill01:
                result = refUnlock.RageNeed1;
                break;
            case SkillCategory.RageSkill02:
                result = refUnlock.RageNeed2;
                break;
            case SkillCategory.RageSkill03:
                result = refUnlock.RageNeed3;
                break;
            case SkillCategory.SpecialSkill:
                result = refUnlock.SpecialSkillNeed;
                break;
        }
        return result;
    }

    /// <summary>
    /// Returns the item id of cost slot _index for reaching _level, or 0 when the config row has no
    /// list or no entry at that index.
    /// </summary>
    public static int QueryCostId(int _skillId, int _level, int _index)
    {
        var result = 0;
        // The cost table is keyed by the last two decimal digits of the skill id, so skills of
        // different heroes ending in the same digits share costs. For example, 10502 and 20502
        // both use key 2.
        var skillLvUpCostData = RefSkillLvUpCost.GetRefData(_skillId % 100, _level);

        if (skillLvUpCostData.costId != null && skillLvUpCostData.costId.Count > _index)
        {
            result = skillLvUpCostData.costId[_index];
        }
        return result;
    }

    /// <summary>
    /// Returns how many of the cost item the player holds, or 0 when the slot has no item, which
    /// lets an empty slot pass checks whose need is also 0.
    /// </summary>
    public static int QueryItemQuantity(int _skillId, int _level, int _index)
    {
        var result = 0;
        var costId = QueryCostId(_skillId, _level, _index);
        if (costId > 0)
        {
            result = Singleton<ItemManager>.Instance.GetItemNum(costId);
        }
        return result;
    }

    /// <summary>
    /// Returns the amount needed for cost slot _index, with the same fallback to 0 as QueryCostId.
    /// </summary>
    public static int CalculateItemNeed(int _skillId, int _level, int _index)
    {
        var result = 0;
        var skillLvUpCostData = RefSkillLvUpCost.GetRefData(_skillId % 100, _level);

        if (skillLvUpCostData.costNum != null && skillLvUpCostData.costNum.Count > _index)
        {
            result = skillLvUpCostData.costNum[_index];
        }
        return result;
    }

    /// <summary>
    /// Builds the requirement line: cooldown seconds for moba and special skills, or the anger
    /// requirement for rage skills. Other categories give an empty string.
    /// </summary>
    public static string GetSkillRequirementDescription(SkillCategory _category, int _skillId)
    {
        var description = string.Empty;
        var refSkill = RefSkill.GetRefData(_skillId);
        switch (_category)
        {
            case SkillCategory.MobaSkill01:
            case SkillCategory.MobaSkill02:
            case SkillCategory.SpecialSkill:
                // SkillCD is in milliseconds. For example, 7400 becomes 7.4 and is rounded to 7
                // seconds.
                var cdSecond = Mathf.RoundToInt(refSkill.SkillCD * 0.001f);
                description = string.Format(GameMessage.GetLang("SkillCdTime"), cdSecond);
                break;
            case SkillCategory.RageSkill01:
            case SkillCategory.RageSkill02:
            case SkillCategory.RageSkill03:
                description = string.Format(GameMessage.GetLang("AngerNumber"), refSkill.AngerRequirement);
                break;
        }
        return description;
    }

    /// <summary>
    /// Computes an integer from the formula parameters. It returns -1 and logs when the list is too
    /// short for the formula, and also for types without a case.
    /// </summary>
    static int GetValueFormula(int _actorId, FormulaType type, List<float> list, RefSkillLevel skillLevelInfo)
    {
        int value = -1;
        string error = "配表长度有问题，请查阅";
        switch (type)
        {
            case FormulaType.None:
                if (list.Count < 1)
                {
                    CatDebugger.Log(error + "直接取值");
                    return value;
                }
                value = (int)list[0];
                break;
            case FormulaType.Add:
                if (list.Count < 2)
                {
                    CatDebugger.Log(error + "加法公式");
                    return value;
                }
                // Each operand is truncated before adding. For example, 1.7 and 2.6 give 1 + 2 =
                // 3, not 4.
                value = (int)list[0] + (int)list[1];
                break;
            case FormulaType.Per:

                if (list.Count < 4)
                {
                    CatDebugger.Log(error + "百分比公式");
                    return value;
                }
                // Two products are summed before a single truncation. For example, 100*0.5 +
                // 40*0.25 = 60.
                value = (int)(list[0] * list[1] + list[2] * list[3]);
                break;
            case FormulaType.Dot:

                if (list.Count < 2)
                {
                    CatDebugger.Log(error + "dot公式");
                    return value;
                }
                // A damage type without a case here, such as Cure, leaves the value at -1.
                switch (skillLevelInfo.DmgType)
                {
                    case SkillDmgType.PhysDmg:
                        value = (int)(HeroModule.BizHero.GetProperty(_actorId, ActorPropertyType.PhysAtk) * list[0] * list[1]);
                        break;
                    case SkillDmgType.MagicDmg:
                        value = (int)(HeroModule.BizHero.GetProperty(_actorId, ActorPropertyType.MagicAtk) * list[0] * list[1]);
                        break;
                    case SkillDmgType.Both:
                        // Mixed damage uses the mean of physical and magic attack. For example,
                        // 300 and 500 give 400, and coefficients 1.5 and 0.5 then give 300.
                        var averageAtk = (HeroModule.BizHero.GetProperty(_actorId, ActorPropertyType.PhysAtk) + HeroModule.BizHero.GetProperty(_actorId, ActorPropertyType.MagicAtk)) / 2;
                        value = (int)(averageAtk * list[0] * list[1]);
                        break;
                }
                break;

            case FormulaType.ShieldStrength:

                if (list.Count < 3)
                {
                    CatDebugger.Log(error + "盾加强");
                    return value;
                }
                // Shield strength is base + coefficient * value. For example, 100 + 2 * 50 = 200.
                value = (int)(list[0] + list[1] * list[2]);
                break;

            case FormulaType.ShieldHurt:

                if (list.Count < 4)
                {
                    CatDebugger.Log(error + "盾伤害");
                    return value;
                }
                // The strengthened shield is scaled by the fourth parameter. For example, (100 +
                // 2*50) * 0.5 = 100.
                value = (int)((list[0] + list[1] * list[2]) * list[3]);
                break;
            default:
                break;
        }
        return value;
    }
    /// <summary>
    /// Turns one formula and its attribute values into colored rich text for the description.
    /// HurtType and ShowPer return early; other types format the absolute integer from
    /// GetValueFormula.
    /// </summary>
    static string GetFormula(int _actorId, FormulaType type, List<float> list, RefSkillLevel skillLevelInfo)
    {
        int value = 0;
        string error = "配表长度有问题，请查阅";
        string show = string.Empty;
        switch (type)
        {
            // HurtType ignores the parameter list and shows the localized damage-type name in that
            // type's color.
            case FormulaType.HurtType:
                switch (skillLevelInfo.DmgType)
                {
                    case SkillDmgType.PhysDmg:
                        show = Constant.SkillDesPhyDmgColor + GameMessage.GetLang("SkillDamageTypePhysic") + "</color>";
                        return show;
                    case SkillDmgType.MagicDmg:
                        show = Constant.SkillDesMagDmgColor + GameMessage.GetLang("SkillDamageTypeMagic") + "</color>";
                        return show;
                    case SkillDmgType.Cure:
                        show = Constant.CatColorStringWhite + GameMessage.GetLang("SkillDamageTypeCure") + "</color>";
                        return show;
                    case SkillDmgType.Both:
                        show = Constant.SkillDesChaosDmgColor + GameMessage.GetLang("SkillDamageTypeBoth") + "</color>";
                        return show;
                    default:
                        break;
                }
                // A damage type without a case here leaves the switch with value 0, so the text
                // shows a colored 0.
                break;
            case FormulaType.ShowPer:
                if (list.Count < 1)
                {
                    CatDebugger.Log(error + "显示百分比");
                    return show;
                }
                // A fraction is shown as a whole percent without its sign. For example, 0.123
                // becomes "12%" and -0.3 becomes "30%".
                show = Constant.SkillDesNumberColor + Mathf.Abs(Mathf.RoundToInt(list[0] * 100)) + "%</color>";
                return show;
            default:
                if (value == -1)
                {
                    CatDebugger.Log(error);
                    return show;
                }
                value = GetValueFormula(_actorId, type, list, skillLevelInfo);
                break;
        }
        // The absolute value is shown, so negative results appear without a minus sign.
        show = Constant.SkillDesNumberColor + Mathf.Abs(value) + "</color>";
        return show;
    }

    /// <summary>
    /// Resolves one AttributeType to a number for the skill at _level. Config integers are mostly
    /// fixed-point ten-thousandths (times 0.0001), and times in milliseconds are divided by 1000.
    /// </summary>
    static float GetValueWithType(int _hero_id, AttributeType type, RefSkillLevel skillLevelInfo, int _level)
    {
        float value = 0;
        switch (type)
        {
            case AttributeType.PhysAtk:
                value = HeroModule.BizHero.GetProperty(_hero_id, ActorPropertyType.PhysAtk);
                break;
            case AttributeType.MagicAtk:
                value = HeroModule.BizHero.GetProperty(_hero_id, ActorPropertyType.MagicAtk);
                break;
            case AttributeType.MaxHp:
                value = HeroModule.BizHero.GetProperty(_hero_id, ActorPropertyType.MaxHp);
                break;
            case AttributeType.PhysDmg:
                var physbase = skillLevelInfo.PhyFixBase;
                var physgow = skillLevelInfo.PhyFixGrowthRate * 0.0001f;
                // Flat damage grows as base * (1 + (level - 1)^growth). Example: base 100, rate
                // 5000 (0.5) and level 5 give 100 * (1 + 4^0.5) = 300.
                value = physbase * (1 + Mathf.Pow(_level - 1, physgow));
                break;
            case AttributeType.MagicDmg:
                var magbase = skillLevelInfo.MagFixBase;
                var maggow = skillLevelInfo.MagFixGrowthRate * 0.0001f;
                value = magbase * (1 + Mathf.Pow(_level - 1, maggow));
                break;
            case AttributeType.PhysDmgPercent:
                var phybase = skillLevelInfo.PhyPerBase * 0.0001f;
                var phygrowth = skillLevelInfo.PhyPerGrowthRate * 0.0001f;
                // Percent damage grows linearly. Example: base 1500 (0.15), rate 1000 (0.1) and
                // level 3 give 0.15 * 1.2 = 0.18.
                var phypercent = phybase * (1 + (_level - 1) * phygrowth);
                value = phypercent;
                break;
            case AttributeType.MagicDmgPercent:
                var magmagbase = skillLevelInfo.MagPerBase * 0.0001f;
                var magmaggrowth = skillLevelInfo.MagPerGrowthRate * 0.0001f;
                value = magmagbase * (1 + (_level - 1) * magmaggrowth);
                break;
            case AttributeType.enemyBuffVal:
                // showBuffParam holds one-based positions; [1] selects from target buffs and [0]
                // from caster buffs. A failed check logs and returns 0.
                if (skillLevelInfo.TargetBuffs.Count < skillLevelInfo.showBuffParam[1] - 1)
                {
                    CatDebugger.Log(skillLevelInfo.TargetBuffs + "长度有问题");
                    return 0;
                }
                var buffId = skillLevelInfo.TargetBuffs[skillLevelInfo.showBuffParam[1] - 1];
                var buffInfo = RefBuffInfo.GetRefData(buffId);
                // The growth factor rises by valGrowth[1] ten-thousandths every valGrowth[0]
                // levels, using float division. Example: level 5 with [2, 1000] gives 1 + 4/2 *
                // 0.1 = 1.2.
                var buffValue = 1 + (float)(_level - 1) / buffInfo.valGrowth[0] * buffInfo.valGrowth[1] * 0.0001f;
                var buffValuePer = 1 + (float)(_level - 1) / buffInfo.valPerGrowth[0] * buffInfo.valPerGrowth[1] * 0.0001f;
                var valuePer = buffInfo.ValPer / 100f * buffValuePer;
                var val = buffInfo.Val * 0.0001f * buffValue;
                // For attack and defense properties the flat value is used unscaled, while other
                // properties use ten-thousandths.
                if (buffInfo.ChangeProperty == ActorPropertyType.MagicDef || buffInfo.ChangeProperty == ActorPropertyType.PhysDef || buffInfo.ChangeProperty == ActorPropertyType.PhysAtk || buffInfo.ChangeProperty == ActorPropertyType.MagicAtk)
                {
                    val = buffInfo.Val * buffValue;
                }
                // A buff with ValPer = 0 reports its flat value; otherwise it reports the
                // percentage, ValPer/100 scaled by its own growth.
                value = buffInfo.ValPer == 0 ? val : valuePer;

                break;
            case AttributeType.enemyBuffDuration:
                if (skillLevelInfo.TargetBuffs.Count < skillLevelInfo.showBuffParam[1] - 1)
                {
                    CatDebugger.Log(skillLevelInfo.TargetBuffs + "长度有问题");
                    return 0;
                }
                var buffId2 = skillLevelInfo.TargetBuffs[skillLevelInfo.showBuffParam[1] - 1];
                var buffInfo2 = RefBuffInfo.GetRefData(buffId2);
                var time = 1 + (float)(_level - 1) / buffInfo2.timeGrowth[0] * buffInfo2.timeGrowth[1] * 0.0001f;
                // Buff duration in milliseconds becomes seconds. For example, 4000 at growth
                // factor 1.5 gives 6.
                value = buffInfo2.Duration / 1000f * time;
                break;
            case AttributeType.selfBuffVal:
                if (skillLevelInfo.CasterBuffs.Count < skillLevelInfo.showBuffParam[0] - 1)
                {
                    CatDebugger.Log(skillLevelInfo.CasterBuffs + "长度有问题");
                    return 0;
                }
                var buffId3 = skillLevelInfo.CasterBuffs[skillLevelInfo.showBuffParam[0] - 1];
                var buffInfo3 = RefBuffInfo.GetRefData(buffId3);
                var buffValue2 = 1 + (float)(_level - 1) / buffInfo3.valGrowth[0] * buffInfo3.valGrowth[1] * 0.0001f;
                var buffValuePer2 = 1 + (float)(_level - 1) / buffInfo3.valPerGrowth[0] * buffInfo3.valPerGrowth[1] * 0.0001f;
                var valuePer2 = buffInfo3.ValPer / 100f * buffValuePer2;
                var val2 = buffInfo3.Val * 0.0001f * buffValue2;
                if (buffInfo3.ChangeProperty == ActorPropertyType.MagicDef || buffInfo3.ChangeProperty == ActorPropertyType.PhysDef || buffInfo3.ChangeProperty == ActorPropertyType.PhysAtk || buffInfo3.ChangeProperty == ActorPropertyType.MagicAtk)
                {
                    val2 = buffInfo3.Val * buffValue2;
                }
                value = buffInfo3.ValPer == 0 ? val2 : valuePer2;
                break;
            case AttributeType.selfBuffDuration:
                if (skillLevelInfo.CasterBuffs.Count < skillLevelInfo.showBuffParam[0] - 1)
                {
                    CatDebugger.Log(skillLevelInfo.CasterBuffs + "长度有问题");
                    return 0;
                }
                var buffId4 = skillLevelInfo.CasterBuffs[skillLevelInfo.showBuffParam[0] - 1];
                var buffInfo4 = RefBuffInfo.GetRefData(buffId4);
                var time2 = 1 + (float)(_level - 1) / buffInfo4.timeGrowth[0] * buffInfo4.timeGrowth[1] * 0.0001f;
                value = buffInfo4.Duration / 1000f * time2;
                break;

            case AttributeType.shieldVal:
                var refShieldAmount = RefShield.GetRefData(skillLevelInfo.shieldType);
                // Shield values grow with the same stepwise factor as buffs, using the shield
                // config's valGrowth pair.
                var shieldValue = 1 + (float)(_level - 1) / refShieldAmount.valGrowth[0] * refShieldAmount.valGrowth[1] * 0.0001f;
                value = refShieldAmount.val * shieldValue;
                break;
            case AttributeType.shieldPer:
                var shieldAmp = RefShield.GetRefData(skillLevelInfo.shieldType);
                var shieldPercent = 1 + (float)(_level - 1) / shieldAmp.valPerGrowth[0] * shieldAmp.valPerGrowth[1] * 0.0001f;
                // valPer is stored in hundredths. For example, 25 becomes 0.25 before growth.
                value = shieldAmp.valPer * 1f / 100f * shieldPercent;
                break;
            case AttributeType.shieldDuration:
                var shieldDuration = RefShield.GetRefData(skillLevelInfo.shieldType);
                var duration = 1 + (float)(_level - 1) / shieldDuration.timeGrowth[0] * shieldDuration.timeGrowth[1] * 0.0001f;
                value = shieldDuration.duration / 1000f * duration;
                break;
            case AttributeType.shieldDamage:
                var shieldDamage = RefShield.GetRefData(skillLevelInfo.shieldType);
                // Shield damage does not grow with level; it is the config's ten-thousandths value
                // converted to a fraction.
                value = shieldDamage.damagePer * 0.0001f;
                break;
            case AttributeType.enemyDotPer:
                if (skillLevelInfo.TargetDots.Count < skillLevelInfo.showDotParam[1] - 1)
                {
                    CatDebugger.Log(skillLevelInfo.TargetDots + "长度有问题");
                    return 0;
                }
                var buffId5 = skillLevelInfo.TargetDots[skillLevelInfo.showDotParam[1] - 1];
                var buffInfo5 = RefDotInfo.GetRefData(buffId5);
                // DoT damage percent uses the growthFactors pair as its stepwise level growth.
                var time3 = 1 + (float)(_level - 1) / buffInfo5.growthFactors[0] * buffInfo5.growthFactors[1] * 0.0001f;
                value = buffInfo5.DmgPer * 0.0001f * time3;
                break;
            case AttributeType.enemyDotDuration:
                if (skillLevelInfo.TargetDots.Count < skillLevelInfo.showDotParam[1] - 1)
                {
                    CatDebugger.Log(skillLevelInfo.TargetDots + "长度有问题");
                    return 0;
                }
                var buffId6 = skillLevelInfo.TargetDots[skillLevelInfo.showDotParam[1] - 1];
                var buffInfo6 = RefDotInfo.GetRefData(buffId6);
                var buffInfo8 = RefDotType.GetRefdata(buffInfo6.Type);
                // DoT duration is interval times tick count, in seconds. For example, a 500 ms
                // interval and 6 ticks give 3.
                value = buffInfo8.Interval * buffInfo8.Times / 1000f;
                break;
            case AttributeType.enemyExtraDamageByDot:
                value = skillLevelInfo.ExtraDamageByDot_f * 0.0001f;
                break;
            case AttributeType.enemyDotTimes:
                if (skillLevelInfo.TargetDots.Count < skillLevelInfo.showDotParam[1] - 1)
                {
                    CatDebugger.Log(skillLevelInfo.TargetDots + "长度有问题");
                    return 0;
                }
                var buffId7 = skillLevelInfo.TargetDots[skillLevelInfo.showDotParam[1] - 1];
                var buffInfo7 = RefDotInfo.GetRefData(buffId7);
                var buffInfo9 = RefDotType.GetRefdata(buffInfo7.Type);
                // Tick count comes from the DoT type config and does not scale with level.
                value = buffInfo9.Times;
                break;
            case AttributeType.selfDotPer:
                if (skillLevelInfo.CasterDots.Count < skillLevelInfo.showDotParam[0] - 1)
                {
                    CatDebugger.Log(skillLevelInfo.CasterDots + "长度有问题");
                    return 0;
                }
                var buffId10 = skillLevelInfo.CasterDots[skillLevelInfo.showDotParam[0] - 1];
                var buffInfo10 = RefDotInfo.GetRefData(buffId10);
                var time4 = 1 + (float)(_level - 1) / buffInfo10.growthFactors[0] * buffInfo10.growthFactors[1] * 0.0001f;
                value = buffInfo10.DmgPer * 0.0001f * time4;
                break;
            case AttributeType.selfDotDuration:
                if (skillLevelInfo.CasterDots.Count < skillLevelInfo.showDotParam[0] - 1)
                {
                    CatDebugger.Log(skillLevelInfo.CasterDots + "长度有问题");
                    return 0;
                }
                var buffId11 = skillLevelInfo.CasterDots[skillLevelInfo.showDotParam[0] - 1];
                var buffInfo11 = RefDotInfo.GetRefData(buffId11);
                var buffInfo13 = RefDotType.GetRefdata(buffInfo11.Type);
                value = buffInfo13.Interval * buffInfo13.Times / 1000f;
                break;
            case AttributeType.selfExtraDamageByDot:
                value = skillLevelInfo.ExtraDamageByDot_f * 0.0001f;
                break;
            case AttributeType.selfDotTimes:
                if (skillLevelInfo.CasterDots.Count < skillLevelInfo.showDotParam[0] - 1)
                {
                    CatDebugger.Log(skillLevelInfo.CasterDots + "长度有问题");
                    return 0;
                }
                var buffId12 = skillLevelInfo.CasterDots[skillLevelInfo.showDotParam[0] - 1];
                var buffInfo12 = RefDotInfo.GetRefData(buffId12);
                var buffInfo14 = RefDotType.GetRefdata(buffInfo12.Type);
                value = buffInfo14.Times;
                break;
            case AttributeType.summonLevel:
                // The summon's level equals the skill level.
                value = _level;
                break;
            case AttributeType.summonDuration:
                value = skillLevelInfo.SummonLifeTime / 1000f;
                break;
            case AttributeType.summonAtkCoef:
                // Attack and life coefficients share one formula. Example: coefficient 8000 (0.8),
                // rate 1000 (0.1) and level 3 give 0.8 * 1.2 = 0.96.
                value = skillLevelInfo.SummonCoefficient * 0.0001f *
                        ((_level - 1) * skillLevelInfo.SummonGrowthRate *
                         0.0001f + 1);
                break;
            case AttributeType.summonLifeCoef:
                value = skillLevelInfo.SummonCoefficient * 0.0001f *
                        ((_level - 1) * skillLevelInfo.SummonGrowthRate *
                         0.0001f + 1);
                break;

            // summonAtk has no computation, so it leaves the value at 0.
            case AttributeType.summonAtk:

                break;
            case AttributeType.summonLife:
                // Summon life is the coefficient times the hero's MaxHp, so it depends on the
                // hero's properties having been calculated.
                value = skillLevelInfo.SummonCoefficient * 0.0001f *
                        ((_level - 1) * skillLevelInfo.SummonGrowthRate *
                         0.0001f + 1) * HeroModule.BizHero.GetProperty(_hero_id, ActorPropertyType.MaxHp);

                break;
            case AttributeType.LastTime:
                // Duration in milliseconds becomes seconds.
                value = skillLevelInfo.LastTime / 1000f;
                break;

            default:
                break;
        }
        return value;
    }

    /// <summary>
    /// Parses each config string such as "3:7" into attribute type ids and resolves each one,
    /// giving one value list per string in the same order as the strings.
    /// </summary>
    static List<List<float>> GetAttributeList(int _hero_id, List<string> list, RefSkillLevel skillLevelInfo, int _level)
    {
        var result = new List<List<float>>();

        for (int i = 0; i < list.Count; i++)
        {
            var per = new List<float>();
            var fields = list[i].Split(':');
            foreach (var item in fields)
            {
                // int.Parse throws FormatException on a non-numeric field, so a bad config entry
                // stops the whole description build.
                int value = int.Parse(item);
                var value1 = GetValueWithType(_hero_id, (AttributeType)value, skillLevelInfo, _level);
                per.Add(value1);
            }
            result.Add(per);
        }
        return result;
    }

    /// <summary>
    /// Builds the full localized description for a skill at a level. The format string "SkillDes_"
    /// + id is filled with one rich-text argument per formula.
    /// </summary>
    public static string MakeSkillDescription(int _actorId, int _skillId, int _level)
    {
        var result = string.Empty;
        var data = HeroModule.BizHero.GetBoHeroData(_actorId);
        //data.actived=false时 属性数据无法算出
        if (!data.actived)
        {
            // Property calculation runs first because several attribute types read the hero's
            // attack or max HP.
            HeroModule.BizHero.CalculateProperties(_actorId, true);
        }
        var skillLevelInfo = RefSkillLevel.GetRefData(_skillId);
        var descriptionInfo = RefSkillDes.GetRefData(_skillId);
        // attributeList[i] is read for formula i, so showParam needs at least as many entries as
        // showFormula.
        var attributeList = GetAttributeList(_actorId, descriptionInfo.showParam, skillLevelInfo, _level);
        object[] param = new object[descriptionInfo.showFormula.Count];
        for (int i = 0; i < descriptionInfo.showFormula.Count; i++)
        {
            var value = GetFormula(_actorId, (FormulaType)descriptionInfo.showFormula[i], attributeList[i], skillLevelInfo);
            param[i] = value;
        }
        // Each formula result fills placeholder {i} in the localized template.
        result = string.Format(GameMessage.GetLang("SkillDes_" + _skillId), param);
        return result;
    }

    /// <summary>
    /// Resolves attribute values from _actorId2 but formats formulas with _actorId, and skips the
    /// inactive-hero property calculation done by the other overload.
    /// </summary>
    public static string MakeSkillDescription(int _actorId, int _actorId2, int _skillId, int _level)
    {
        var result = string.Empty;
        var skillLevelInfo = RefSkillLevel.GetRefData(_skillId);
        var descriptionInfo = RefSkillDes.GetRefData(_skillId);
        var attributeList = GetAttributeList(_actorId2, descriptionInfo.showParam, skillLevelInfo, _level);
        object[] param = new object[descriptionInfo.showFormula.Count];
        for (int i = 0; i < descriptionInfo.showFormula.Count; i++)
        {
            var value = GetFormula(_actorId, (FormulaType)descriptionInfo.showFormula[i], attributeList[i], skillLevelInfo);
            param[i] = value;
        }
        result = string.Format(GameMessage.GetLang("SkillDes_" + _skillId), param);
        return result;
    }

    /// <summary>
    /// Returns one raw attribute value, without formula or formatting, for callers that need the
    /// number itself.
    /// </summary>
    public static float MakeSkillValue(int _actorId, int _skillId, int _level, AttributeType attributsType)
    {
        var skillLevelInfo = RefSkillLevel.GetRefData(_skillId);
        var result = GetValueWithType(_actorId, attributsType, skillLevelInfo, _level);
        return result;
    }

    /// <summary>
    /// Joins the localized names of UseList entries with single spaces. For example, three keys
    /// give "A B C". The first entry is read before any count check, so the list needs at least one
    /// entry.
    /// </summary>
    public static string MakeSkillUseDescription(int _skillId)
    {
        var result = string.Empty;
        var skillLevelInfo = RefSkillLevel.GetRefData(_skillId);
        result = GameMessage.GetLang(skillLevelInfo.UseList[0].ToString());
        if (skillLevelInfo.UseList.Count > 1)
        {
            for (int i = 1; i < skillLevelInfo.UseList.Count; i++)
            {
                result = string.Join(" ", result, GameMessage.GetLang(skillLevelInfo.UseList[i].ToString()));
            }
        }

        return result;
    }

    /// <summary>
    /// Slot 0 is the hero's active UGC skill, whose id is built as hero * 100 + 81 (hero 12 gives
    /// 1281). Other slots read the passive config at the hero's UGC level.
    /// </summary>
    public static string MakeUGCSkillUseDescription(int _heroId, int _index)
    {
        var result = string.Empty;
        if (_index == 0)
        {
            result = MakeSkillUseDescription(_heroId * 100 + 81);
        }
        else
        {
            // The level is clamped to at least 1, so a hero with UGC level 0 still gets the
            // level-1 passive row.
            var data = RefUgcPassivitySkill.GetRefdata(_heroId, _index, Mathf.Clamp(QueryUGCSkillLevel(_heroId), 1, QueryUGCSkillMaxLevel()));
            result = GameMessage.GetLang(data.Des);
        }
        return result;
    }

    /// <summary>
    /// Slot 0 delegates to the normal description for the hero's active UGC skill id. Other slots
    /// format the passive template with values from config.
    /// </summary>
    public static string MakeUGCSkillDescription(int _heroId, int _index, int _level)
    {
        var result = string.Empty;
        if (_index == 0)
        {
            var skillData = RefSkill.GetRefData(_heroId * 100 + 81);
            // The level is clamped to 1 through the UGC max before it is passed to the normal
            // description builder.
            result = MakeSkillDescription(_heroId, _heroId * 100 + 81, Mathf.Clamp(_level, 1, QueryUGCSkillMaxLevel()));
        }
        else
        {
            var refUGCPassiveData = RefUgcPassivitySkill.GetRefdata(_heroId, _index, Mathf.Clamp(_level, 1, QueryUGCSkillMaxLevel()));
            // Only as many parameters as both lists cover are built; extra entries in the longer
            // list are ignored.
            var minCount = Mathf.Min(refUGCPassiveData.IsPer.Count, refUGCPassiveData.Value.Count);
            var paramArray = new string[minCount];
            for (var i = 0; i < paramArray.Length; i++)
            {
                // A value is marked as a percent when IsPer is 1. For example, values [15, 3] with
                // IsPer [1, 0] give "15%" and "3".
                paramArray[i] = refUGCPassiveData.IsPer[i] == 1 ? StringUtil.StringBuild(refUGCPassiveData.Value[i], "%") : refUGCPassiveData.Value[i].ToString();
            }
            result = GameMessage.GetLang(refUGCPassiveData.Des, paramArray);
        }
        return result;
    }

    /// <summary>
    /// Slot 0 uses the active skill's name key; other slots use the passive config name at the
    /// hero's clamped UGC level.
    /// </summary>
    public static string MakeUGCSkillName(int _heroId, int _index)
    {
        var result = string.Empty;
        if (_index == 0)
        {
            var skillData = RefSkill.GetRefData(_heroId * 100 + 81);
            result = GameMessage.GetLang(skillData.SkillNameKey);
        }
        else
        {
            var hero = HeroModule.BizHero.GetBoHeroData(_heroId);
            var refUGCPassiveData = RefUgcPassivitySkill.GetRefdata(_heroId, _index, Mathf.Clamp(QueryUGCSkillLevel(_heroId), 1, QueryUGCSkillMaxLevel()));
            result = GameMessage.GetLang(refUGCPassiveData.Name);
        }
        return result;
    }

    /// <summary>
    /// Slot 0 is labeled as the active UGC skill and every other index as passive, without checking
    /// range.
    /// </summary>
    public static string MaskUGCSkillTypeDescription(int _heroId, int _index)
    {
        if (_index == 0)
        {
            return GameMessage.GetLang("ugcInitiativeSkill");
        }
        return GameMessage.GetLang("ugcPassivitySkill");
    }

    /// <summary>
    /// Picks the icon the same way as MakeUGCSkillName picks the name: the active skill id for slot
    /// 0, otherwise the passive config row.
    /// </summary>
    public static string MakeUGCSkillIcon(int _heroId, int _index)
    {
        var result = string.Empty;
        if (_index == 0)
        {
            var skillData = RefSkill.GetRefData(_heroId * 100 + 81);
            result = skillData.Icon;
        }
        else
        {
            var refUGCPassiveData = RefUgcPassivitySkill.GetRefdata(_heroId, _index, Mathf.Clamp(QueryUGCSkillLevel(_heroId), 1, QueryUGCSkillMaxLevel()));
            result = refUGCPassiveData.Icon;
        }
        return result;
    }

    /// <summary>
    /// Looks up the challenge that unlocks the skill's category and formats its name into a tip.
    /// Tip 01 is used for moba and special skills and tip 02 for rage skills; a missing challenge
    /// gives an empty name.
    /// </summary>
    public static string MaskSkillUnLockDescription(int _skillId)
    {
        var result = string.Empty;
        var refSkillData = RefSkillLevel.GetRefData(_skillId);
        RefChallenge chanllengeRef = null;
        switch (refSkillData.Category)
        {
            case SkillCategory.MobaSkill01:
                // The challenge id comes from a general-config key, defaulting to 0 when the key
                // is absent.
                chanllengeRef = RefChallenge.GetRefdata(RefGeneral.GetIntValue("MOBA1SkillUnlock", 0));
                result = GameMessage.GetLang("HeroSkillUnLockTip_01", chanllengeRef != null ? GameMessage.GetLang(chanllengeRef.name) : string.Empty);
                break;
            case SkillCategory.MobaSkill02:
                chanllengeRef = RefChallenge.GetRefdata(RefGeneral.GetIntValue("MOBA2SkillUnlock", 0));
                result = GameMessage.GetLang("HeroSkillUnLockTip_01", chanllengeRef != null ? GameMessage.GetLang(chanllengeRef.name) : string.Empty);
                break;
            case SkillCategory.RageSkill01:
                chanllengeRef = RefChallenge.GetRefdata(RefGeneral.GetIntValue("RageSkill1Unlock", 0));
                result = GameMessage.GetLang("HeroSkillUnLockTip_02", chanllengeRef != null ? GameMessage.GetLang(chanllengeRef.name) : string.Empty);
                break;
            case SkillCategory.RageSkill02:
                chanllengeRef = RefChallenge.GetRefdata(RefGeneral.GetIntValue("RageSkill2Unlock", 0));
                result = GameMessage.GetLang("HeroSkillUnLockTip_02", chanllengeRef != null ? GameMessage.GetLang(chanllengeRef.name) : string.Empty);
                break;
            case SkillCategory.RageSkill03:
                chanllengeRef = RefChallenge.GetRefdata(RefGeneral.GetIntValue("RageSkill3Unlock", 0));
                result = GameMessage.GetLang("HeroSkillUnLockTip_02", chanllengeRef != null ? GameMessage.GetLang(chanllengeRef.name) : string.Empty);
                break;
            case SkillCategory.SpecialSkill:
                chanllengeRef = RefChallenge.GetRefdata(RefGeneral.GetIntValue("SpecialSkillUnlock", 0));
                result = GameMessage.GetLang("HeroSkillUnLockTip_01", chanllengeRef != null ? GameMessage.GetLang(chanllengeRef.name) : string.Empty);
                break;
        }
        return result;
    }

    /// <summary>
    /// Backing field for ActorId, read directly by the upgrade methods and the instance queries.
    /// </summary>
    private int actorId;
    /// <summary>
    /// Handler for the hero subscription: it switches to the new hero, leaves any deformation form,
    /// recomputes whether the hero can deform, then notifies listeners.
    /// </summary>
    void OnCurrentHeroChange(int _actorId)
    {
        ActorId = _actorId;
        behaviorActorId = ActorId;
        var refData = RefActor.GetRefData(_actorId);
        // Any positive deformationActorId enables SwitchSubsidiaryState and GetSwitchIcon for this
        // hero.
        hasSubsidiaryState = refData.deformationActorId > 0;
        inSubsidiaryState = false;
        if (HeroChangeEvent != null)
        {
            HeroChangeEvent();
        }
    }

    /// <summary>
    /// Server reply for the one-key upgrade. Success forwards to the stored UI callback; failure
    /// restores the levels and item counts recorded by StartFakeSkillUp and the fake deductions,
    /// then reports false with a null skill list.
    /// </summary>
    void SkillUpgradeCallBack(bool _ok, SkillTrainData _skillData)
    {
        // Cleared before anything else, so the UI callback can start a new request at once.
        isServerQuerying = false;    
        if (_ok)
        {
            if (skillUpgradeCallBack != null)
            {
                skillUpgradeCallBack(true, skillUpActorRef, upSkillIdRef);
            }
        }
        else
        {
            // The restore is written for skillUpActorRef, the hero the request was made for, even
            // if the current hero changes while a request is pending.
            var heroSkillRef = HeroModule.BizHero.GetHeroSkillTrainData(skillUpActorRef);
            // Each snapshot id is matched to its category and its recorded level is written into
            // the hero's train data; categories without a case are left as they are.
            RefSkillLevel refSkillData = null;
            for(int i=0;i<fakeSkillUpIdList.Count;i++)
            {
                refSkillData = RefSkillLevel.GetRefData(fakeSkillUpIdList[i]);
                switch (refSkillData.Category)
                {
                    case SkillCategory.MobaSkill01:
                        heroSkillRef.mobaLevel01 = fakeSkillUpLevelList[i];
                        break;
                    case SkillCategory.MobaSkill02:
                        heroSkillRef.mobaLevel02 = fakeSkillUpLevelList[i];
                        break;
                    case SkillCategory.RageSkill01:
                        heroSkillRef.rageLevel01 = fakeSkillUpLevelList[i];
                        break;
                    case SkillCategory.RageSkill02:
                        heroSkillRef.rageLevel02 = fakeSkillUpLevelList[i];
                        break;
                    case SkillCategory.RageSkill03:
                        heroSkillRef.rageLevel03 = fakeSkillUpLevelList[i];
                            break;
                    case SkillCategory.SpecialSkill:
                        heroSkillRef.specialLevel = fakeSkillUpLevelList[i];
                        break;
                }
            }
            // Writes the restored levels back through the hero module for the requesting actor.
            HeroModule.BizHero.SetSkillTrainData(skillUpActorRef, heroSkillRef);
            // Each cost item goes back to the quantity recorded the first time it was deducted,
            // undoing every fake deduction since StartFakeSkillUp.
            for (int i = 0; i < fakeSkillUpCostIdRecorder.Count; i++)
            {
                var costItem = RefUniformItem.GetRefdata(fakeSkillUpCostIdRecorder[i]);
                switch (costItem.ItemType)
                {
                    case ItemType.Gold:
                        // Gold and diamond balances are restored through CurrencyMgr, using counts
                        // that were recorded from ItemManager.
                        Singleton<CurrencyMgr>.Instance.GoldCount.Value = fakeSkillUpCostNumRecorder[i];
                        break;
                    case ItemType.Diamond:
                        Singleton<CurrencyMgr>.Instance.DiamondCount.Value = fakeSkillUpCostNumRecorder[i];
                        break;
                    default:
                        Singleton<ItemManager>.Instance.SetOneItem(fakeSkillUpCostIdRecorder[i], fakeSkillUpCostNumRecorder[i]);
                        break;
                }
            }

            // On failure the UI receives false and a null list, so callers must not assume the
            // skill list is present.
            if (skillUpgradeCallBack != null)
            {
                skillUpgradeCallBack(false, skillUpActorRef, null);
            }
        }
    }

    /// <summary>
    /// After a reconnect the pending reply may never arrive, so the busy flag is cleared to allow
    /// new requests.
    /// </summary>
    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
        isServerQuerying = false;
    }
}
