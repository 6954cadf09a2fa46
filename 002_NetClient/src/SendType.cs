/// <summary>
/// Every value is implicit, counting from 0 in line order; insert new members only at the end, or
/// all later values shift.
/// </summary>
public enum SendType
{
	DungeonLoadFinished = 0,    //副本加载完毕
	TranslateMaskDisapeared,    //过场蒙版消失
	DungeonCameraRoamEnd,    //副本摄像机漫游结束
	ActorCreate,    //角色创建
	ActorDead,    //角色死亡
	BossAppear,    //boss出现
	BossPropertyChange,    //BOSS属性值变化
	BossDead,    //boss死亡
	HeroComeOnTheStage,    //英雄上场
	HeroReborn,    //英雄复活
	AppointCaptain,    //指定队长
	ChangeTeamMate,    //更换队员
	HeroHpChange,    //英雄血量发生变化
	DungeonPass,    //副本关卡胜利
	DungeonFail,    //副本关卡失败
	BattleEnd,    //战斗结束
	ReStartBattle,    //重新开始战斗
	Victory,    //胜利
	ItemDrop,    //物品掉落
	PathFindingEnd,    //寻路结束
	HitCountChange,    //连击数变化
	HitCountClear,    //连击清零
	ActorSuperArmorEmpty,    //角色霸体被打碎
	ActorSuperArmorRegain,    //角色重新获得霸体
	ActorComboAttack,    //角色允许连击攻击
	ActorCastSpecialSkill,    //角色释放特殊技（特殊攻击）
	ActorCastSkill,    //角色释放技能
	ActorCastTeamSkill,    //角色释放战技
	ActorCastRageSkill,    //角色释放怒气技
	ActorNormalAttackComplete,    //角色普通攻击结束
	ActorCastOffsettingSkillComplete,    //角色抵消战技结束
	ActorCastSkillComplete,    //角色技能释放结束
	ActorCaskTeamSkillComplete,    //角色战技释放结束
	ActorCaskRageSkillComplete,    //角色怒气技释放结束
	ActorSkillInterruptted,    //角色技能被打断
	BackToThePast,    //回到过去
	BackToNow,    //回到现在
	GoToTheFuture,// 前往未来
	BattleTeamShow,    //战队展示
	MapTriggerPrompt,    //地图触发提示
	TeamSkillShowStart,    //战技展示开始
	TeamSkillShowEnd,    //战技展示结束
	StartStagePhaseCountdown,    //开始关卡阶段倒计时
	StageIntroduce,    //关卡简介
	EnterStage,    //进入关卡
	QuitStage,    //退出关卡
	EnterNextStage,    //进入下一关
	StarRating1,    //第一个星级达成
	StarRating2,    //第二个星级达成
    StarRating3,    //第三个星级达成
    ShowBuildingStationAward,    //显示站场奖励标记
    GatherBuildingStationAward,   //领取建筑站场资源
    BuildingStartUpgrade,   //建筑开始升级
    HideBuildingUpgradeProgress,   // 隐藏升级留言
    BuildingUpgradeComplete,   //建筑升级完成
    BuildingUnLock,   //建筑解锁       
    BuildingMailGet,    //领取邮件奖励
    BuildingMailColsed,  //关闭邮件界面
    ProductQuickenStart, //制作加速开始
    ProductQuikenEnd,   //制作加速结束
    SKITPVPStage,    //显示PVP冲杀阶段
    PVPOVER,    //PVP结束
    StartShowLuckDrawHero,    //开始显示幸运转盘的顶级英雄掉落
    StopShowLuckDrawHero,  //停止幸运转盘的顶级英雄掉落
    ResourceBuyReturn,     //资源商店购买返回
    MopupItemAniEnd,   //扫荡完成后物品飞入背包的动画播放结束
    ArenaShopBuyReturn,    //竞技场商店购买返回
    MainCityCameraMovingEnd,    //主城镜头切换结束
    AreaStageCamDrag,  //区域地图镜头拖拽
    TeamLevelUpgrade,  //团队等级升级
    GeneralShopBuyReturn,   //通用商店购买返回
    OnEnterAreaMap,  //开始进入区域地图
    OnLeaveAreaMap,   //离开区域地图
    AreaChallengeNewPassAniEnd, //区域挑战过了到下一个章节后的动画演完了
    BuildingWaitForUnLock,   //建筑等待解锁
    GradualePlayAnimation,  //播放动画
    GradualePlayEffectCircleChang, //播放特效圈换人物
    AccountLoginCallBack,  //登录界面登录返回
    LoginWinClose,//登录相关窗口关闭
    E_UGCGlobalSkillReady,  //必杀技条长满
    E_UGCActorCreated,//角色创建
    E_UGCActorDead,  //角色死亡
    E_UGCAttackHeroDead,//攻方英雄死亡
    E_UGCBattleFlagChange,//战斗旗帜
    UGCCampInfoSaveSuccess,//保存阵型设置成功
    ActorForceSkillEnable,//必杀技技能可用状态改变
    DefendTargetHpChange, //水晶血量值改变
    HeroDeath,                  //英雄死亡
    MobDeath,                   //敌方死亡

