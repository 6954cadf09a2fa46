/// <summary>
/// 功能开启表的id
/// RefFunctionOpen ids by feature. Constants, so they go to RefFunctionOpen's int
/// parameters with or without a cast; values are the table ids FunctionOpenDefineEnum uses.
/// </summary>
public static class FunctionOpenType
{
    public const int HeroRankLevelUp = 3;           //英雄升阶符文
    public const int AsyncPVP = 13;                 //竞技场
    public const int Break = 19;                    //英雄升阶
    public const int HeroBreak = 19;
    public const int Rob = 21;                      //夺宝
    public const int BossInvasion = 22;             //魔物入侵
    public const int EquipRefine = 25;              //装备精炼
    public const int SpecialStone = 26;             //装备纹章
    public const int SecretaryRemind = 28;          //秘书提醒
    public const int HeroTrain = 33;                //英雄训练
    public const int TrainSkillUploadButton = 34;   //技能训练
    public const int Tower = 35;                    //勇者之塔
    public const int Audition = 36;                 //试炼之地
    public const int HeroWeapon = 37;               //专属武器
    public const int Quest = 40;                    //日常任务
    public const int Duelist = 44;                  //决斗
    public const int EquipmentStar = 46;            //装备升星
    public const int EquipSmelting = 46;
    public const int HeroPyx = 47;                  //阵盘
    public const int StarSoul = 57;                 //星魂
    public const int FT_SHARE = 64;                 //分享
    public const int f_FreePvP = 75;                //乱斗
}
