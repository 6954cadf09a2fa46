/// <summary>
/// 宝箱
/// </summary>
public struct GuildChest
{

    // 等级
    public int level;

    // 现有碎片
    public int exp;

    /// <summary>
    /// 宝箱
    /// </summary>
    /// <param name="_level">等级</param>
    /// <param name="_exp">现有碎片</param>
    public GuildChest(int _level, int _exp)
    {
        level = _level;
        exp = _exp;
    }


    // 升级需要碎片
    public int expNeed
    {
        get
        {
            // Level 0 or below needs no fragments and skips the table lookup.
            if (level > 0)
            {
                // Fragments needed come from the level table for the current level.
                return RefGuildChestLevel.GetRefData(level).fragmentRequirement;
            }
            return 0;
        }
    }
}
