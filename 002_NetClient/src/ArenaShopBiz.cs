/*
 * Backs an arena shop screen. It copies four currency counts and the player's historical highest
 * rank into its own reactive properties, holds the good list for the selected rack, cycles the NPC
 * line, and decides whether a purchase may go ahead. The constructor subscribes to CurrencyMgr and
 * CharacterMgr so that these copies follow their sources, and it keeps the subscription handles in
 * subscribe. A purchase first passes CheckBuyCondition, which reads mMaxRank through
 * CheckRankNeed. Then the cost is checked against owned currency, and only after that does
 * Good.Purchase run.
 */
using System;
using System.Collections.Generic;
using UniRx;

public class ArenaShopBiz : CatBizBase
{
    private int mNPCTalkId;

    private ICurrencyData mICurrencyData;
    private IShopData mIShopData;
    private CharacterMgr mCharacterMgr;

    public ReactiveProperty<ArenaShopRack> mCurArenaShopRack = new ReactiveProperty<ArenaShopRack>();
    public ReactiveProperty<int> mDiamondCount = new ReactiveProperty<int>();
    public ReactiveProperty<int> mGoldCount = new ReactiveProperty<int>();
    public ReactiveProperty<int> mCrystalCount = new ReactiveProperty<int>();
    public ReactiveProperty<int> mReputationCount = new ReactiveProperty<int>();
    public ReactiveProperty<string> mNPCTalk = new ReactiveProperty<string>();
    public ReactiveProperty<int> mMaxRank = new ReactiveProperty<int>();
    public List<Good> mCurShowGoodList = new List<Good>();
    protected List<IDisposable> subscribe = new List<IDisposable>();

