/// <summary>
/// 功能开启表id (布阵)
/// The function open id of the hero array feature.
/// </summary>
public enum FuncId
{
    MagicArray = 71,
}
