/// <summary>
/// 水晶塔
/// Marks the CrystalCollector building handle, as the other building subjects are marked.
/// </summary>
public interface ICrystalCollector
{
}
