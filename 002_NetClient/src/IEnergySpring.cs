/// <summary>
/// 精力祭坛
/// Marks the EnergySpring building handle, as the other building subjects are marked.
/// </summary>
public interface IEnergySpring
{
}
