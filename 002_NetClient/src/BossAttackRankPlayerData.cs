/*
 * Holds one row of a boss rank list, filled once through the constructor.
 */
using System;

public class BossAttackRankPlayerData
{
    public string name = String.Empty;
    public int rankLv;
    public int lv;
    public int score;
    /// <summary>
    /// Marks the local player's own row in the list.
    /// </summary>
    public bool isYourself;

    public int headIconId;
    public BossAttackRankPlayerData(int _rankLv, string _name, int _lv, int _score, bool _isYourself,int _headIconId)
    {
        this.rankLv = _rankLv;
        this.name = _name;
        this.lv = _lv;
        this.score = _score;
        this.isYourself = _isYourself;
        this.headIconId = _headIconId;
    }
}
