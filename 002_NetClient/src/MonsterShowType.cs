/// <summary>
/// 怪物模型展示形式
/// </summary>
public enum MonsterShowType
{
    /// <summary>
    /// Zero means the default display.
    /// </summary>
    None = 0,   //无
    Special = 1,  //表演形式
}
