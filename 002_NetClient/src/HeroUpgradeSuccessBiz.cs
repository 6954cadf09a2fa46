/*
 * Holds what an upgrade-success view needs: the hero id, the kind of success, before-and-after
 * property values and an optional special property. GetHeroData combines static actor data with
 * the hero's current data. It can roll each level back by one to show the state before the
 * upgrade.
 */
using static HeroModule;

public class HeroUpgradeSuccessBiz : CatBizBase
{
    private const int RANKUPPROPERTY_COUNT = 5;

    private int heroId;

    private UpgradeSuccessType successType;

    private PromoteProperty[] propertyArray;

    private PromoteProperty specialProperty;

    /// <summary>
    /// When omitted, the special property is a zeroed struct: default type and both values 0.
    /// </summary>
    public HeroUpgradeSuccessBiz(int _actorId, UpgradeSuccessType _successType, PromoteProperty[] _propertyArray, PromoteProperty _specialProperty = default(PromoteProperty))
    {
        heroId = _actorId;
        SuccessType = _successType;
        propertyArray = _propertyArray;
        specialProperty = _specialProperty;
    }

    #region 属性
    public int HeroId
    {
        get { return heroId; }
        set { heroId = value; }
    }

    public UpgradeSuccessType SuccessType
    {
        get { return successType; }
        set { successType = value; }
    }

    public PromoteProperty[] PropertyArray
    {
        get { return propertyArray; }
        set { propertyArray = value; }
    }

    public PromoteProperty SpecialProperty
    {
        get { return specialProperty; }
        set { specialProperty = value; }
    }
    #endregion

    #region 功能函数
    /// <summary>
    /// Each true flag subtracts one from its own level only; a rankLevel of 4 with _isLastRankLevel
    /// true gives 3. The name is looked up through GameMessage.GetLang from the actor's name key.
    /// </summary>
    public HeroData GetHeroData(bool _isLastRankLevel, bool _isLastStarLv, bool _isLastStarPhase, bool _isLastBreakLevel)
    {
        HeroUpgradeSuccessBiz.HeroData _heroData;
        RefActor _refData = RefActor.GetRefData(heroId);
        BoHeroInfoStruct boData = HeroModule.BizHero.GetBoHeroData(heroId);
        _heroData.ActorId = heroId;
        _heroData.Name = GameMessage.GetLang(_refData.Name);
        _heroData.HeadIconKey = _refData.HeadIcon;
        _heroData.RankLevel = !_isLastRankLevel ? boData.rankLevel : boData.rankLevel - 1;
        _heroData.StarLv = !_isLastStarLv ? boData.starLevel : boData.starLevel - 1;
        _heroData.StarPhase = !_isLastStarPhase ? boData.phase : boData.phase - 1;
        _heroData.BreakLevel = !_isLastBreakLevel ? boData.breakLevel : boData.breakLevel - 1;
        return _heroData;
    }
    #endregion

    #region 数据结构体
    public struct HeroData
    {
        public int ActorId;

        public string Name;

        public string HeadIconKey;

        public int StarLv;

        public int StarPhase;

        public int RankLevel;

        public int BreakLevel;
    }

    /// <summary>
    /// One property's change, with its value before and after the upgrade.
    /// </summary>
    public struct PromoteProperty
    {
        public ActorPropertyType Type;

        public float ValueBefore;

        public float ValueNow;
    }
    #endregion
}
