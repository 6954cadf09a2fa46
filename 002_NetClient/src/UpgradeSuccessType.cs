/// <summary>
/// What HeroUpgradeSuccessWin reports: a new rank, break level, star or phase.
/// </summary>
public enum UpgradeSuccessType
{
    RankLevel,  //升阶
    BreakLevel, //突破
    StarLevel,  //升星
    PhaseLevel, //进阶
}
