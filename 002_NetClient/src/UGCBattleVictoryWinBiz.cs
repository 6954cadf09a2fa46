using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Data handed to the victory window: both players, cup and castle-exp gains and rewarded items.
/// </summary>
public class UGCBattleVictoryWinBiz : CatBizBase
{
    /// <summary>
    /// 攻击类型
    /// </summary>
    public E_AttackType attackType = E_AttackType.BaseIsland;

    /// <summary>
    /// 我的玩家名
    /// </summary>
    public string myPlayerName;

    /// <summary>
    /// 敌人的玩家名
    /// </summary>
    public string enemyName;

    /// <summary>
    /// 我的玩家图标
    /// </summary>
    public int playerIcon = 0;

    /// <summary>
    /// 敌人的玩家图标
    /// </summary>
    public string enemyIcon;

    /// <summary>
    /// 奖杯单位         
    /// </summary>
    public int addCup = 0;

    /// <summary>
    /// 最终的奖杯数
    /// </summary>
    public int finalCup = 0;

    /// <summary>
    /// 城堡经验           
    /// </summary>
    public int addCastleExp = 0;

    /// <summary>
    /// 物品ID和数量
    /// </summary>
    public Dictionary<int, int> itemDict = new Dictionary<int, int>();

    public enum E_AttackType
    {
        BaseIsland,
        ResIsland,
        Castle = BaseIsland,    // earlier name of the attack on a player's base island (castle)
    }
}
