/*
 * Holds a hero id and that hero's data, which the constructor looks up once. The reconnect and
 * dispose overrides only call the base class.
 */
using static HeroModule;

public class HeroTooltipBiz : CatBizBase
{
    private int m_heroId;

    private BoHeroInfoStruct m_heroData;

    public HeroTooltipBiz(int _heroId)
    {
        heroId = _heroId;
        // The setter is private, so only this constructor assigns the data.
        heroData = HeroModule.BizHero.GetBoHeroData(heroId);
    }

    public int heroId
    {
        get { return m_heroId; }
        private set { m_heroId = value; }
    }

    public BoHeroInfoStruct heroData
    {
        get { return m_heroData; }
        private set { m_heroData = value; }
    }

    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
    }

    protected override void OnDispose()
    {
        base.OnDispose();
    }
}
