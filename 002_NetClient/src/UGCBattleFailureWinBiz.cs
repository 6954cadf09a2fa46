/// <summary>
/// Battle result data: cup total and gains, castle and team experience, and both sides' names and
/// icons.
/// </summary>
public class UGCBattleFailureWinBiz : CatBizBase
{
    public int finalCup = 0;
    public int addCup = 0;
    public int addCastleExp = 0;
    public int addTeamExp = 0;

    public string myName;
    public string enemyName;
    public int myIcon;
    public string enemyIcon;
}
