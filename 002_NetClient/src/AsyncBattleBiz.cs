/// <summary>
/// Holds the opponent and the player's current power for one async battle; countdown starts at 180.
/// </summary>
public class AsyncBattleBiz : CatBizBase
{
    public OpponentInfo Playinfo;
    public int countdown = 180;
    public int CurPower;
    public AsyncBattleBiz(OpponentInfo _info,int _curPower)
    {
        Playinfo = _info;
        CurPower = _curPower;
    }
}
