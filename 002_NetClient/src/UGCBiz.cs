/*
 * Holds the editing state for a player's attack and defense loadouts: cards and global skills in
 * use, what is still available, the selected and edited items, traps, and opponent data. The
 * constructor copies the in-use id lists out of the injected map data and subscribes to opponent
 * changes. It also registers itself as the static current instance and builds the map view on a
 * scene object found by name. Edits go to the map data first, and the local reactive collections
 * change only when it accepts them. Availability lists are the player's active items minus those
 * in use for the current mode. Card replacement checks compare the cost increase with the budget
 * left under a limit taken from the float island building's level.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// Picks which loadout the card methods act on.
/// </summary>
public enum UGCCardSettingMode {
    UGCCardSettingAtk,
    UGCCardSettingDef,
    UGCCardSettingCount
}
public class UGCBiz : CatBizBase {
    public bool alreadyInEditState;

    private IUGCMapInterface mUGCData;

    /// <summary>
    /// Defense cards in use, in slot order. Switching addresses slots by index, and ids not greater
    /// than 0 are skipped when summing cost.
    /// </summary>
    public ReactiveCollection<int> mDefInUsedCardIds = new ReactiveCollection<int>();

    public ReactiveProperty<List<int>> mDefAvaliableCardIds = new ReactiveProperty<List<int>>();

    public ReactiveProperty<UGCItem> mCurSelectedUGCItem = new ReactiveProperty<UGCItem>();

    public ReactiveProperty<UGCItem> mCurEditUGCItem = new ReactiveProperty<UGCItem>();

    public ReactiveProperty<int> mCloudNum = new ReactiveProperty<int>();

    /// <summary>
    /// Selected trap item id, -1 until SetCurSelectedTrap is called. GetCurSelectedTrap returns
    /// null while no active trap carries this id.
    /// </summary>
    public ReactiveProperty<int> mCurSelectedTrap = new ReactiveProperty<int>(-1);

    public ReactiveProperty<List<int>> mAtkAvaliableCardIds = new ReactiveProperty<List<int>>();

    public ReactiveCollection<int> mAtkInUsedCardIds = new ReactiveCollection<int>();

    public ReactiveProperty<List<int>> mAtkAvaliableSkillIds = new ReactiveProperty<List<int>>();

    public ReactiveCollection<int> mAtkInUsedSkillIds = new ReactiveCollection<int>();

    public ReactiveProperty<List<int>> mOpponentCardList = new ReactiveProperty<List<int>>();

    public ReactiveProperty<List<UGCGridSerilizeData>> mOpponentUGCGridSerilizeData =
        new ReactiveProperty<List<UGCGridSerilizeData>>();

    public ReactiveProperty<List<UGCSceneOpponentInfo>> mUGCSceneOpponentInfoList =
        new ReactiveProperty<List<UGCSceneOpponentInfo>>();

    public ReactiveProperty<UGC_BUILDING_TYPE> mCurSelectedTrapType =
        new ReactiveProperty<UGC_BUILDING_TYPE>(UGC_BUILDING_TYPE.TYPE_NONE);

    private Vector3 mDefaultPos = Vector3.zero;

    private GameObject __goUGCStatic;

    private UGCTrapType mUGCTrapType;

    /// <summary>
    /// Starts as attack, the enum's first value, until SetCurMode is called.
    /// </summary>
    private UGCCardSettingMode mCurMode;

    private BoUGCItem mBoUGCItem;

    public UGCBiz(IUGCMapInterface ugcData) {
        // Registers this instance as the static current one, so the most recently constructed
        // instance is the one returned.
        UGCBiz.Currunt = this;
        this.mUGCData = ugcData;
        // The in-use lists are copied into the reactive collections once; after this they change
        // only through the switch methods below.
        List<int> atkInUsedCardIdList = this.mUGCData.GetAtkInUsedCardIdList();
        for (int i = 0; i < atkInUsedCardIdList.Count; i++) {
            this.mAtkInUsedCardIds.Add(atkInUsedCardIdList[i]);
        }
        List<int> atkInUsedSkillIdList = this.mUGCData.GetAtkInUsedSkillIdList();
        for (int j = 0; j < atkInUsedSkillIdList.Count; j++) {
            this.mAtkInUsedSkillIds.Add(atkInUsedSkillIdList[j]);
        }
        List<int> defInUsedCardIdList = this.mUGCData.GetDefInUsedCardIdList();
        for (int k = 0; k < defInUsedCardIdList.Count; k++) {
            this.mDefInUsedCardIds.Add(defInUsedCardIdList[k]);
        }
        // OnDispose removes these handlers by passing new delegates to the same methods. C#
        // delegate equality treats those as the same handlers.
        this.mUGCData.SubscribeCurOpponentDefCardIdListChange(new OnIdsChange(this.OnOpponentCardListChange));
        this.mUGCData.SubscribeUGCSceneOpponentInfoListChange
            (new OnUGCOpponentListChange(this.OnSceneOpponentListChange));
        this.mBoUGCItem = this.mUGCData.GetBoUGCItem(BoUGCItemType.ME);
        // The scene object is looked up by name only if it is not already held; a missing object
        // is logged.
        if (this.__goUGCStatic == null) {
            this.__goUGCStatic = GameObject.Find("UGC_Static");
            if (this.__goUGCStatic == null) {
                CatDebugger.LogError("do not find UGC_Static");
            }
        }
        // The view component is added only if it is absent. It then builds the map from this
        // instance, so the in-use lists and the item holder must already be set above.
        UGCView uGCView = UGUITool.AddMissingComponent<UGCView>(this.__goUGCStatic);
        uGCView.BuildUGCMap(this);
    }

    public static UGCBiz Currunt {
        get;
        set;
    }

    /// <summary>
    /// Removes both opponent subscriptions added in the constructor, so the map data stops calling
    /// into this instance.
    /// </summary>
    protected override void OnDispose() {
        this.mUGCData.RemoveSubscribeCurOpponentDefCardIdListChange(new OnIdsChange(this.OnOpponentCardListChange));
        this.mUGCData.RemoveSubscribeUGCSceneOpponentInfoListChange(new OnUGCOpponentListChange
                                                                        (this.OnSceneOpponentListChange));
    }

    public BoUGCItem GetBoUGCItem() {
        return this.mBoUGCItem;
    }

    /// <summary>
    /// Returns a snapshot of the defense ids; later edits do not change the returned list.
    /// </summary>
    public List<int> GetInUsedCardIds() {
        List<int> list = new List<int>();
        for (int i = 0; i < this.mDefInUsedCardIds.Count; i++) {
            list.Add(this.mDefInUsedCardIds[i]);
        }
        return list;
    }

    /// <summary>
    /// Starts from the player's active cards and drops any id found in the current mode's in-use
    /// list. Attack mode checks the attack list, any other mode the defense list. Example: active
    /// cards 3, 5 and 8 with defense in use 5 give 3 and 8, in active-card order.
    /// </summary>
    public List<int> GetAvaliableCardIds() {
        List<UGCItemCard> allCard = this.mBoUGCItem.GetAllCard(UGCItemSelectType.OnlyActive);
        ReactiveCollection<int> reactiveCollection;
        if (this.mCurMode == UGCCardSettingMode.UGCCardSettingAtk) {
            reactiveCollection = this.mAtkInUsedCardIds;
        } else {
            reactiveCollection = this.mDefInUsedCardIds;
        }
        List<int> list = new List<int>();
        for (int i = 0; i < allCard.Count; i++) {
            int itemId = allCard[i].GetItemId();
            int usedIndex = reactiveCollection.IndexOf(itemId);
            if (usedIndex == -1) {
                list.Add(itemId);
            }
        }
        return list;
    }

    /// <summary>
    /// Narrows the available ids for the current mode to cards whose reference data has the given
    /// monster type.
    /// </summary>
    public List<int> GetAvaliableCardIdsByType(MonType type) {
        List<int> list = new List<int>();
        List<int> avaliableCardIds = this.GetAvaliableCardIds();
        for (int i = 0; i < avaliableCardIds.Count; i++) {
            UGCItemCard cardById = this.mBoUGCItem.GetCardById(avaliableCardIds[i]);
            RefMosterCard refData = cardById.GetRefData();
            if (refData.monType == type) {
                list.Add(avaliableCardIds[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// A swap that does not raise cost is always allowed. Otherwise the budget left under the limit
    /// must cover the increase. That budget is the first cost limit for the float island's current
    /// level minus the defense total, and the total includes the old card. Example: limit 14, total
    /// 10, old cost 2, new cost 5 gives 4 &gt;= 3, so it is allowed; a new cost of 7 needs 5, so it
    /// is refused.
    /// </summary>
    public bool CheckDefCardReplacable(int _old, int _new) {
        bool canReplace = false;
        UGCItemCard oldCard = this.mBoUGCItem.GetCardById(_old);
        UGCItemCard newCard = this.mBoUGCItem.GetCardById(_new);
        int iCost = oldCard.GetRefData().cardRound;
        int iNewCost = newCard.GetRefData().cardRound;
        if (iNewCost <= iCost) {
            canReplace = true;
        } else {
            int defCardTotalCost = this.GetDefCardTotalCost();
            IBuildingData buildingData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>().
                                                                  GetBuildingData(BuildingType.FloatIsland);
            int value = buildingData.Level.Value;
            RefFloatIslandRank refData = RefFloatIslandRank.GetRefData(value);
            int cardCostLimit = refData.cardCostLimit[0];
            if (cardCostLimit - defCardTotalCost >= iNewCost - iCost) {
                canReplace = true;
            } else {
                canReplace = false;
            }
        }
        return canReplace;
    }

    /// <summary>
    /// Same rule as the defense check, measured against the attack loadout's total cost.
    /// </summary>
    public bool CheckAtkCardReplacable(int _old, int _new) {
        bool canReplace = false;
        UGCItemCard oldCard = this.mBoUGCItem.GetCardById(_old);
        UGCItemCard newCard = this.mBoUGCItem.GetCardById(_new);
        int iCost = oldCard.GetRefData().cardRound;
        int iNewCost = newCard.GetRefData().cardRound;
        if (iNewCost <= iCost) {
            canReplace = true;
        } else {
            int atkCardTotalCost = this.GetAtkCardTotalCost();
            IBuildingData buildingData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>().
                                                                  GetBuildingData(BuildingType.FloatIsland);
            int value = buildingData.Level.Value;
            RefFloatIslandRank refData = RefFloatIslandRank.GetRefData(value);
            int cardCostLimit = refData.cardCostLimit[0];
            if (cardCostLimit - atkCardTotalCost >= iNewCost - iCost) {
                canReplace = true;
            } else {
                canReplace = false;
            }
        }
        return canReplace;
    }

    /// <summary>
    /// The map data decides whether the switch is accepted, and only then is the local slot at
    /// index overwritten. The mode's available list is rebuilt either way. Each rebuild assigns a
    /// new list instance, so its observers are notified.
    /// </summary>
    public void SwitchCardId(int _old, int _new, int index) {
        if (this.mCurMode == UGCCardSettingMode.UGCCardSettingDef) {
            if (this.mUGCData.DefSwitchCard(_old, _new, index)) {
                this.mDefInUsedCardIds[index] = _new;
            }
        } else if (this.mUGCData.AtkSwitchCard(_old, _new, index)) {
            this.mAtkInUsedCardIds[index] = _new;
        }
        if (this.mCurMode == UGCCardSettingMode.UGCCardSettingDef) {
            this.mDefAvaliableCardIds.Value = this.GetAvaliableCardIds();
        } else {
            this.mAtkAvaliableCardIds.Value = this.GetAvaliableCardIds();
        }
    }

    public void SetCurSelectedUGCItem(UGCItem ugcItem) {
        this.mCurSelectedUGCItem.Value = ugcItem;
    }

    public UGCItem GetCurSelectedUGCItem() {
        return this.mCurSelectedUGCItem.Value;
    }

    public void SetCurEditId(UGCItem ugcItem) {
        this.mCurEditUGCItem.Value = ugcItem;
    }

    public UGCItem GetCurEditUGCItem() {
        return this.mCurEditUGCItem.Value;
    }

    /// <summary>
    /// Follows the same accept-then-apply pattern as card switching, for attack skills only. The
    /// available list is rebuilt only when the switch succeeds, and the default index 0 targets the
    /// first skill slot.
    /// </summary>
    public void SwitchSkillId(int oldInUsedId, int avaliableId, int index = 0) {
        bool switched = this.mUGCData.AtkSwitchSkill(oldInUsedId, avaliableId, index);
        if (switched) {
            this.mAtkInUsedSkillIds[index] = avaliableId;
            this.mAtkAvaliableSkillIds.Value = this.GetAtkAvaliableSkillList();
        }
    }

    public List<int> GetAtkInUsedSkillList() {
        List<int> list = new List<int>();
        for (int i = 0; i < this.mAtkInUsedSkillIds.Count; i++) {
            list.Add(this.mAtkInUsedSkillIds[i]);
        }
        return list;
    }

    /// <summary>
    /// Active global skills minus those in the attack in-use list, whatever the current mode.
    /// </summary>
    public List<int> GetAtkAvaliableSkillList() {
        List<UGCItemGlobalSkill> allSkill = this.mBoUGCItem.GetAllGlobalSkill(UGCItemSelectType.OnlyActive);
        ReactiveCollection<int> inUsedSkillIds = this.mAtkInUsedSkillIds;
        List<int> list = new List<int>();
        for (int i = 0; i < allSkill.Count; i++) {
            int itemId = allSkill[i].GetItemId();
            if (inUsedSkillIds.IndexOf(itemId) == -1) {
                list.Add(itemId);
            }
        }
        return list;
    }

    public void SetCurSelectedTrap(int trap) {
        this.mCurSelectedTrap.Value = trap;
    }

    /// <summary>
    /// Searches the active traps in order and returns the first with the selected id, or null when
    /// none matches.
    /// </summary>
    public UGCItemTrap GetCurSelectedTrap() {
        List<UGCItemTrap> allTrap = this.mBoUGCItem.GetAllTrap(UGCItemSelectType.OnlyActive);
        UGCItemTrap selectedTrap = null;
        for (int i = 0; i < allTrap.Count; i++) {
            if (allTrap[i].GetItemId() == this.mCurSelectedTrap.Value) {
                selectedTrap = allTrap[i];
                break;
            }
        }
        return selectedTrap;
    }

    public void SetUGCTrapDefaultWorldPos(Vector3 defaultPos) {
        this.mDefaultPos = defaultPos;
    }

    public UGCCardSettingMode GetCurMode() {
        return this.mCurMode;
    }

    public void SetCurMode(UGCCardSettingMode mode) {
        this.mCurMode = mode;
    }

    /// <summary>
    /// Assigning an empty list first forces a notification even when the same list instance arrives
    /// again, because ReactiveProperty skips a value equal to its current one. Observers therefore
    /// see an empty list just before the real one.
    /// </summary>
    public void OnOpponentCardListChange(List<int> opponentCardList) {
        this.mOpponentCardList.Value = new List<int>();
        this.mOpponentCardList.Value = opponentCardList;
    }

    /// <summary>
    /// Same two-step assignment, so repeated updates with one list instance still notify.
    /// </summary>
    public void OnOpponentUGCGridSerilizaDataChange(List<UGCGridSerilizeData> serilizeData) {
        this.mOpponentUGCGridSerilizeData.Value = new List<UGCGridSerilizeData>();
        this.mOpponentUGCGridSerilizeData.Value = serilizeData;
    }

    public List<UGCItemTrap> GetTrapItemList() {
        return this.mBoUGCItem.GetAllTrap(UGCItemSelectType.OnlyActive);
    }

    public void SaveDefenderFormToServer(Action callback) {
        this.mUGCData.SetMyDefenderFormToServer(callback);
    }

    public UGCSceneOpponentInfo GetCurUGCSceneOppInfo() {
        return this.mUGCData.GetCurUGCSceneOpponentInfo();
    }

    public UGCSceneOpponentInfo GetTestUGCSceneOppInfo() {
        return this.mUGCData.GetTestUGCSceneOpponentInfo();
    }

    public List<UGCGridSerilizeData> GetCurOpponentDefSeriliazeDataList() {
        return this.mUGCData.GetCurOpponentDefSeriliazeDataList();
    }

    public int GetCurrentTrapCost() {
        return this.mUGCData.GetCurrentTrapCost();
    }

    /// <summary>
    /// Sums reference-data cost over defense ids greater than 0; other ids add nothing. Example:
    /// in-use ids 12, 0 and 7 with costs 3 and 4 total 7.
    /// </summary>
    public int GetDefCardTotalCost() {
        int totalCost = 0;
        foreach (int cardId in this.mDefInUsedCardIds) {
            if (cardId > 0) {
                UGCItemCard card = this.mBoUGCItem.GetCardById(cardId);
                RefMosterCard refData = card.GetRefData();
                totalCost += refData.cardRound;
            }
        }
        return totalCost;
    }

    /// <summary>
    /// Attack counterpart of the defense total, with the same rule for ids not greater than 0.
    /// </summary>
    public int GetAtkCardTotalCost() {
        int totalCost = 0;
        foreach (int cardId in this.mAtkInUsedCardIds) {
            if (cardId > 0) {
                UGCItemCard card = this.mBoUGCItem.GetCardById(cardId);
                RefMosterCard refData = card.GetRefData();
                totalCost += refData.cardRound;
            }
        }
        return totalCost;
    }

    public bool IsDefFormDirty() {
        return this.mUGCData.IsDefFormDirty();
    }

    /// <summary>
    /// Returns a snapshot of the attack card ids, detached from later edits.
    /// </summary>
    public List<int> GetAtkInUsedCardIds() {
        List<int> list = new List<int>();
        for (int i = 0; i < this.mAtkInUsedCardIds.Count; i++) {
            list.Add(this.mAtkInUsedCardIds[i]);
        }
        return list;
    }

    public void SetCurSelectedTrapType(UGC_BUILDING_TYPE type) {
        this.mCurSelectedTrapType.Value = type;
    }

    /// <summary>
    /// Same two-step assignment as the other opponent handlers, so a reused list still notifies.
    /// </summary>
    private void OnSceneOpponentListChange(List<UGCSceneOpponentInfo> list) {
        this.mUGCSceneOpponentInfoList.Value = new List<UGCSceneOpponentInfo>();
        this.mUGCSceneOpponentInfoList.Value = list;
    }
}
