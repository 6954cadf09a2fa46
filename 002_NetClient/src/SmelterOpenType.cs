/// <summary>
/// The tab SmelterViewWin opens on.
/// </summary>
public enum SmelterOpenType
{
    CombineWin,     //合成
    RecycleWin,     //回收
    HeroInherit,    //英雄继承
}