    /// <summary>
    /// The Yaya block continues the implicit count, so its numbers depend on every member above it.
    /// </summary>
    YayaRTSDKAuthResp,
    YayaRTSDKLoginResp,
    YayaRTSDKLoginWithTTAuthResp,
    YayaRTSDKLoginWithTTResp,
    YayaRTSDKReLoginResp,
    YayaRTSDKLogoutResp,
    YayaRTSDKChatMicResp,
    YayaRTSDKIsPlayingVoiceResp,
    YayaRTSDKSendRealTimeVoiceErrResp,
    YayaRTSDKUserStateChangeResp,
    YayaRTSDKKickOutResp,
    YayaRTSDKMicSettingResp,
    YayaRTSDKMicModeChangeResp,
    EnterUGCMap,                //进入自建地图
    LeaveUGCMap,                //退出自建地图
    UGCTimesUp,                 //自建时间到
    UGCBuffGained,              //获取到buff
    ExitCastleEdit,             //退出自建编辑界面
    DoubleClick,                //双击界面
    UGCCardStartDrag,           //开始拖动卡槽

    UGCCardEndDrag,                 //拖动卡槽结束

    UGCCardDataChanged,             //卡槽状态变化

    UGCShowMessage,             //显示自建消息
    DungeonStageMessageTip,             //副本关卡信息提示
    BossHpChange,         //BOSS血量发生变化

    DungeonItemDrop,            //主城掉落
    DungeonBreakBox,            //主城破箱子特殊提示

    BossDeathByActorOrSkill,    //BOSS被角色击杀

    BossArriveInInterceptMode,  //BOSS到达拦截模式
    HeroHurtByTrap,             //主城英雄受伤
    SaveNpc,                    //主城拯救NPC

    GetSceneBuff,   //获得场景BUFF
	DefendTowerDeath,  //保卫塔死亡
    UGCChestOpened,  //城门开了或关了              //城门状态修改
    UGCChestStateChange,                //城门状态改变

    EquipGlyStageChange,       //装备傲之纹章 变化

    GetNewHero,                //获得新英雄

    HeroActiveSuccess,     //英雄激活成功

    HeroTrainSuccess,                   //英雄练度升级成功

    HeroTrainSaveSuccess,               //保存英雄练度成功

    HeroRankLevelUpSuccess,             //英雄军衔升级(进阶)成功

    HeroStarUpSuccess,                  //英雄升星成功
    HeroExpChange,                      //英雄经验变化

    HeroSkillUp,                    //英雄技能升级


    HeroBreakSuccess,                   //英雄突破(觉醒)成功

    StrotyComplete,                     //剧情播放完成


    CancleNetFightMatch,       //取消匹配



    StageReVanquish,                    //关卡扫荡


    TrialRushSuccess,                    //试练之地关卡一键通关成功
    BossInvadeFail,                            //魔物庇护失败
    StagePassOk,                        //通关OK
    StageFirstPass,                        //首次通关
    RobLongRange,                        //抢矿极限战斗
    RobQuickEnd,                        //抢矿快速战斗
    TowerFightBegin,                    //开始勇者之塔战斗

    BuyExpBookSuccess,                      //购买书籍成功
    BossGetScoreRewardsSuccess,                      //领取了积分奖励
    SetBattleWinSkillButtonActive,       //胜利进度完成前，关闭自动施法按钮


    NoviceStageSelectHero,              // 新手关开始创角色
    NoviceStageCloseOrOpenCreateRoleWin,//新手关关闭或打开了创角色窗口

    GuildSceneCloseToBuilding,        //玩家接近建筑
    GuildSceneCloseToBuildingOpen,  //是否打开建筑界面
    GuildSceneLeaveBuilding,  //玩家离开建筑

    StartPveBattleWinCountDown,//开始战之自动结束倒计时

    PveTaskProgress, //战功

    TrailsTargetInfo,//试炼任务信息
    GuideOver,   //引导结束

    BossEnterFinalStage, //Boss进入决战

    PVPFailWinOpend, //pvp失败窗口开启
    TeamLevelUpWinClose,    //团队升级窗口关闭
    ResetChallangeNum,    //区域地图重置挑战次数

    StarRatingBossKnockDown,        //BOSS倒地
    StarRatingKnockDownDamage,        //公会战BOSS倒地伤害
    StarRatingPobatiDamage,        //战斗结束时波巴提剩余血量
    StarRatingPobatiTime,        //战斗结束时间
    StarRatingPlayerKnockDown,        //玩家倒地成功次数
    StarRatingKnockDownNumber,        //同时BOSS倒地次数
    StarRatingBossDebuff,        //BOSS控制免疫
    StarRatingRageKill,        //怒气秒
    StarRatingRageSkill,        //全队怒气技
    StarRatingLianji,        //连击数
    StarRatingLianjiEvaluate,        //连击数评价
    GB5v5ActorCreate,            //获得5v5实体
    GB5v5ActorRemove,           //删除5v5实体
    GB5v5ActorChange,           //5v5实体变化
    GB5v5BuffCreate,            //创建BUFF
    GB5v5BuffRemove,            //移除BUff

    HeroSkillLoadingStart,      //开始读条

    HeroSkillLoadingInterrupt,      //读条被打断

    HeroDeformation,              //英雄变形

    HeroActorChange, //英雄变化

    HeroAttributeChange, //英雄属性变化

    SDKBindingFailuredCallBack,     //绑定账号失败回掉
    SDKBindingSucceedCallBack,      //绑定账号成功回掉
    DailySocialShare,               //社区日常分享回掉方法
    SpecialSkillGuide,              //“必杀技”指引的通知
   
    ShowBattleItemDrop,           //战后掉落
    BossInvadeBossDead,
    UGCModeWin,                 //UGC模式胜利
    UGCModeFail,                //UGC模式失败
    UGCActorCreated,                //自建地图角色创建（类型，ActorInfo）
    GetStageStarRewardSuccess,      //领取关卡星级奖励成功
}   
