/// <summary>
/// One fight of the arena record, seen from the local player: the opponent, whether the player
/// won, how many places the rank moved and when (server seconds).
/// </summary>
public struct ArenaRecordData
{
    public bool mResult;

    public int mOpponentIconId;

    public string mOpponentName;

    public int mOpponentTeamLevel;

    public int mRankChange;

    public int mTime;
}
