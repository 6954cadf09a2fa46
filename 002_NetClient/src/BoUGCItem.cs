/*
 * Tracks one player's cards, global skills and traps, keeps two score totals from them, and drives
 * score-level upgrades through the server. The constructor builds one item object per configured
 * id and subscribes to each item's score. Any score change then recomputes mCurCardScore (cards
 * plus global skills) or mCurTrapScore (traps) from every active item. Server data arrives through
 * the InitPlayer*Set methods, which only touch ids the constructor created, so the constructor
 * must receive the full id lists first. Upgrade requests check the level cap, the score and the
 * currency locally, then send a request whose reply sets the level and completes a stored one-shot
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetClient;
using UniRx;

public class BoUGCItem
{
    /// <summary>
    /// Result handler for the card-score upgrade in flight. Every handled outcome calls it once and
    /// then clears it, and a second UpgradeCardScore call before the reply replaces it.
    /// </summary>
    private Action<bool> upgradeCardScoreCallBack;
    private Action<bool> upgradeTrapScoreCallBack;
    /// <summary>
    /// Sum of mItemScore over active cards and active global skills, rebuilt by
    /// RefreshCurCardScore; subscribers hear about each change of the total.
    /// </summary>
    public ReactiveProperty<int> mCurCardScore = new ReactiveProperty<int>();
    /// <summary>
    /// Card score level, starting at 0 and set by SetCardScoreLevel or a successful server reply;
    /// for the local player each change also feeds the hero rate calculation.
    /// </summary>
    public ReactiveProperty<int> mCardScoreLevel = new ReactiveProperty<int>(0);
    public ReactiveProperty<int> mCurTrapScore = new ReactiveProperty<int>();
    public ReactiveProperty<int> mTrapScoreLevel = new ReactiveProperty<int>(0);

    /// <summary>
    /// Keyed by configured id. Entries exist only for ids passed to the constructor, so every
    /// lookup below fails for any other id.
    /// </summary>
    private Dictionary<int, UGCItemCard> mUGCItemCardDict = new Dictionary<int, UGCItemCard>();
    private Dictionary<int, UGCItemGlobalSkill> mUGCItemGlobalSkillDict = new Dictionary<int, UGCItemGlobalSkill>();
    private Dictionary<int, UGCItemTrap> mUGCItemTrapDict = new Dictionary<int, UGCItemTrap>();
    /// <summary>
    /// Holds every subscription this object opens: item scores, score levels and the building
    /// level.
    /// </summary>
    private List<IDisposable> subscribe = new List<IDisposable>();

    public BoUGCItem(List<int> cardIdList, List<int> globalSkillIdList, List<int> trapIdList, bool isMyself)
    {
        // A duplicate id is logged and skipped, so its first occurrence wins; each item is built
        // with the fixed arguments 1 and 0.
        for (int i = 0, count = cardIdList.Count; i < count; ++i)
        {
            int cardId = cardIdList[i];
            UGCItemCard ugcItemCard = new UGCItemCard(cardId, 1, 0);
            if (mUGCItemCardDict.ContainsKey(cardId))
            {
                CatDebugger.LogError(string.Format("卡牌Id = {0} 重复", cardId));
            }
            else
            {
                mUGCItemCardDict.Add(cardId, ugcItemCard);
                // UniRx ReactiveProperty emits its current value on subscribe, so
                // RefreshCurCardScore already runs once per added card during construction; the
                // emitted x is ignored because the whole total is rebuilt.
                subscribe.Add(ugcItemCard.mItemScore.Subscribe(x => { RefreshCurCardScore(x); }));
            }
        }
        for (int i = 0, count = globalSkillIdList.Count; i < count; ++i)
        {
            int skillId = globalSkillIdList[i];
            UGCItemGlobalSkill ugcItemGlobalSkill = new UGCItemGlobalSkill(skillId, 1, 0);
            if (mUGCItemGlobalSkillDict.ContainsKey(skillId))
            {
                CatDebugger.LogError(string.Format("全局技能id = {0} 重复", skillId));
            }
            else
            {
                mUGCItemGlobalSkillDict.Add(skillId, ugcItemGlobalSkill);
                // Global skills feed the card total, not a total of their own.
                subscribe.Add(ugcItemGlobalSkill.mItemScore.Subscribe(x => { RefreshCurCardScore(x); }));
            }
        }
        for (int i = 0, count = trapIdList.Count; i < count; ++i)
        {
            int trapId = trapIdList[i];
            UGCItemTrap ugcItemTrap = new UGCItemTrap(trapId, 1, 0);
            if (mUGCItemTrapDict.ContainsKey(trapId))
            {
                CatDebugger.LogError(string.Format("陷阱id = {0} 重复", trapId));
            }
            else
            {
                // Traps whose reference data has setNum zero or less are left out entirely. Later
                // server data, lookups and unlocks for that id then find nothing.
                if (ugcItemTrap.GetRefData().setNum <= 0)
                    continue;
                
                mUGCItemTrapDict.Add(trapId, ugcItemTrap);
                subscribe.Add(ugcItemTrap.mItemScore.Subscribe(x => { RefreshCurTrapScore(x); }));
            }
        }
        // Only the local player's object pushes score levels into the hero calculations; the
        // subscriptions fire at once, so each calculation first runs with level 0.
        if (isMyself)
        {
            subscribe.Add(mCardScoreLevel.Subscribe(x => { OnCardScoreLevelChange(x); }));
            subscribe.Add(mTrapScoreLevel.Subscribe(x => { OnTrapScoreLevelChange(x); }));
        }
    }

    /// <summary>
    /// Applies the server's card records, adding fragments before setting the level. Records for
    /// ids the constructor did not create are skipped without a log, unlike skills and traps.
    /// </summary>
    public void InitPlayerCardSet(List<UgcMobCardSet> cardSet)
    {
        if (cardSet == null)
        {
            CatDebugger.LogError("cardSet = null");

            return;
        }
        for (int i = 0, count = cardSet.Count; i < count; ++i)
        {
            UgcMobCardSet serverCardSet = cardSet[i];
            int cardId = serverCardSet._id;
            int cardLevel = serverCardSet._level;
            int fragments = serverCardSet._fragments;

            if (!mUGCItemCardDict.ContainsKey(cardId))
                continue;
            UGCItemCard ugcItemCard = mUGCItemCardDict[cardId];
            ugcItemCard.AddFragment(fragments);
            ugcItemCard.SetItemLevel(cardLevel);
        }
    }
    /// <summary>
    /// Same order as for cards: add fragments, then set the level; unknown ids are logged and
    /// skipped.
    /// </summary>
    public void InitPlayerGlobalSkillSet(List<UgcMapSkillSet> skillSet)
    {
        if (skillSet == null)
        {
            CatDebugger.LogError("skillSet = null");

            return;
        }
        for (int i = 0, count = skillSet.Count; i < count; ++i)
        {
            UgcMapSkillSet serverSkillSet = skillSet[i];
            int skillId = serverSkillSet._id;
            int skillLevel = serverSkillSet._level;
            int fragments = serverSkillSet._fragments;
            if (!mUGCItemGlobalSkillDict.ContainsKey(skillId))
            {
                CatDebugger.LogError(string.Format("客户端全局技能配置找不到skillId = {0}", skillId));
                continue;
            }

            UGCItemGlobalSkill ugcItemSkill = mUGCItemGlobalSkillDict[skillId];
            ugcItemSkill.AddFragment(fragments);
            ugcItemSkill.SetItemLevel(skillLevel);
        }
    }
    /// <summary>
    /// Traps get AddFragment(0) instead of a server fragment count before their level is set. After
    /// the records, this subscribes to the FloatIsland building level. Its immediate emission
    /// grants the unlocks for every rank up to the current level, and later level rises grant the
    /// newly covered ranks.
    /// </summary>
    public void InitPlayerTrapSet(List<UgcUnitSet> trapSet)
    {
        if (trapSet == null)
        {
            CatDebugger.LogError("trapSet = null");

            return;
        }
        for (int i = 0, count = trapSet.Count; i < count; ++i)
        {
            UgcUnitSet serverTrapSet = trapSet[i];
            int trapId = serverTrapSet._id;
            int trapLevel = serverTrapSet._level;
            if (!mUGCItemTrapDict.ContainsKey(trapId))
            {
                CatDebugger.LogError(string.Format("客户端陷阱配置表找不到trapClass = {0}", trapId));
                continue;
            }

            UGCItemTrap ugcItemTrap = mUGCItemTrapDict[trapId];
            ugcItemTrap.AddFragment(0);
            ugcItemTrap.SetItemLevel(trapLevel);
        }

        IMainCityData mainCityData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
        BuildingData b = mainCityData.GetBuildingData(BuildingType.FloatIsland);
        subscribe.Add(b.Level.Subscribe(x => { OnCityBuildingDockLevelChange(x); }));
    }

    /// <summary>
    /// Adds cardNum fragments to a configured card; an unknown id is logged and ignored.
    /// </summary>
    public void AddUGCItemCard(int cardId, int cardNum)
    {
        if (!mUGCItemCardDict.ContainsKey(cardId))
        {
            CatDebugger.LogError(string.Format("没有配置cardId = {0}", cardId));
            return;
        }

        UGCItemCard ugcItemCard = mUGCItemCardDict[cardId];
        ugcItemCard.AddFragment(cardNum);
    }
    public void AddUGCItemGlobalSkill(int skillId, int fragmentCount)
    {
        if (!mUGCItemGlobalSkillDict.ContainsKey(skillId))
        {
            CatDebugger.LogError(string.Format("没有配置skillId = {0}", skillId));

            return;
        }
        UGCItemGlobalSkill ugcMap = mUGCItemGlobalSkillDict[skillId];
        ugcMap.AddFragment(fragmentCount);
    }
    /// <summary>
    /// Unlike cards and skills, a trap takes exactly one fragment, and only while it is not yet
    /// active; an already active trap is logged and left unchanged.
    /// </summary>
    public void AddUGCItemTrap(int trapId)
    {
        if (!mUGCItemTrapDict.ContainsKey(trapId))
        {
            CatDebugger.LogError(string.Format("没有配置trapClass = {0}", trapId));
            return;
        }
        UGCItemTrap ugcItemTrap = mUGCItemTrapDict[trapId];
        if (ugcItemTrap.IsActive())
        {
            CatDebugger.LogError(string.Format("已经拥有陷阱trapClass = {0}", trapId));
            return;
        }
        ugcItemTrap.AddFragment(1);
    }
    /// <summary>
    /// Returns a new list, so callers can change it without touching the dictionary. OnlyActive and
    /// OnlyInActive filter on IsActive(), and the order follows dictionary enumeration.
    /// </summary>
    public List<UGCItemCard> GetAllCard(UGCItemSelectType selectedType = UGCItemSelectType.All)
    {
        List<UGCItemCard> allCardList = new List<UGCItemCard>(mUGCItemCardDict.Values);
        if (selectedType == UGCItemSelectType.All)
            return allCardList;
        List<UGCItemCard> filterCardList = new List<UGCItemCard>();
        for (int i = 0, count = allCardList.Count; i < count;++i )
        {
            UGCItemCard itemCard = allCardList[i];
            if(selectedType == UGCItemSelectType.OnlyActive && itemCard.IsActive())
            {
                filterCardList.Add(itemCard);
            }
            else if(selectedType == UGCItemSelectType.OnlyInActive && !itemCard.IsActive())
            {
                filterCardList.Add(itemCard);
            }
        }
        return filterCardList;
    }
    public List<UGCItemGlobalSkill> GetAllGlobalSkill(UGCItemSelectType selectedType = UGCItemSelectType.All)
    {
        List<UGCItemGlobalSkill> allSkillList = new List<UGCItemGlobalSkill>(mUGCItemGlobalSkillDict.Values);
        if (selectedType == UGCItemSelectType.All)
            return allSkillList;
        List<UGCItemGlobalSkill> filterSkillList = new List<UGCItemGlobalSkill>();
        for (int i = 0, count = allSkillList.Count; i < count; ++i)
        {
            UGCItemGlobalSkill itemSkill = allSkillList[i];
            if (selectedType == UGCItemSelectType.OnlyActive && itemSkill.IsActive())
            {
                filterSkillList.Add(itemSkill);
            }
            else if (selectedType == UGCItemSelectType.OnlyInActive && !itemSkill.IsActive())
            {
                filterSkillList.Add(itemSkill);
            }
        }
        return filterSkillList;
    }
    public List<UGCItemTrap> GetAllTrap(UGCItemSelectType selectedType = UGCItemSelectType.All)
    {
        List<UGCItemTrap> allTrapList = new List<UGCItemTrap>(mUGCItemTrapDict.Values);
        if (selectedType == UGCItemSelectType.All)
            return allTrapList;
        List<UGCItemTrap> filterTrapList = new List<UGCItemTrap>();
        for (int i = 0, count = allTrapList.Count; i < count; ++i)
        {
            UGCItemTrap itemTrap = allTrapList[i];
            if (selectedType == UGCItemSelectType.OnlyActive && itemTrap.IsActive())
            {
                filterTrapList.Add(itemTrap);
            }
            else if (selectedType == UGCItemSelectType.OnlyInActive && !itemTrap.IsActive())
            {
                filterTrapList.Add(itemTrap);
            }
        }
        return filterTrapList;
    }
    /// <summary>
    /// Returns null for an id the constructor did not build; for traps this includes ids dropped
    /// for setNum.
    /// </summary>
    public UGCItemCard GetCardById(int cardId)
    {
        if (!mUGCItemCardDict.ContainsKey(cardId))
            return null;
        return mUGCItemCardDict[cardId];
    }
    public UGCItemGlobalSkill GetGlobalSkillById(int globalSkillId)
    {
        if (!mUGCItemGlobalSkillDict.ContainsKey(globalSkillId))
            return null;

        return mUGCItemGlobalSkillDict[globalSkillId];
    }
    public UGCItemTrap GetTrapById(int trapId)
    {
        if (!mUGCItemTrapDict.ContainsKey(trapId))
            return null;
        return mUGCItemTrapDict[trapId];
    }
    /// <summary>
    /// The checks run in order: the UGCTotalScoreMaxLevel cap, then the PointNeed of the rate
    /// record for the current level against mCurCardScore, then the cost item count. The first
    /// failing check reports false and stops. Only when all pass is the request sent, and the
    /// callback then waits for OnRecv_UpgradeCardScore.
    /// </summary>
    public void UpgradeCardScore(Action<bool> _callBack)
    {
        upgradeCardScoreCallBack = _callBack;

        int maxLevel = RefGeneral.GetIntValue("UGCTotalScoreMaxLevel", 0);
        if (mCardScoreLevel.Value >= maxLevel)
        {
            CatDebugger.Log("卡牌评分已达到最大等级");

            if (upgradeCardScoreCallBack != null)
            {
                upgradeCardScoreCallBack(false);
                upgradeCardScoreCallBack = null;
            }
            return;
        }
        // Example: at level 3 the (Card, 3) record supplies PointNeed; with mCurCardScore 120 and
        // PointNeed 150 the upgrade stops here.
        RefUGCRate refUGCRate = RefUGCRate.GetRefData(UGCTotalScoreType.Card, mCardScoreLevel.Value);
        if (mCurCardScore.Value < refUGCRate.PointNeed)
        {
            CatDebugger.Log("评分未达到可升级评分");

            if (upgradeCardScoreCallBack != null)
            {
                upgradeCardScoreCallBack(false);
                upgradeCardScoreCallBack = null;
            }
            return;
        }
        int costCurrency = refUGCRate.CostNum;
        int haveCurrency = Singleton<ItemManager>.Instance.GetItemNum(refUGCRate.CostId);
        if (costCurrency > haveCurrency)
        {
            // When the cost item falls short, a confirm box appears with one action that does
            // nothing and one that opens ResourcePurchaseWin. The callback still reports false at
            // once, without waiting for the box.
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("GoldPurchaseTip"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), () =>
            {

            },
                () =>
                {
                    IShopData shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
                    ItemPurchaseBiz itemPurchaseBiz = new ItemPurchaseBiz(shopData, 4004);
                    Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", itemPurchaseBiz);
                });

            CatDebugger.Log("货币数量不足, 资源Id = " + refUGCRate.CostId);

            if (upgradeCardScoreCallBack != null)
            {
                upgradeCardScoreCallBack(false);
                upgradeCardScoreCallBack = null;
            }
            return;
        }
        ProtoSender.Send_UgcUpgradeCardScoreLevel(OnRecv_UpgradeCardScore);
    }
    /// <summary>
    /// Mirrors UpgradeCardScore for traps, using the Trap rate records, mCurTrapScore and
    /// upgradeTrapScoreCallBack.
    /// </summary>
    public void UpgradeTrapScore(Action<bool> _callBack)
    {
        upgradeTrapScoreCallBack = _callBack;

        int maxLevel = RefGeneral.GetIntValue("UGCTotalScoreMaxLevel", 0);
        if (mTrapScoreLevel.Value >= maxLevel)
        {
            CatDebugger.Log("陷阱评分已达到最大等级");

            if (upgradeTrapScoreCallBack != null)
            {
                upgradeTrapScoreCallBack(false);
                upgradeTrapScoreCallBack = null;
            }
            return;
        }

        RefUGCRate refUGCRate = RefUGCRate.GetRefData(UGCTotalScoreType.Trap, mTrapScoreLevel.Value);
        if (mCurTrapScore.Value < refUGCRate.PointNeed)
        {
            CatDebugger.Log("评分未达到可升级评分");

            if (upgradeTrapScoreCallBack != null)
            {
                upgradeTrapScoreCallBack(false);
                upgradeTrapScoreCallBack = null;
            }
            return;
        }
        int costCurrency = refUGCRate.CostNum;
        int haveCurrency = Singleton<ItemManager>.Instance.GetItemNum(refUGCRate.CostId);
        if (costCurrency > haveCurrency)
        {
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("GoldPurchaseTip"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), () =>
            {

            },
                () =>
                {
                    IShopData shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
                    ItemPurchaseBiz itemPurchaseBiz = new ItemPurchaseBiz(shopData, 4004);
                    Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", itemPurchaseBiz);
                });

            CatDebugger.Log("货币数量不足, 资源Id = " + refUGCRate.CostId);

            if (upgradeTrapScoreCallBack != null)
            {
                upgradeTrapScoreCallBack(false);
                upgradeTrapScoreCallBack = null;
            }

            return;
        }

        ProtoSender.Send_UgcUpgradeTrapScoreLevel(OnRecv_UpgradeTrapScore);
    }
    /// <summary>
    /// Setting the value it already holds notifies no subscriber, because ReactiveProperty skips
    /// equal values.
    /// </summary>
    public void SetCardScoreLevel(int cardScoreLevel)
    {
        mCardScoreLevel.Value = cardScoreLevel;
    }
    public void SetTrapScoreLevel(int trapScoreLevel)
    {
        mTrapScoreLevel.Value = trapScoreLevel;
    }

    /// <summary>
    /// On success the level comes from the server reply, not from a local increment. Setting it
    /// first runs the subscribers, including the local player's hero rate recalculation. The tip,
    /// the callback with true and a full hero property recalculation follow. OpNg reports false,
    /// and any other code leaves the stored callback in place without calling it.
    /// </summary>
    void OnRecv_UpgradeCardScore(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        switch (protoRecv.InCode)
        {
            case InCodes.UgcQueryUpgradeCardScoreOk:
                UgcQueryUpgradeCardScoreOk response = new UgcQueryUpgradeCardScoreOk();
                protoRecv.UnPack(response);

                int upgradedLevel = response._level;
                mCardScoreLevel.Value = upgradedLevel;

                GameMessage.TipsMessage(GameMessage.GetLang("UpgradedSuccessful"), 200, 1);

                CatDebugger.Log("卡牌评分升级成功");

                if (upgradeCardScoreCallBack != null)
                {
                    upgradeCardScoreCallBack(true);
                    upgradeCardScoreCallBack = null;
                }

                HeroModule.BizHero.CalculateAllProperties();

                break;
            case InCodes.OpNg:
                CatDebugger.Log("UgcQueryUpgradeCardScore OpNg");
                if (upgradeCardScoreCallBack != null)
                {
                    upgradeCardScoreCallBack(false);
                    upgradeCardScoreCallBack = null;
                }
                break;
            default:
                break;
        }
    }
    void OnRecv_UpgradeTrapScore(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        switch (protoRecv.InCode)
        {
            case InCodes.UgcQueryUpgradeTrapScoreOk:
                UgcQueryUpgradeTrapScoreOk response = new UgcQueryUpgradeTrapScoreOk();
                protoRecv.UnPack(response);

                int upgradedLevel = response._level;
                mTrapScoreLevel.Value = upgradedLevel;

                GameMessage.TipsMessage(GameMessage.GetLang("UpgradedSuccessful"), 200, 1);

                CatDebugger.Log("陷阱评分升级成功");

                if (upgradeTrapScoreCallBack != null)
                {
                    upgradeTrapScoreCallBack(true);
                    upgradeTrapScoreCallBack = null;
                }

                HeroModule.BizHero.CalculateAllProperties();

                break;
            case InCodes.OpNg:
                CatDebugger.Log("UgcQueryUpgradeTrapScore OpNg");
                if (upgradeTrapScoreCallBack != null)
                {
                    upgradeTrapScoreCallBack(false);
                    upgradeTrapScoreCallBack = null;
                }
                break;
            default:
                break;
        }
    }
    void OnCardScoreLevelChange(int cardScoreLevel)
    {
        HeroModule.BizHero.CalculateUGCCardRateCard(cardScoreLevel);
    }
    void OnTrapScoreLevelChange(int trapScoreLevel)
    {
        HeroModule.BizHero.CalculateUGCCardRateTrap(trapScoreLevel);
    }
    /// <summary>
    /// Walks every rank from 0 up to and including level; for example, level 2 visits ranks 0, 1
    /// and 2. Each listed trap, card and global skill that is not yet active gets one fragment, and
    /// active ones are left untouched.
    /// </summary>
    void OnCityBuildingDockLevelChange(int level)
    {
        for (int i = 0; i <= level; ++i)
        {
            RefFloatIslandRank refFloatIslandRank = RefFloatIslandRank.GetRefData(i);

            List<int> unlockTrapList = refFloatIslandRank.TrapUnLockList;
            for (int j = 0, count = unlockTrapList.Count; j < count; ++j)
            {
                UGCItemTrap ugcItemTrap = GetTrapById(unlockTrapList[j]);
                if (!ugcItemTrap.IsActive())
                    ugcItemTrap.AddFragment(1);
            }
            List<int> unlockCardsList = refFloatIslandRank.CardUnLockList;
            for (int j = 0, count = unlockCardsList.Count; j < count; ++j)
            {
                UGCItemCard ugcItemCard = GetCardById(unlockCardsList[j]);
                if (!ugcItemCard.IsActive())
                    ugcItemCard.AddFragment(1);
            }

            List<int> unlockGlobalSkillList = refFloatIslandRank.GlobalSkillUnLockList;
            for (int j = 0, count = unlockGlobalSkillList.Count; j < count; ++j)
            {
                UGCItemGlobalSkill ugcItemGlobalSkill = GetGlobalSkillById(unlockGlobalSkillList[j]);
                if (!ugcItemGlobalSkill.IsActive())
                    ugcItemGlobalSkill.AddFragment(1);
            }
        }
    }
    /// <summary>
    /// The argument is ignored and the total is rebuilt from all active cards and global skills.
    /// Example: active cards scoring 10 and 20 plus an active skill scoring 5 give 35; inactive
    /// items add nothing.
    /// </summary>
    void RefreshCurCardScore(int x)
    {
        int curCardScore = 0;

        List<UGCItemCard> allCard = GetAllCard(UGCItemSelectType.OnlyActive);
        for(int i=0,cardCount = allCard.Count;i<cardCount;++i)
        {
            curCardScore += allCard[i].mItemScore.Value;
        }

        List<UGCItemGlobalSkill> allGlobalSkill = GetAllGlobalSkill(UGCItemSelectType.OnlyActive);
        for (int i = 0, skillCount = allGlobalSkill.Count; i < skillCount; ++i)
        {
            curCardScore += allGlobalSkill[i].mItemScore.Value;
        }

        mCurCardScore.Value = curCardScore;
    }
    /// <summary>
    /// Same rebuild as the card total, over active traps only.
    /// </summary>
    void RefreshCurTrapScore(int x)
    {
        int curTrapScore = 0;

        List<UGCItemTrap> allTrap = GetAllTrap(UGCItemSelectType.OnlyActive);
        for (int i = 0, trapCount = allTrap.Count; i < trapCount; ++i)
        {
            curTrapScore += allTrap[i].mItemScore.Value;
        }
        mCurTrapScore.Value = curTrapScore;
    }
}
