/// <summary>
/// Refnotification ids of the main-city building reminders.
/// </summary>
public enum NotifyType
{
    /// <summary>
    /// A building upgrade is done: the same reminder as NotifyKey.buildingUpGradeDone.
    /// </summary>
    BuildingLVUp = NotifyKey.buildingUpGradeDone,
    /// <summary>
    /// A garrison is done: the same reminder as NotifyKey.buildingGarrisonDone.
    /// </summary>
    BuildingStation = NotifyKey.buildingGarrisonDone,
    SpeedUp = 15,
    BuildingIncome = 16,
    AcademyIncome = 17,
}
