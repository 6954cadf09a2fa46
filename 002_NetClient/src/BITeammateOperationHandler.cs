/// <summary>
/// Raised when something changes for the teammate in slot _index of a boss-invasion team.
/// </summary>
public delegate void BITeammateOperationHandler(int _index);
