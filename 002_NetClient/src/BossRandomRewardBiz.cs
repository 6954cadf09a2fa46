using System.Collections.Generic;

/// <summary>
/// Backs the random reward window of a boss: the random rewards its table lists, drawn against
/// the boss's current level (rewards above it show as locked).
/// </summary>
public class BossRandomRewardBiz : CatBizBase
{
    public int bossId;
    public int bossLevel;

    public BossRandomRewardBiz(int _bossId, int _bossLevel)
    {
        bossId = _bossId;
        bossLevel = _bossLevel;
    }

    /// <summary>
    /// The RefBossRandomRewardSet rows of the boss.
    /// </summary>
    public List<int> QueryRandomRewardList()
    {
        return RefBossRandomRewardSet.GetAllRefdataByBossId(bossId);
    }
}
