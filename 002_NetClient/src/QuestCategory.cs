/// <summary>
/// all is 0 and is also the default value.
/// </summary>
public enum QuestCategory
{
	all = 0,
	battle = 1,    //冒险
	explore = 2,    //探索
	hero = 3,    //英雄
	equipment = 4,    //装备
	synthesis = 5,    //合成
    None = 6,   //暂时无意义，主要用来让主界面任务不点击跳转
}
