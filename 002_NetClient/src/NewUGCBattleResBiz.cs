using UnityEngine;
/// <summary>
/// Result data shown after a base battle.
/// </summary>
public class NewUGCBattleResBiz : CatBizBase
{
    /// <summary>
    /// Player Name
    /// </summary>
    public string MyName;
    /// <summary>
    /// Opposite Name
    /// </summary>
    public string EnemyName;

    /// <summary>
    /// Player Avatar
    /// </summary>
    public int MyIcon;

    public int EnemyIcon;

    public int GainIron;
    public int CupNum;
    public int Gold;

    public int boxId;
}
