/// <summary>
/// 公会祈福类型
/// RefGuildGoddess rows are keyed goddess level * 10 + the type, so the types are 1
/// to 3.
/// </summary>
public enum BlessType
{
    Ordinary = 1,   //普通祈福
    Senior = 2,     //高级祈福
    Super = 3,      //至尊祈福
}
