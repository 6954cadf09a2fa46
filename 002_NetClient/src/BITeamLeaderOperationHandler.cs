/// <summary>
/// Raised when the team leader acts on the whole boss-invasion team (disbanding it).
/// </summary>
public delegate void BITeamLeaderOperationHandler();
