using UniRx;

/// <summary>
/// 主城建筑数据
/// A home-city building as the UGC code reads it: its level. BuildingData implements it.
/// </summary>
public interface IBuildingData
{
    ReactiveProperty<int> Level { get; }
}
