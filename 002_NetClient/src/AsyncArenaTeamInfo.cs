/// <summary>
/// The opponent team the arena model shows in the team info window. The model hands it to its
/// listeners when it changes; what the window draws comes with the opponent (OpponentInfo).
/// </summary>
public class AsyncArenaTeamInfo
{
}
