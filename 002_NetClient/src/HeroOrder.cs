/*
 * One team slot: the hero's info plus a reactive hero id, where -1 marks the slot as empty.
 */
using UniRx;
using static HeroModule;

public class HeroOrder
{
    public BoHeroInfoStruct mHeroInfo;
    public ReactiveProperty<int> mInHeroId = new ReactiveProperty<int>();
    public HeroOrder()
    {
        mInHeroId.Value = -1;
    }
}
