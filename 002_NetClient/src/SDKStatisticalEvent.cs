/// <summary>
/// No members have the values 29 or 30.
/// </summary>
public enum SDKStatisticalEvent
{
	Statistical_LaunchGame = 0,    //启动游戏
	Statistical_AssetsDowloadStart = 1,    //资源下载开始
	Statistical_AssetsDowloadEnd = 2,    //资源下载结束
	Statistical_LoginScreen = 3,    //登陆页面
	Statistical_Logout = 4,    //登出
	Statistical_LoginSucceed = 5,    //登陆成功
	Statistical_EnterGame = 6,    //进入游戏
	Statistical_NoviceLevelStart = 7,    //新手关卡开始
	Statistical_NoviceLevelEnd = 8,    //新手关卡完成
	Statistical_CreationRoleScreen = 9,    //创建角色界面
	Statistical_CreationRoleSucceed = 10,    //创建角色成功
	Statistical_EnterMainLevel = 11,    //进入主线关卡
	Statistical_RoleLevelUp = 12,    //玩家等级提升
	Statistical_PrepaidScreen = 13,    //充值界面
	Statistical_PaySucceed = 14,    //付费成功
	Statistical_FBConnect = 15,    //facebook连接

    Statistical_FTUE=16,    //新手引导步骤
    Statistical_PlayerInfo=17,  //玩家信息
    Statistical_StartLoadNoviceLevel = 18,//开始加载新手关
    Statistical_EndLoadNoviceLevel = 19,//结束加载新手关
    Statistical_WhiteKnightAppeared = 20,    //白骑士首次出现，开始打
    Statistical_TheFirstPoint = 21,//击杀第一个史莱姆统计
    Statistical_TheSecondPoint = 22,    //击杀第二次史莱母
    Statistical_RobotAppeared = 23,   //机关人出现
    Statistical_RylaiAppeared = 24,    //  莱姆li第一次出现及击杀统计
    Statistical_BossAppeared = 25,    //boss出现
    Statistical_BossDeath = 26,    //boss死亡
    Statistical_SelectRoleStart = 27,    //选角色开始
    Statistical_SelectRoleEnd = 28,    //选角色结束
    /// <summary>
    /// The numbering resumes at 31, after the gap left by 29 and 30.
    /// </summary>
    Statistical_CompleteFirstFight = 31,//完成首次战斗
    Statistical_CompleteFirstSummon = 32,   //完成首次抽抽
    Statistical_CompleteSecondFight = 33,   //完成第二次战斗
    Statistical_CompleteSecondSummon = 34,   //完成第二次抽抽
    Statistical_CompleteNoviceBoot = 35,    //完成新手引导
    Statistical_FirstPay = 36,//首次充值
    Statistical_JumpGuide = 37, //跳过引导
    Statistical_CompleteGuide = 38,    //完成引导
    Statistical_CompletePay = 39,    //完成进程付费
}
