/// <summary>
/// Void callback with no arguments; handlers get no team data passed in.
/// </summary>
public delegate void OnAsyncArenaTeamInfoChange();
