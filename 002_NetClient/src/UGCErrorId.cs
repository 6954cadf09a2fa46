/// <summary>
/// Results of the UGC battle preparation checks (UGCBattlePrepareBiz); 0 is success, as with the
/// other error ids of the game.
/// </summary>
public enum UGCErrorId
{
    setCardSucceed = 0,
    robCampSucceed = 0,
    notEnoughVigor = 1,     //体力不足
    robCamp1Locked = 2,     //阵位1未上阵
    robCamp2Locked = 3,
    robCamp3Locked = 4,
}
