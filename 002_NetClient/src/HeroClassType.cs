/// <summary>
/// 英雄职业
/// As RefActor.Class stores it (1 dps, 2 tank, 3 heals).
/// </summary>
public enum HeroClassType
{
    Offense = 1,    //输出
    Defense = 2,    //防御
    Support = 3,    //辅助
}
