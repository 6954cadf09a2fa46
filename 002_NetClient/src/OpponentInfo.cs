/// <summary>
/// The struct copies heroList by reference, so copies of this struct share one array.
/// </summary>
public struct OpponentInfo
{
    public string name;  //昵称     
    public int teamLevel;
    public int rank;//当前排名
    public int combatPower; //战斗力
    public int captainId;   //队长Id    
    public TeamViewHeroData[] heroList;//布阵英雄信息    
    public int TeamViewID;//防御地图ID
    public int Periodnumber;//上届比赛名次
}
