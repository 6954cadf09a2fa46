/// <summary>
/// 物品使用数量限制接口
/// </summary>
public interface IItemUseNumLimit
{
    /// <summary>
    /// 获取当前可以使用物品的最大次数
    /// </summary>
    /// <returns></returns>
    int GetCurMaxCanUseNum();
}
