/// <summary>
/// 自建大地图上的一个城堡
/// An opponent the server lists (UgcOpponent), a guide castle or the
/// player's own (position 221). A value type filled field by field.
/// </summary>
public struct UGCSceneOpponentInfo
{
    public int mPosId;          //地图格子位置
    public string mName;
    public int mServerId;
    public int mIconId;
    public int mScore;          //奖杯
    public int mIron;           //云铁
    public int mMapId;
    public int mMapLevel;       //城堡等级
    public int mTeamLevel;      //战队等级
}
