using UniRx;

/// <summary>
/// 主城建筑数据 as the building windows and the UGC code read it: id, level, upgrade timer and the
/// heroes stationed in it. BuildingData implements it.
/// </summary>
public interface IBuildingData
{
    int BuildingId { get; }
    ReactiveProperty<int> Level { get; }
    ReactiveProperty<bool> IsUpgrading { get; }
    ReactiveProperty<int> UpgradeRemainTime { get; }
    int UpgradeTotalTime { get; }
    int Hero01 { get; }
    int Hero02 { get; }
    int Hero03 { get; }
    /// <summary>
    /// Sum of the stationed heroes' values of the building's primary attribute.
    /// </summary>
    int PrimeAttributeSum { get; }
}
