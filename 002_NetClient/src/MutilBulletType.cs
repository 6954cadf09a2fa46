/// <summary>
/// 多发子弹的发射类型
/// </summary>
public enum MutilBulletType
{
    /// <summary>
    /// Normal fires all bullets at once.
    /// </summary>
    Normal = 0, // 同时发射
    Follow = 1, // 跟随
}
