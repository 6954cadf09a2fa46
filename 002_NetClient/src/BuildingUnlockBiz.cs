/*
 * Decides whether a building that is still locked should prompt its unlock. The constructor looks
 * up the rank entry for the building's level once. IsWaitForUnLock then compares the team level
 * against that entry's required team level.
 */
using UniRx;

/// <summary>
/// 建筑解锁逻辑处理
/// </summary>
public class BuildingUnlockBiz:CatBizBase
{
    BuildingData m_Data = null;

    RefNormalBuildingRank rankInfo;

    /// <summary>
    /// 构造函数
    /// </summary>
    public BuildingUnlockBiz(BuildingData _data)
    {
        Data = _data;
        rankInfo = RefNormalBuildingRank.GetRefData(CatMathUtil.GetBuildingRankKey(Data.buildingId, Data.level.Value));
    }

    /// <summary>
    /// 升级所需数据
    /// </summary>
    public BuildingData Data
    {
        get { return m_Data; }
        private set { m_Data = value; }
    }

    /// <summary>
    /// 建筑等待解锁(是否弹出解锁窗口)
    /// </summary>
    public bool IsWaitForUnLock
    {
        get
        {
            // A building above level zero never waits, whatever the team level.
            if (Data.level.Value > 0)
                return false;

            return Singleton<CharacterMgr>.Instance.TeamLevel.Value >= rankInfo.TeamLevelNeed;
        }
    }

}
