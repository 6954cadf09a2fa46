/// <summary>
/// 加载类型
/// The load type of a preloaded stage or window asset, read by name from the config tables. The
/// code names none of its values, so the tables' names are the only source of them.
/// </summary>
public enum StageAdditiveAssetLoadType
{
}
