/// <summary>
/// Refnotification ids CharacterMgr switches on and off. A reminder that is also in the settings
/// list has the same id as its NotifyKey.
/// </summary>
public enum NotificationEventInfoID
{
    NotificationEventInfoEnregyCanGetEasy = NotifyKey.energyRefill,
    NotificationEventInfoEnergyLimit = NotifyKey.energyMax,
    NotificationEventInfoVigorLimit = NotifyKey.vigorMax,
    NotificationEventInfoPetroleumLimit = NotifyKey.petroleumMax,
    NotificationEventInfoBuildingUpGradeDone = NotifyKey.buildingUpGradeDone,
    NotificationEventInfoDuelDoublePoint = NotifyKey.dualDoublePoint,
    NotificationEventInfoArenaReward = NotifyKey.arenaReward,
    /// <summary>
    /// The second and third energy-refill times of the day.
    /// </summary>
    NotificationEventInfoEnregyCanGetNormal = 9,
    NotificationEventInfoEnregyCanGetNightmare = 10,
    NotificationEventInfoMineRobbed = 11,
    NotificationEventInfoMineFactoryProductDone = 12,
    NotificationEventInfoRepeatBattle = 13,
    NotificationEventInfoTowerBossChallengeDone = 14,
}
