/// <summary>
/// Marks the 精力祭坛 (EnergySpring) building handle, as the other building subjects are marked.
/// </summary>
public interface IEnergySpring
{
}
