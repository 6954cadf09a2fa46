/// <summary>
/// Battle outcome codes; zero is None and so is the default.
/// </summary>
public enum PVPCompleteType
{
    None = 0,
    AttackerWin = 1,
    DefencerWin = 2,
}