    public ArenaShopBiz(IShopData iShopData, ICurrencyData iCurrencyData, CharacterMgr characterMgr)
    {
        mICurrencyData = iCurrencyData;
        mIShopData = iShopData;
        mCharacterMgr = characterMgr;

        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x => { OnDiamondCountChange(x); }));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe(x => { OnGoldCountChange(x); }));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.CrystalCount.Subscribe(x => { OnCrystalCountChange(x); }));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.ReputationCount.Subscribe(x => { OnReputationChange(x); }));
        subscribe.Add(mCharacterMgr.historyhighest.Subscribe(x => { OnMaxRankChange(x); }));

        // Loads the normal rack first. SetArenaShopRack already resets and advances the NPC line,
        // and the next two lines reset and advance it again, so the talk id ends at 1 either way.
        SetArenaShopRack(ArenaShopRack.NormalShop);
        mNPCTalkId = 0;
        NPCTalk();
    }

    /// <summary>
    /// Replaces mCurShowGoodList with the rack's list from IShopData and then publishes the rack.
    /// The bonus list is sorted so that a larger buyConditionValue comes first, because the
    /// comparer returns 1 when good1's value is not larger. mNPCTalkId is reset before NPCTalk, so
    /// the first line shown for any rack is the one ending in 1.
    /// </summary>
    public void SetArenaShopRack(ArenaShopRack rack)
    {
        if (rack == ArenaShopRack.NormalShop)
        {
            mCurShowGoodList = mIShopData.GetArenaReputationGoodList();
        }
        else
        {
            mCurShowGoodList = mIShopData.GetArenaBonusGoodList();
            mCurShowGoodList.Sort((good1, good2) => (good1.buyConditionValue <= good2.buyConditionValue) ? 1 : -1);
        }
        mCurArenaShopRack.Value = rack;
        mNPCTalkId = 0;
        NPCTalk();
    }

    /// <summary>
    /// Advances mNPCTalkId through 1, 2, 0 and builds the language key for the current rack. For
    /// example, id 2 on the normal rack becomes 0 and looks up ArenaShopNormalNPCTalk_0.
    /// </summary>
    public void NPCTalk()
    {
        if (mCurArenaShopRack.Value == ArenaShopRack.NormalShop)
        {
            mNPCTalkId = (mNPCTalkId + 1) % 3;
            mNPCTalk.Value = RefLanguage.GetLanguage("ArenaShopNormalNPCTalk_" + mNPCTalkId).Content;
        }
        else
        {
            mNPCTalkId = (mNPCTalkId + 1) % 3;
            mNPCTalk.Value = RefLanguage.GetLanguage("ArenaShopBonusNPCTalk_" + mNPCTalkId).Content;
        }
    }

    /// <summary>
    /// Returns without a message when CheckBuyCondition refuses, since that method only shows a tip
    /// for the resetable limit. Otherwise it compares GetCostCurrencyNum(count) with
    /// GetCurrencyOwn. If the cost is larger, it shows the not-enough tip with the currency name
    /// taken from RefUniformItem. A cost equal to the amount held is allowed.
    /// </summary>
    public void Purchase(Good good, int count)
    {
        if (!CheckBuyCondition(good))
        {
            return;
        }

        int costCurrencyNum = good.GetCostCurrencyNum(count);
        int currencyOwn = good.GetCurrencyOwn();
        RefUniformItem refData = RefUniformItem.GetRefdata((int)good.currencyType);

        if (costCurrencyNum > currencyOwn)
        {
            GameMessage.TipsMessage(
                string.Format(RefLanguage.GetLanguage("CurrencyNotEnough").Content,
                RefLanguage.GetLanguage(refData.Name).Content), 200f, 1f);
            return;
        }

        good.Purchase(count);
    }

    /// <summary>
    /// The order of checks matters. An exhausted OnlyOnce good is refused without a message, the
    /// rank rule is checked next, and only then is an exhausted ArenaResetable good refused with a
    /// tip quoting totalTimes.
    /// </summary>
    public bool CheckBuyCondition(Good good)
    {
        if(good.buyLimit == GoodBuyLimit.OnlyOnce && good.buyTimes>= good.totalTimes)
        {
            return false;
        }
        if(!CheckRankNeed(good))
        {
            return false;
        }
        if(good.buyLimit == GoodBuyLimit.ArenaResetable && good.buyTimes>=good.totalTimes)
        {
            GameMessage.TipsMessage(string.Format(RefLanguage.GetLanguage("GoodBuyTimesUseUpTips").Content,good.totalTimes), 200f, 1f);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only RankNeed goods are checked. A good passes when the stored highest rank is nonzero and
    /// not above buyConditionValue. With a value of 100, rank 50 or 100 passes, while rank 150
    /// fails and 0 fails.
    /// </summary>
    public bool CheckRankNeed(Good good)
    {
        int maxRank = mMaxRank.Value;
        if (good.buyConditionType == ShopCondType.RankNeed)
        {
            if (maxRank > good.buyConditionValue || maxRank == 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Each of these handlers copies its source value into the matching property exposed by this
    /// class.
    /// </summary>
    private void OnDiamondCountChange(int diamondNum)
    {
        mDiamondCount.Value = diamondNum;
    }

    private void OnGoldCountChange(int goldCount)
    {
        mGoldCount.Value = goldCount;
    }

    private void OnCrystalCountChange(int crystalCount)
    {
        mCrystalCount.Value = crystalCount;
    }

    private void OnReputationChange(int reputationCount)
    {
        mReputationCount.Value = reputationCount;
    }

    private void OnMaxRankChange(int maxRank)
    {
        mMaxRank.Value = maxRank;
    }

    /// <summary>
    /// True only for an OnlyOnce good whose buyTimes has reached totalTimes; resetable goods never
    /// count as bought here.
    /// </summary>
    public bool CheckBonusGoodHasBuy(Good good)
    {
        if (good.buyLimit == GoodBuyLimit.OnlyOnce && good.buyTimes >= good.totalTimes)
        {
            return true;
        }
        return false;
    }
}
