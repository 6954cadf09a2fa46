using System.Collections.Generic;

/// <summary>
/// What HeroInheritSuccessWin shows after an inherit: the accepter before and after, the currency
/// paid with and what came back.
/// </summary>
public class HeroInheritSuccessBiz : CatBizBase
{
    public HeroInheritBiz.HeroInheritData oldData { get; private set; }
    public HeroInheritBiz.HeroInheritData newData { get; private set; }
    public List<Reward> rewardList { get; private set; }
    public HeroInheritBiz.InhertType type { get; private set; }

    /// <summary>
    /// 被传承英雄
    /// </summary>
    public int actorId
    {
        get { return newData.heroId; }
    }

    public HeroInheritSuccessBiz(HeroInheritBiz.HeroInheritData _oldData, HeroInheritBiz.HeroInheritData _newData, List<Reward> _rewardList, HeroInheritBiz.InhertType _type)
    {
        oldData = _oldData;
        newData = _newData;
        rewardList = _rewardList;
        type = _type;
    }
}
