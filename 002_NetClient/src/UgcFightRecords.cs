/// <summary>
/// 自建城堡被攻击的战报
/// A UGC defence record (the server's UgcFightRecord): who attacked, when,
/// whether the castle held, and what a lost fight cost.
/// </summary>
public class UgcFightRecords
{
    public string attackername;
    public int attackericon;
    public int attackerlevel;
    //战斗时间（服务器秒）
    public int fighttime;
    public bool defenderwin;
    //被夺走的云铁
    public uint loseironcloud;
    //被夺走的奖杯
    public uint finalscore;

    public UgcFightRecords(NetClient.UgcFightRecord _record)
    {
        attackername = _record._attacker_name ?? string.Empty;
        attackericon = _record._attacker_icon;
        attackerlevel = _record._attacker_level;
        fighttime = (int)_record._fight_time;
        defenderwin = _record._defender_win;
        loseironcloud = _record._lose_iron_cloud;
        finalscore = _record._final_score;
    }
}
