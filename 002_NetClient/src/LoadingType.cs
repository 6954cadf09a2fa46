/// <summary>
/// 场景进度条类型枚举
/// </summary>
public enum LoadingType
{
    /// <summary>
    /// The explicit values start at zero.
    /// </summary>
    DownLoad = 0, // 下载

    Update = 1, // 更新

    Load = 2, // 加载

    Other = 3, // 其他
}
