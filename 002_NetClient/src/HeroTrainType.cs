/// <summary>
/// 培养类型
/// Sent to the server as the mode byte of HeroTrainRefresh; also the index of the cost
/// panel HeroTrainWin marks.
/// </summary>
public enum HeroTrainType
{
    Normal = 0,     //普通培养
    Advanced = 1,   //高级培养
    Extreme = 2,    //至尊培养
}
