/// <summary>
/// 情缘类型
/// Read by name from RefHeroAffinity: a bond with other heroes (also named
/// heroAffinity) or with relics. A blank row keeps 0 and is neither.
/// </summary>
public enum HeroAffinityType
{
    hero = 1,           //英雄情缘
    heroAffinity = hero,
    pyx = 2,            //圣物情缘
}
