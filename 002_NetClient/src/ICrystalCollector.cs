/// <summary>
/// Marks the 水晶塔 (CrystalCollector) building handle, as the other building subjects are marked.
/// </summary>
public interface ICrystalCollector
{
}
