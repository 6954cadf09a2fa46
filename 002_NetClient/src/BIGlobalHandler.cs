/// <summary>
/// Raised for a boss-invasion event that concerns no particular slot (an invitation, the start).
/// </summary>
public delegate void BIGlobalHandler();
