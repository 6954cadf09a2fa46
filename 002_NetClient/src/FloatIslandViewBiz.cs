/*
 * Backs the floating-island building view. It holds the building, its reference info, the tab to
 * open and two total-score levels, and creates a new child biz object for each tab when asked. Two
 * query methods turn the trap and card total-score levels into fixed-size arrays of property
 * bonuses by summing reference rows. RefreshPrompt recomputes two reactive flags by scanning the
 * player's own active cards, global skills and traps for anything that can upgrade. Both flags
 * stay false until RefreshPrompt is called.
 */
using System;
using System.Collections.Generic;
using UniRx;

public class FloatIslandViewBiz : CatBizBase
{
    public enum ViewType
    {
        None,
        Info,
        Station,
        Upgrade,
        Card,
        Trap,
        Auto,   // the first tab with something to upgrade, else Info
    }

    /// <summary>
    /// One bonus entry for display. IsPercentage marks whether Value is a ratio rather than a flat
    /// amount; card bonuses set it and trap bonuses do not.
    /// </summary>
    public struct PropertyValue
    {
        public ActorPropertyType Type;
        public float Value;
        public bool IsPercentage;
    }

    /// <summary>
    /// The two counts fix the length of the arrays returned by the query methods. Each index is
    /// also read from AttrList and from the per-row increase lists, so every reference row must
    /// have at least this many entries.
    /// </summary>
    private const int TRAP_ADDITIONALPROPERTY_COUNT = 5;
    private const int CARD_ADDITIONALPROPERTY_COUNT = 6;
    private MainCityModel mainCityModel;
    private List<IDisposable> subscribe;
    UnStableBuilding building;
    BuildingData bData;
    IUGCMapInterface iUGCMapData;
    BoUGCItem mBoUGCItem;
    public FloatIslandViewBiz(BuildingBase _building, ViewType _viewType,
        int _trapTotalScoreLevel, int _cardTotalScoreLevel)
    {
        // The next line reads BData from the cast result, so _building must be an UnStableBuilding
        // for construction to succeed.
        this.building = _building as UnStableBuilding;
        this.bData = building.BData;
        VType = _viewType;
        BuildingInfo = RefBuildingInfo.GetRefData(bData.BuildingId);
        TrapTotalScoreLevel = _trapTotalScoreLevel;
        CardTotalScoreLevel = _cardTotalScoreLevel;
        mainCityModel = Singleton<PersistentMgr>.Instance.GetInterface<MainCityModel>();
        subscribe = new List<IDisposable>();
        // Both flags start false and only change when RefreshPrompt runs.
        CardUpgradable = new ReactiveProperty<bool>();
        TrapUpgradable = new ReactiveProperty<bool>();
        iUGCMapData = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
        // The player's own item set is fetched once here, and the prompt checks query it on every
        // refresh.
        mBoUGCItem = iUGCMapData.GetBoUGCItem(BoUGCItemType.ME);
    }

    public ViewType VType { get; private set; }
    public UnStableBuilding Building { get { return building; } }
    public BuildingData BData { get { return bData; } }
    public RefBuildingInfo BuildingInfo { get; private set; }
    public int TrapTotalScoreLevel { get; private set; }
    public int CardTotalScoreLevel { get; private set; }
    public ReactiveProperty<bool> CardUpgradable { get; private set; }
    public ReactiveProperty<bool> TrapUpgradable { get; private set; }

    /// <summary>
    /// Each Open method builds a fresh biz on every call and keeps no reference to it, so the
    /// caller owns the returned object.
    /// </summary>
    public FloatIslandInfoBiz OpenInfo()
    {
        FloatIslandInfoBiz biz = new FloatIslandInfoBiz(bData);
        return biz;
    }

    public FloatIslandUpgradeBiz OpenUpgrade()
    {
        FloatIslandUpgradeBiz biz = new FloatIslandUpgradeBiz(bData);
        return biz;
    }

    public BuildingStationBiz OpenStation()
    {
        BuildingStationBiz biz = new BuildingStationBiz(this.BData);
        return biz;
    }

    public UGCBuildingTrapBiz OpenTrap()
    {
        UGCBuildingTrapBiz biz = new UGCBuildingTrapBiz();
        return biz;
    }

    /// <summary>
    /// The card biz takes no building data; it reads the player's own UGC items when it is
    /// constructed.
    /// </summary>
    public UGCBuildingCardBiz OpenMonsterCard()
    {
        UGCBuildingCardBiz biz = new UGCBuildingCardBiz();
        return biz;
    }

