/// <summary>
/// None is 0, so default(NewGuideClickType) means no click type; values run unbroken from 0 to 18.
/// </summary>
public enum NewGuideClickType
{
    None = 0,
    UI = 1,
    Model = 2,
    IslandModel = 3,
    Bubble = 4,
    Screen = 5,
    Building = 6,
    ThreeDUI = 7,
    ExplainUI = 8,      //讲解界面 
    ExplainModel = 9,   //讲解模型 
    UgcTrap  = 10,       //陷阱 
    Story  = 11,       //剧情 
    WaitForStory  = 12,       //剧情等待
    Skill = 13,
    PlayModeSelectionUI = 14, // 选择玩法界面
    EliteUI = 15,      //选择精英界面
    Tip = 16,   // 出现tip后点击   tip结束后结束
    OpenWin = 17, //打开某个界面步骤
    MoBaSkillUp = 18, //引导玩家给魔霸技能升级

}
