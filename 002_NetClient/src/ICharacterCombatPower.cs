using UniRx;

/// <summary>
/// 角色战力接口
/// </summary>
public interface ICharacterCombatPower
{
    /// <summary> 战斗力 </summary>
    ReactiveProperty<int> CombatPower { get; }
}
