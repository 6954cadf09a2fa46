/// <summary>
/// 功能开启表 id of the hero array (布阵) feature.
/// </summary>
public enum FuncId
{
    MagicArray = 71,
}
