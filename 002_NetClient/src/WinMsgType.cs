/// <summary>
/// Messages of the window channel (WinMsg): UIWindowMgr's own (UI root, net link hint, team edit)
/// and those windows, models and stages send each other. Values are never stored or sent; only the
/// names matter.
/// </summary>
public enum WinMsgType
{
    // UIWindowMgr
    CreateUIRoot,               //创建UI根节点
    /// <summary>
    /// CreateUIRoot takes 0 and each member counts on by one, so this is 1; the group headings are
    /// plain comments and leave no gaps in the numbering.
    /// </summary>
    OpenLevelSelectWin,         //打开选关界面
    CloseTeamFormWin,           //关闭队伍界面
    StartTeamEdit,              //开始编队
    StartNetLinkHint,           //开始网络等待提示
    EndNetLinkHint,             //结束网络等待提示

    // Loading
    LoadResource,               //加载进度
    /// <summary>
    /// LoadResource above is 6, so the loading group runs from 6 to 10 and the battle group starts
    /// at 11.
    /// </summary>
    LoadingPveInit,             //PVE加载界面初始化
    LoadingTeamProgress,        //队伍加载进度
    LoadingForPveWinOpen,       //PVE加载界面打开
    LoadingForPveWinClosed,     //PVE加载界面关闭

    // Battle, story
    CountDownWinInit,           //倒计时界面初始化
    EnterMultipPlayerBattle,    //进入多人战斗
    MobaSkillEnterCDTime,       //技能进入冷却
    PvpGetItem,                 //PVP获得物品
    StoryOver,                  //剧情结束
    StorySecondActionEvent,     //剧情第二模式动作
    DialogueComplete,           //对话完成
    UI3DRemoveEvent,            //移除3D界面

    // World map, main city
    OnEnterWorldMap,            //进入世界地图
    ChapterWorldMapType,        //章节世界地图类型
    SetNorOrEliteShader,        //普通或精英着色
    IsCreateActivityBubble,     //是否创建活动气泡
    IsOpenDailySign,            //是否打开每日签到
    ActivityOver,               //活动结束
    GamePlayerIsRedPoint,       //玩法红点

    // Heroes, equipment, runes
    HeroLevelUp,                //英雄升级
    /// <summary>
    /// HeroLevelUp above is 26, so this group runs from 26 to RobAvoidWarOk at 43.
    /// </summary>
    HeroStarLevelUp,            //英雄升星
    OnRecv_HeroUpgrage,         //收到英雄升级
    PutOnEquip,                 //穿上装备
    onEquipUpgradeFinish,       //装备升级完成
    EquipRefineSuccess,         //装备精炼成功
    EquipStarLevelUpSuccess,    //装备升星成功
    HideAllEquipButtonSelectState,  //隐藏所有装备按钮选中状态
    OnHeroEquipWinClose,        //英雄装备界面关闭
    OnEquipStrengthenWinClose,  //装备强化界面关闭
    PyxUpSuccess,               //圣器强化成功
    PyxBreakSuccess,            //圣器突破成功
    SendPyxUpmaterialId,        //发送圣器强化材料
    SingleRuneInlay,            //单个符文镶嵌
    RuneInlayOnekey,            //一键镶嵌符文
    RecycleSelectChange,        //回收选择变化
    UgcCardUpgrade,             //UGC卡牌升级
    RobAvoidWarOk,              //免战成功

    // Chat, voice
    AddChatMessage,             //添加聊天消息
    ReceiveShowChat,            //收到显示聊天
    SetPrivateMessage,          //设置私聊
    SendVoice,                  //发送语音
    StopVoice,                  //停止语音

    // Guild
    GuildLogNotify,             //公会日志
    GuildMemberChange,          //公会成员变化
    GuildMoneyChange,           //公会资金变化
    GuildSkillBadgeChange,      //公会技能徽章变化
    GuildRankListTime,          //公会排行时间
    GuildFightStageUpdate,      //公会战阶段更新
    GuildFightPrepareJoin,      //公会战准备加入
    GuildFightPrepareExitInform,    //公会战准备退出
    GuildFightTeamChange,       //公会战队伍变化
    /// <summary>
    /// GuildFightOver is the last member, 58; a member added after it takes 59 and moves no earlier
    /// value, while one inserted higher up renumbers every member below it.
    /// </summary>
    GuildFightOver,             //公会战结束
}
