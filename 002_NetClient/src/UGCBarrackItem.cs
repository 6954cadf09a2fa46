using UniRx;

/// <summary>
/// A barrack position, which also holds the hero stationed in it (0 = none).
/// </summary>
public class UGCBarrackItem : UGCBuildingPositionInfo
{
    public ReactiveProperty<int> mStationHeroId;

    public UGCBarrackItem(int _posId) : base(_posId, BuildType.barrack)
    {
        mStationHeroId = new ReactiveProperty<int>(0);
    }
}
