using System.Collections.Generic;

/// <summary>
/// The heroes HeroInheritSelectedWin offers for one side of an inherit, and the inherit they are
/// chosen for.
/// </summary>
public class HeroInheritSelectedBiz : CatBizBase
{
    public List<HeroInheritBiz.CandidateInfo> candidateList { get; private set; }
    public HeroInheritBiz heroInheritBiz { get; private set; }

    public HeroInheritSelectedBiz(List<HeroInheritBiz.CandidateInfo> _candidateList, HeroInheritBiz _heroInheritBiz)
    {
        candidateList = _candidateList;
        heroInheritBiz = _heroInheritBiz;
    }
}