    public FloatIslandViewBiz.PropertyValue[] QueryTrapTotalScoreAddition()
    {
        PropertyValue[] values = new PropertyValue[TRAP_ADDITIONALPROPERTY_COUNT];
        // A level of 0 or below still returns a full array, with zero values and attribute types
        // taken from the level-1 row, so the view can list the attribute names.
        if (TrapTotalScoreLevel < 1)
        {
            RefUGCRate refData = RefUGCRate.GetRefData(UGCTotalScoreType.Trap, 1);
            for (int i = 0; i < values.Length; i++)
            {
                values[i].Value = 0f;
                values[i].Type = refData.AttrList[i];
                values[i].IsPercentage = false;
            }
            return values;
        }

        // Each attribute's value is the sum of that index over every row returned for the current
        // level. For example, rows with 10 and 15 at index 0 give Value 25. Types come from the
        // first row, so the lookup must return at least one row.
        RefUGCRate[] refLess = RefUGCRate.GetRefDataLessThanLevel(UGCTotalScoreType.Trap, TrapTotalScoreLevel);
        for (int i = 0; i < values.Length; i++)
        {
            int totalValue = 0;
            for (int j = 0; j < refLess.Length; j++)
            {
                totalValue += refLess[j].TrapIncreaseValueList[i];
            }
            values[i].Value = totalValue;
            values[i].Type = refLess[0].AttrList[i];
            values[i].IsPercentage = false;
        }

        return values;
    }

    public FloatIslandViewBiz.PropertyValue[] QueryMonsterCardTotalScoreAddition()
    {
        PropertyValue[] values = new PropertyValue[CARD_ADDITIONALPROPERTY_COUNT];
        // This mirrors the trap query, but values are flagged as percentages even when they are
        // all zero.
        if (CardTotalScoreLevel < 1)
        {
            RefUGCRate refData = RefUGCRate.GetRefData(UGCTotalScoreType.Card, 1);
            for (int i = 0; i < values.Length; i++)
            {
                values[i].Value = 0f;
                values[i].Type = refData.AttrList[i];
                values[i].IsPercentage = true;
            }
            return values;
        }

        RefUGCRate[] refLess = RefUGCRate.GetRefDataLessThanLevel(UGCTotalScoreType.Card, CardTotalScoreLevel);
        for (var i = 0; i < values.Length; i++)
        {
            int totalValue = 0;
            for (int j = 0; j < refLess.Length; j++)
            {
                totalValue += refLess[j].CardAddValueList[i];
            }

            // Raw values are in ten-thousandths. For example, a summed raw value of 250 becomes
            // 0.025f.
            values[i].Value = totalValue * 0.0001f; // 除以10,000
            values[i].Type = refLess[0].AttrList[i];
            values[i].IsPercentage = true;
        }

        return values;
    }

    /// <summary>
    /// Returns true at the first active card, or else the first active global skill, that reports
    /// CanUpgrade. Inactive items are ignored, and empty lists give false.
    /// </summary>
    private bool CardCanUpPrompt()
    {
        List<UGCItemCard> mListActiveCard = mBoUGCItem.GetAllCard(UGCItemSelectType.OnlyActive);
        for (int i = 0; i < mListActiveCard.Count; i++)
        {
            if (mListActiveCard[i].CanUpgrade())
                return true;
        }
        List<UGCItemGlobalSkill> mListActiveSkill = mBoUGCItem.GetAllGlobalSkill(UGCItemSelectType.OnlyActive);
        for (int i = 0; i < mListActiveSkill.Count; i++)
        {
            if (mListActiveSkill[i].CanUpgrade())
                return true;
        }
        return false;
    }
    /// <summary>
    /// UniRx ReactiveProperty notifies subscribers only when the new value differs from the old
    /// one, so repeated refreshes with no change fire nothing.
    /// </summary>
    public void RefreshPrompt()
    {
        CardUpgradable.Value = CardCanUpPrompt();
        TrapUpgradable.Value = TrapCanUpPrompt();
    }
    /// <summary>
    /// Same scan as the card check, over active traps only.
    /// </summary>
    private bool TrapCanUpPrompt()
    {
        List<UGCItemTrap> mListActiveTrap = mBoUGCItem.GetAllTrap(UGCItemSelectType.OnlyActive);
        for (int i = 0; i < mListActiveTrap.Count; i++)
        {
            if (mListActiveTrap[i].CanUpgrade())
                return true;
        }
        return false;
    }
}
