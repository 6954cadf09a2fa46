/// <summary>
/// Refnotification ids of the eight reminders the settings window lists, in the order of
/// NotificationType (row n has id n + 1).
/// </summary>
public enum NotifyKey
{
    energyRefill = 1,
    energyMax = 2,
    vigorMax = 3,
    petroleumMax = 4,
    buildingUpGradeDone = 5,
    buildingGarrisonDone = 6,
    dualDoublePoint = 7,
    arenaReward = 8,
}
