/*
 * Keeps the player's own account state on the client: VIP, team level and experience, combat
 * power, guild, and several activity flags and timers, mostly held as UniRx reactive properties
 * that other code can observe. Init creates any missing properties, resets the plain counters and
 * registers handlers on LogicSession and MsgSender; UnInit removes the same handlers, so the two
 * are called as a pair and Init must come first. Server notifications are unpacked in the handlers
 * and written into the properties, or passed on to other models taken from PersistentMgr.
 * Countdowns for the VIP cooldown, the flash discount and the opening-server event run as
 * GameTimer update callbacks that remove themselves when they expire. Notification switches are
 * persisted through LocalSave and forwarded to CatNotificationMgr.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LuaFramework;
using NetClient;
using UniRx;
using UnityEngine;

/// <summary>
/// 队长信息管理
/// </summary>
public class CharacterMgr : Singleton<CharacterMgr>, ICharacterCombatPower
{
    /// <summary>
    /// Init sets this back to true each time it runs.
    /// </summary>
    public bool         isFristChangePlayerName = true;
    
    //记录战斗力偏差表
    public int CombatPowerDeviationValue;

    //VIP升级倒计时秒数（冷却时间）（根据确认升级后记录的时间和服务器回馈的Vip升级时间为准）
    public int VipUpCountDown;

    //记录历史累计购买钻石 
    public int historyBuyDiaTotal;
    
    /// <summary>
    /// Maps a VIP level to whether its gift has been bought. It is filled from a bit mask by
    /// UpdateVipGiftBuyFlag and read by GetVipGiftBuyFlag.
    /// </summary>
    private Dictionary<int, bool> vipGiftBuyFlag = new Dictionary<int, bool>();

    public UniRx.ReactiveProperty<int> VipLevel { get; private set; }         // VipLevel
    public UniRx.ReactiveProperty<int> VipExp { get; private set; }           // VIP当前等级经验
    public UniRx.ReactiveProperty<string> TeamName { get; private set; }      // 队伍名称
    public UniRx.ReactiveProperty<int> TeamLevel { get; private set; }        // 队伍等级
    public UniRx.ReactiveProperty<string> TeamHeadFrame { get; private set; } // 队长头像框
    public UniRx.ReactiveProperty<int> TeamHeadIconId { get; private set; }   // 头像Id
    public UniRx.ReactiveProperty<int> Sex { get; set; }             // 性别
    public UniRx.ReactiveProperty<int> CombatPower { get; private set; }      // 战斗力
    public UniRx.ReactiveProperty<string> GuildName { get; private set; }     // 联盟名
    public UniRx.ReactiveProperty<int> GuildId { get; private set; }          // 联盟Id
    public UniRx.ReactiveProperty<int> HeroLevelUpperLimit { get; private set; }// 英雄等级上限
    public UniRx.ReactiveProperty<int> PlayerId { get; private set; }          // 玩家Id
    public UniRx.ReactiveProperty<int> ServerId { get; private set; }          // 服务器Id

    public UniRx.ReactiveProperty<int> Exp { get; private set; }

    public UniRx.ReactiveProperty<int> ExpUpgradeNeed { get; private set; }

    public UniRx.ReactiveProperty<int> curAreaIndex { get; private set; }

    public UniRx.ReactiveProperty<int> UgcScore { get; private set; }

    // 历史最高等级
    public UniRx.ReactiveProperty<int> historyhighest { get; set; }

    public int newMail { get; set; }

    //符文商店次数
    public UniRx.ReactiveProperty<int> GlyphsRandom { get; set; }

    //符文钻石商店次数
    public UniRx.ReactiveProperty<int> GlyphsDiamondRandom { get; set; }

    //PVP免费刷新次数
    public UniRx.ReactiveProperty<int> PvpRefreshNum { get; set; }

    public int ArenaFightCountBuy { get; set; } = 0; //竞技场购买次数

    // 充值开关
    public UniRx.ReactiveProperty<bool> isRecharge { get; set; }

    // 是否有公告
    public UniRx.ReactiveProperty<bool> isShowNotice { get; set; }
    

    // 开服活动开关
    public UniRx.ReactiveProperty<bool> OpenServiceFlag { get; set; }

    // 开服活动开关
    public UniRx.ReactiveProperty<bool> OpenServiceSwitch { get; set; }

    // 开服的活动领取
    public UniRx.ReactiveProperty<bool> OpenServiceDayFlag { get; set; }

    // 限时折扣开关
    public UniRx.ReactiveProperty<bool> isTriggeredDiscount { get; set; }

    public int RoleHeroId { get; set; }

    public int MeleeBattleWeekKillNum { get; set; }
    public int MeleeBattleWeekScore { get; set; }
    public int MeleeBattleWeekJoinTimes { get; set; }
    public int MeleeBattleRank { get; set; }

    //—开服活动开关的倒计时
    public float OpenServiceCountDown;
    //—限时9折倒计时时间
    public float TriggeredDiscountCountdownTime;

    /// <summary>
    /// Wall-clock time of the last discount countdown tick. The next tick subtracts the real time
    /// elapsed since this moment.
    /// </summary>
    private System.DateTime oldDateTime;

    private bool isTip;

    // 推送通知开关
    public bool NoticeSwitch_All
    {
        // Reads true when the key has never been saved. Each per-category getter below ANDs its
        // own key with this one, so turning the master off makes all of them read false while
        // their saved values stay unchanged.
        get { return LocalSave.GetBool("NoticeSwitch_All", true); }
        set
        {
            // Only the master key is stored here. The per-category keys are not touched, so their
            // saved values come back into effect when the master is switched on again.
            LocalSave.SetBool("NoticeSwitch_All", value);
            if (value == true)
            {
                CatNotificationMgr.Instance.OpenAllNotification();
            }
            else
            {
                CatNotificationMgr.Instance.CleanAllNotification();
            }
        }
    }
    public bool NoticeSwitch_energyRefill
    {
        // The setter below writes only its own key and calls CatNotificationMgr without checking
        // NoticeSwitch_All. The master switch affects only what this getter returns.
        get { return LocalSave.GetBool("NoticeSwitch_energyRefill", true) && NoticeSwitch_All; }
        set
        {
            LocalSave.SetBool("NoticeSwitch_energyRefill", value);
            if (value == true)
            {
                // One energy switch controls three notification ids: easy, normal and nightmare.
                CatNotificationMgr.Instance.OpenNotification((int)NotificationEventInfoID.NotificationEventInfoEnregyCanGetEasy);
                CatNotificationMgr.Instance.OpenNotification((int)NotificationEventInfoID.NotificationEventInfoEnregyCanGetNormal);
                CatNotificationMgr.Instance.OpenNotification((int)NotificationEventInfoID.NotificationEventInfoEnregyCanGetNightmare);
            }
            else
            {
                CatNotificationMgr.Instance.CleanNotification((int)NotificationEventInfoID.NotificationEventInfoEnregyCanGetEasy);
                CatNotificationMgr.Instance.CleanNotification((int)NotificationEventInfoID.NotificationEventInfoEnregyCanGetNormal);
                CatNotificationMgr.Instance.CleanNotification((int)NotificationEventInfoID.NotificationEventInfoEnregyCanGetNightmare);
            }
        }
    }
    public bool NoticeSwitch_energyMax
    {
        get { return LocalSave.GetBool("NoticeSwitch_energyMax", true) && NoticeSwitch_All; }
        set
        {
            LocalSave.SetBool("NoticeSwitch_energyMax", value);
            if (value == true)
            {
                CatNotificationMgr.Instance.OpenNotification((int)NotificationEventInfoID.NotificationEventInfoEnergyLimit);
            }
            else
            {
                CatNotificationMgr.Instance.CleanNotification((int)NotificationEventInfoID.NotificationEventInfoEnergyLimit);
            }
        }
    }
    public bool NoticeSwitch_vigorMax
    {
        get { return LocalSave.GetBool("NoticeSwitch_vigorMax", true) && NoticeSwitch_All; }
        set
        {
            LocalSave.SetBool("NoticeSwitch_vigorMax", value);
            if (value == true)
            {
                CatNotificationMgr.Instance.OpenNotification((int)NotificationEventInfoID.NotificationEventInfoVigorLimit);
            }
            else
            {
                CatNotificationMgr.Instance.CleanNotification((int)NotificationEventInfoID.NotificationEventInfoVigorLimit);
            }
        }
    }
    public bool NoticeSwitch_petroleumMax
    {
        get { return LocalSave.GetBool("NoticeSwitch_petroleumMax", true) && NoticeSwitch_All; }
        set
        {
            LocalSave.SetBool("NoticeSwitch_petroleumMax", value);
            if (value == true)
            {
                CatNotificationMgr.Instance.OpenNotification((int)NotificationEventInfoID.NotificationEventInfoPetroleumLimit);
            }
            else
            {
                CatNotificationMgr.Instance.CleanNotification((int)NotificationEventInfoID.NotificationEventInfoPetroleumLimit);
            }
        }
    }
    public bool NoticeSwitch_buildingUpGradeDone
    {
        get { return LocalSave.GetBool("NoticeSwitch_buildingUpGradeDone", true) && NoticeSwitch_All; }
        set
        {
            LocalSave.SetBool("NoticeSwitch_buildingUpGradeDone", value);
            if (value == true)
            {
                CatNotificationMgr.Instance.OpenNotification((int)NotificationEventInfoID.NotificationEventInfoBuildingUpGradeDone);
            }
            else
            {
                CatNotificationMgr.Instance.CleanNotification((int)NotificationEventInfoID.NotificationEventInfoBuildingUpGradeDone);
            }
        }
    }
    public bool NoticeSwitch_buildingGarrisonDone
    {
        get { return LocalSave.GetBool("NoticeSwitch_buildingGarrisonDone", true) && NoticeSwitch_All; }
        set
        {
            LocalSave.SetBool("NoticeSwitch_buildingGarrisonDone", value);
            if (value == true)
            {
                // This switch covers four notification ids at once: mine robbed, factory
                // production done, repeat battle and tower boss challenge done.
                CatNotificationMgr.Instance.OpenNotification((int)NotificationEventInfoID.NotificationEventInfoMineRobbed);
                CatNotificationMgr.Instance.OpenNotification((int)NotificationEventInfoID.NotificationEventInfoMineFactoryProductDone);
                CatNotificationMgr.Instance.OpenNotification((int)NotificationEventInfoID.NotificationEventInfoRepeatBattle);
                CatNotificationMgr.Instance.OpenNotification((int)NotificationEventInfoID.NotificationEventInfoTowerBossChallengeDone);
            }
            else
            {
                CatNotificationMgr.Instance.CleanNotification((int)NotificationEventInfoID.NotificationEventInfoMineRobbed);
                CatNotificationMgr.Instance.CleanNotification((int)NotificationEventInfoID.NotificationEventInfoMineFactoryProductDone);
                CatNotificationMgr.Instance.CleanNotification((int)NotificationEventInfoID.NotificationEventInfoRepeatBattle);
                CatNotificationMgr.Instance.CleanNotification((int)NotificationEventInfoID.NotificationEventInfoTowerBossChallengeDone);
            }
        }
    }
    public bool NoticeSwitch_duelDoublePoint
    {
        get { return LocalSave.GetBool("NoticeSwitch_duelDoublePoint", true) && NoticeSwitch_All; }
        set
        {
            LocalSave.SetBool("NoticeSwitch_duelDoublePoint", value);
            if (value == true)
            {
                CatNotificationMgr.Instance.OpenNotification((int)NotificationEventInfoID.NotificationEventInfoDuelDoublePoint);
            }
            else
            {
                CatNotificationMgr.Instance.CleanNotification((int)NotificationEventInfoID.NotificationEventInfoDuelDoublePoint);
            }
        }
    }
    public bool NoticeSwitch_arenaReward
    {
        get { return LocalSave.GetBool("NoticeSwitch_arenaReward", true) && NoticeSwitch_All; }
        set
        {
            LocalSave.SetBool("NoticeSwitch_arenaReward", value);
            if (value == true)
            {
                CatNotificationMgr.Instance.OpenNotification((int)NotificationEventInfoID.NotificationEventInfoArenaReward);
            }
            else
            {
                CatNotificationMgr.Instance.CleanNotification((int)NotificationEventInfoID.NotificationEventInfoArenaReward);
            }
        }
    }

    public bool hasNewTeamLevelBehavior
    {
        // Set to true by OnUpdateTeamLevelUpRewardNotify when the team level rises. Other code
        // reads it and clears it. UnInit resets it to false.
        get { return m_HasNewTeamLevelBehavior; }
        set { m_HasNewTeamLevelBehavior = value; }
    }

    /// <summary>
    /// Holds the reward from the most recent level-up notify in which the level rose. It is
    /// replaced on each later rise.
    /// </summary>
    public GainItemBatch teamLevelUpItemBatch { get; private set; }

    private bool m_HasNewTeamLevelBehavior;

    public bool hasNewVipLevelBehavior
    {
        // Set to true by OnVipLevelChangeNotify when the VIP level rises. UnInit resets it.
        get { return m_HasNewVipLevelBehavior; }
        set { m_HasNewVipLevelBehavior = value; }
    }

    private bool m_HasNewVipLevelBehavior;

    #region 在线活动

    public ReactiveProperty<bool> OnlineRewardsSwitch { get; set; }

    //登录时间
    private DateTime loginTime;

    public DateTime LoginTime
    {
        get { return loginTime; }
        set { loginTime = value; }
    }

    //点击“活动”按钮时的时间
    private DateTime loginTimeByOnlineRewards;

    /// <summary>
    /// Updated in OnTeamLevelChangeNotify at the moment OnlineRewardsSwitch changes from false to
    /// true. GetOnlineRewardTime measures elapsed time from this moment.
    /// </summary>
    public DateTime LoginTimeByOnlineRewards
    {
        get { return loginTimeByOnlineRewards; }
        set { loginTimeByOnlineRewards = value; }
    }

    //统计在线时间（不包括本次在线时间）
    private int onlineActivitySeconds;

    public int OnlineActivitySeconds
    {
        get { return onlineActivitySeconds; }
        set { onlineActivitySeconds = value; }
    }

    //在线活动奖励领取状态
    private int onlineActivityRewardsState;

    /// <summary>
    /// Bit mask of claimed online-activity rewards. Activity id n uses bit n-1, and
    /// GetOnlineActivityRewardsState reads it.
    /// </summary>
    public int OnlineActivityRewardsState
    {
        get { return onlineActivityRewardsState; }
        set { onlineActivityRewardsState = value; }
    }
    #endregion

    //创建角色时间
    private System.DateTime createRoleTime;

    public System.DateTime CreateRoleTime
    {
        get { return createRoleTime; }
        set { createRoleTime = value; }
    }

    private bool isLogined;

    public bool IsLogined
    {
        get { return isLogined; }
        set { isLogined = value; }
    }

    public bool isClickMainWinChallengeButton;

    public void Init()
    {
        // The ?? operator keeps an existing ReactiveProperty on a repeated Init, so subscriptions
        // made to it earlier stay attached. Only properties that are still null get these default
        // values, for example head icon 111, team level 1 and area index -1. The plain fields
        // further down are reset unconditionally.
        VipLevel                           = VipLevel ?? new ReactiveProperty<int>(0);
        VipExp                             = VipExp ?? new ReactiveProperty<int>(0);
        TeamName                           = TeamName ?? new ReactiveProperty<string>();
        TeamLevel                          = TeamLevel ?? new ReactiveProperty<int>(1);
        TeamHeadFrame                      = TeamHeadFrame ?? new ReactiveProperty<string>();
        TeamHeadIconId                     = TeamHeadIconId ?? new ReactiveProperty<int>(111);
        CombatPower                        = CombatPower ?? new ReactiveProperty<int>(0);
        GuildName                          = GuildName ?? new ReactiveProperty<string>();
        GuildId                            = GuildId ?? new ReactiveProperty<int>();
        HeroLevelUpperLimit                = HeroLevelUpperLimit ?? new ReactiveProperty<int>();
        PlayerId                           = PlayerId ?? new ReactiveProperty<int>(0);
        ServerId                           = ServerId ?? new ReactiveProperty<int>(0);
        UgcScore                           = UgcScore ?? new ReactiveProperty<int>(0);
        Exp                                = Exp ?? new ReactiveProperty<int>();
        historyhighest                     = historyhighest ?? new ReactiveProperty<int>();
        GlyphsRandom                       = GlyphsRandom ?? new ReactiveProperty<int>(10);
        GlyphsDiamondRandom                = GlyphsDiamondRandom ?? new ReactiveProperty<int>();
        PvpRefreshNum                      = PvpRefreshNum ?? new ReactiveProperty<int>(0);
        ExpUpgradeNeed                     = ExpUpgradeNeed ?? new ReactiveProperty<int>();
        curAreaIndex                       = curAreaIndex ?? new ReactiveProperty<int>(-1);
        Sex                                  = Sex ?? new ReactiveProperty<int>(1);
        isFristChangePlayerName            = true;
        isRecharge                         = isRecharge ?? new ReactiveProperty<bool>(false);
        isShowNotice                       = isShowNotice ?? new ReactiveProperty<bool>(false);
        isTriggeredDiscount                = isTriggeredDiscount ?? new ReactiveProperty<bool>(false);
        VipUpCountDown                     = 0;
        historyBuyDiaTotal                 = 0;
        OpenServiceFlag                    = OpenServiceFlag ?? new ReactiveProperty<bool>(false);
        OpenServiceSwitch                  = OpenServiceSwitch ?? new ReactiveProperty<bool>(false);
        OpenServiceDayFlag                 = OpenServiceDayFlag ?? new ReactiveProperty<bool>(false);
        OnlineRewardsSwitch                = OnlineRewardsSwitch ?? new ReactiveProperty<bool>(false);
        onlineActivityRewardsState         = 0;
        onlineActivitySeconds              = 0;
        isLogined                          = false;
        isClickMainWinChallengeButton = false;

        // ResetNotify has two handlers registered, OnRecv_ResetNotify and OnResetNotify.
        // LuckyDiscountNotify and UpdateHeroPowerNotify go through both the normal and the
        // internal registration methods, so either path reaches the same handler. UnInit must
        // unregister each of these pairs the same way.
        LogicSession.Instance.RegNotifyHandler(InCodes.ResetNotify, OnRecv_ResetNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.RecvNewMailNotify, OnRecv_ReadNewMail);
        LogicSession.Instance.RegNotifyHandler(InCodes.MaxPowerChangedNotify, OnRecv_MaxPowerChangedNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.ChatWorldNotify, OnRecv_ChatWorld);
        LogicSession.Instance.RegNotifyHandler(InCodes.GmScrollerMessageNotify, OnRecv_ChatSys);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateTeamLevelNotify, OnTeamLevelChangeNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateTeamLevelUpRewardNotify, OnUpdateTeamLevelUpRewardNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateVipInfoNotify, OnVipLevelChangeNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.ActivityFirstRechargeOkNotify, OnActivityFirstRechargeOkNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.GuildAddHeroShardHelpNotify, OnAddHeroShardHelpNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.GuildUpdateHeroShardHelpNotify, OnUpdateHeroShardHelpNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.ResetNotify, OnResetNotify);
        LogicSession.Instance.RegInteralNotifyHandler(InCodes.LuckyDiscountNotify, OnTriggeredDiscountOnNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.LuckyDiscountNotify, OnTriggeredDiscountOnNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateHeroPowerNotify, OnUpdateHeroPowerNotify);
        LogicSession.Instance.RegInteralNotifyHandler(InCodes.UpdateHeroPowerNotify, OnUpdateHeroPowerNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UgcUpdateScoreNotify, OnUGCScoreUpdateNotify);
        MsgSender.RegisterMsg(SendType.SDKBindingFailuredCallBack, OnSDKBindingCallBack);
    }

    /// <summary>
    /// Clears only the two behavior flags and the guild id and name, then unregisters everything
    /// Init registered. The other properties keep their values and instances, so a later Init
    /// reuses them. GuildId and GuildName are dereferenced directly, so Init must have run first.
    /// </summary>
    public void UnInit()
    {
        hasNewTeamLevelBehavior = false;
        hasNewVipLevelBehavior  = false;
        GuildId.Value           = 0;
        GuildName.Value         = string.Empty;
        LogicSession.Instance.UnregNotifyHandler(InCodes.ResetNotify, OnRecv_ResetNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.RecvNewMailNotify, OnRecv_ReadNewMail);
        LogicSession.Instance.UnregNotifyHandler(InCodes.MaxPowerChangedNotify, OnRecv_MaxPowerChangedNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.ChatWorldNotify, OnRecv_ChatWorld);
        LogicSession.Instance.UnregNotifyHandler(InCodes.GmScrollerMessageNotify, OnRecv_ChatSys);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateTeamLevelNotify, OnTeamLevelChangeNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateTeamLevelUpRewardNotify, OnUpdateTeamLevelUpRewardNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateVipInfoNotify, OnVipLevelChangeNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.ActivityFirstRechargeOkNotify, OnActivityFirstRechargeOkNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.GuildAddHeroShardHelpNotify, OnAddHeroShardHelpNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.GuildUpdateHeroShardHelpNotify, OnUpdateHeroShardHelpNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.ResetNotify, OnResetNotify);
        LogicSession.Instance.UnregInteralNotifyHandler(InCodes.LuckyDiscountNotify, OnTriggeredDiscountOnNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.LuckyDiscountNotify, OnTriggeredDiscountOnNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateHeroPowerNotify, OnUpdateHeroPowerNotify);
        LogicSession.Instance.UnregInteralNotifyHandler(InCodes.UpdateHeroPowerNotify, OnUpdateHeroPowerNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UgcUpdateScoreNotify, OnUGCScoreUpdateNotify);
        MsgSender.UnregisterMsg(SendType.SDKBindingFailuredCallBack, OnSDKBindingCallBack);
    }

    /// <summary>
    /// 更新VIP礼包购买Flag
    /// </summary>
    /// <param name="_flag">flag转换成的二进制字符串， _flag&{2^vipLv}==1 ==》已购买ed</param>
    public void UpdateVipGiftBuyFlag(int _flag)
    {
        // When _flag is 0 the loop does not run, so flags recorded earlier stay as they were.
        if (_flag != 0)
        {
            int remainingBits = _flag;
            // Reads the mask one bit per VIP level, lowest bit first. For example, _flag 5 (binary
            // 101) with RefVip.Count 4 gives level 0 true, level 1 false, level 2 true and level 3
            // false. Levels at or above RefVip.Count are never written.
            for (int _vipLv = 0; _vipLv < RefVip.Count; _vipLv++)
            {
                vipGiftBuyFlag[_vipLv] = remainingBits % 2 == 1;
                if (remainingBits != 0)
                {
                    // Integer division by 2 drops the bit just read, shifting the next level's bit
                    // into position.
                    remainingBits = Mathf.FloorToInt(remainingBits / 2); }
                else
                {
                    remainingBits = 0;
                }
            }
        }
    }

    /// <summary>
    /// This method and the four after it only show a localized "not available" tip and change no
    /// state.
    /// </summary>
    public void DoSetHeadIcon()
    {
        GameMessage.TipsMessage(RefLanguage.GetLanguage("PortraitChangeNotAvailable").Content);
    }

    public void DoChangeName()
    {
        GameMessage.TipsMessage(RefLanguage.GetLanguage("TeamNameChangeNotAvailable").Content);
    }

    public void DoBindAccount()
    {
        GameMessage.TipsMessage(RefLanguage.GetLanguage("AccountBindingNotAvailable").Content);
    }

    public void DoExitGuild()
    {
        GameMessage.TipsMessage(RefLanguage.GetLanguage("GuildQuiNotAvailable").Content);
    }

    public void DoOpenSystemSet()
    {
        GameMessage.TipsMessage(RefLanguage.GetLanguage("SystemSettingsNotAvailable").Content);
    }

    public bool GetVipGiftBuyFlag(int _vipLevel)
    {
        // A level that UpdateVipGiftBuyFlag never wrote counts as not bought.
        return vipGiftBuyFlag.ContainsKey(_vipLevel) && vipGiftBuyFlag[_vipLevel];
    }

    public void ChangeTeamName(string _name)
    {
        // A null or empty name is ignored. A valid one also updates
        // ThirdPlatformConfig.PlayerName, which is later sent in the team level-up statistics
        // string.
        if (!string.IsNullOrEmpty(_name))
        {
            TeamName.Value                  = _name;
            ThirdPlatformConfig.PlayerName = _name;
        }
    }

    public void ChangeTeamHeadIcon(int _iconId)
    {
        TeamHeadIconId.Value = _iconId;
    }

    public void ChangeCombatPower(int _value)
    {
        // Only increases count toward the deviation. For example, going from 100 to 130 adds 30; a
        // later drop to 90 adds nothing but still updates CombatPower.
        if (_value > CombatPower.Value)
        {
            CombatPowerDeviationValue = CombatPowerDeviationValue + (_value - CombatPower.Value);
        }

        CombatPower.Value = _value;
    }

    /// <summary>
    /// Returns the power gained since the last call and resets it to zero, so two calls in a row
    /// give the amount and then 0.
    /// </summary>
    public int GetCombatPowerDeviationValue()
    {
        int devalue = CombatPowerDeviationValue;
        CombatPowerDeviationValue = 0;
        return devalue;
    }

    /// <summary>
    /// 开始VIP升级冷却时间倒计时
    /// </summary>
    public void StartVipUpCountDown()
    {
        // Removing the callback before adding it keeps it registered only once, even if this is
        // called repeatedly.
        GameTimer.Instance.UpdateCallBack.Del(VipUpCountDownUpdate);
        GameTimer.Instance.UpdateCallBack.Add(VipUpCountDownUpdate);
    }

    private float deltaTime;

    private void VipUpCountDownUpdate(float _deltaTimie)
    {
        // At most one second is taken off per frame. For example, deltas of 0.6 and 0.6 give 1.2,
        // which is over 1, so VipUpCountDown drops by one and 0.2 carries over. Because the check
        // is strictly greater than 1, exactly 1.0 waits for the next frame.
        if (VipUpCountDown > 0)
        {
            deltaTime += _deltaTimie;
            if (deltaTime > 1)
            {
                deltaTime--;
                VipUpCountDown--;
            }
        }
        else
        {
            //倒计时结束，请求刷新界面
            Util.CallMethod("VipQueryInfo", "SendPotocolToServer");
            //停止倒计时
            GameTimer.Instance.UpdateCallBack.Del(VipUpCountDownUpdate);
        }
    }

    private void OnRecv_ResetNotify(ProtoRecv _protoRecv)
    {
        // Resets the chapter daily challenge counts and then broadcasts ResetChallangeNum so
        // listeners can refresh. OnResetNotify is also registered for this notification.
        ChapterModel model = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        model.ResetDailyChallengeTimes();
        MsgSender.SendMsg(SendType.ResetChallangeNum);
    }

    private void OnRecv_ReadNewMail(ProtoRecv _protoRecv)
    {
        IMailBoxEditor model = Singleton<PersistentMgr>.Instance.GetInterface<IMailBoxEditor>();
        model.GetNewMail();
    }

    private void OnRecv_ChatWorld(ProtoRecv _protoRecv)
    {
        // Each world chat message is unpacked, wrapped in a ChatData and handed to the IChatData
        // model.
        ChatWorldNotify _notify = new ChatWorldNotify();
        _protoRecv.UnPack(_notify);

        IChatData model = Singleton<PersistentMgr>.Instance.GetInterface<IChatData>();
        ChatData  data  = new ChatData(_notify._data);
        CatDebugger.Log("OnRecv_ChatWorld" + _notify._data._sname);
        model.ReceiveWorld(data);
    }

    private void OnRecv_MaxPowerChangedNotify(ProtoRecv _protoRecv)
    {
        // Only unpacks the message; nothing from it is stored.
        MaxPowerChangedNotify _notify = new MaxPowerChangedNotify();
        _protoRecv.UnPack(_notify);
    }

    private void OnRecv_ChatSys(ProtoRecv _protoRecv)
    {
        GmScrollerMessageNotify _notify = new GmScrollerMessageNotify();
        _protoRecv.UnPack(_notify);

        IChatData model = Singleton<PersistentMgr>.Instance.GetInterface<IChatData>();
        // The ChatData is built for every message, but it is delivered to the chat list only when
        // the type is not 1.
        ChatData  data  = new ChatData(ChatType.SysChat, _notify._message_content, _notify._type);
        if (_notify._type != 1) //跑马灯操作不到聊天列表
        {
            model.ReceiveSysChat(data);
        }
    }

    private void OnTeamLevelChangeNotify(ProtoRecv _protoRecv)
    {
        UpdateTeamLevelNotify _notify = new UpdateTeamLevelNotify();
        _protoRecv.UnPack(_notify);
        // The server values overwrite the local level and experience. The experience value is cast
        // to int.
        TeamLevel.Value = _notify._level;
        Exp.Value       = (int) _notify._exp;
        CatDebugger.Log(string.Format("同步:  <color=yellow>队伍等级</color> ;数量:<color=yellow>{0}</color>", TeamLevel.Value));
        CatDebugger.Log(string.Format("同步:  <color=yellow>队伍经验</color> ;数量:<color=yellow>{0}</color>", Exp.Value));

        //判断余下的活动是否都领取完
        bool all = true;
        // Activity ids start at 1 and include the last one, matching the bit layout that
        // GetOnlineActivityRewardsState reads. all stays true only when every activity's bit is
        // set.
        for (int i = 1; i <= RefActivityOnline.GetCount(); i++)
        {
            if (!Singleton<CharacterMgr>.Instance.GetOnlineActivityRewardsState(i))
            {
                all = false;
                break;
            }
        }

        //当过了开启等级,且尚有活动没领取,且开关1打开时时
        bool wasSwitchOn           = OnlineRewardsSwitch.Value;
        // The switch is on only when all three hold: the team level has reached
        // ActivityOnlineLevel, some reward is unclaimed, and ActivityOnlineOpen equals 1. For
        // example, with a threshold of 10, level 12, one unclaimed reward and the open flag at 1,
        // it turns on.
        OnlineRewardsSwitch.Value = Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefGeneral.GetIntValue("ActivityOnlineLevel", 0) && !all && RefGeneral.GetIntValue("ActivityOnlineOpen", 0) == 1;

        //全局变量 OnlineRewardsSwitch 由 false ==> true 时
        if (OnlineRewardsSwitch.Value && !wasSwitchOn)
        {
            // Recorded only on the off-to-on edge, so later level notifies while the switch is
            // already on do not restart the online-reward timer.
            LoginTimeByOnlineRewards = DateTime.Now;
        }
    }

    /// <summary>
    /// 等级奖励（组队系统）
    /// </summary>
    private void OnUpdateTeamLevelUpRewardNotify(ProtoRecv _protoRecv)
    {
        UpdateTeamLevelUpRewardNotify _notify = new UpdateTeamLevelUpRewardNotify();
        _protoRecv.UnPack(_notify);
        // Compared before TeamLevel is overwritten. A notify at the same or a lower level updates
        // the level but raises no popup and adds no reward.
        bool shouldPopupBehavior                  = TeamLevel.Value < _notify._level;
        TeamLevel.Value                     = _notify._level;

        if (shouldPopupBehavior)
        {
            hasNewTeamLevelBehavior = true;
            teamLevelUpItemBatch     = _notify._reaward;
            // The rewarded equipment is added to the item manager only on a real level rise,
            // together with the statistics report below.
            ItemManager.Instance.AddEquipList(_notify._reaward._equip_set);
            //-----          第三方数据统计			  队长升级时																   
            Singleton<ThirdPlatformManager>.Instance.statisticalInterface((int)statisticalSendMsgType.PaSetRoleLevelInfo + ";_;_;" + ThirdPlatformConfig.AccountID + ";_;_;" + ThirdPlatformConfig.ServerID + ";_;_;" + ThirdPlatformConfig.ServerName + ";_;_;" + ThirdPlatformConfig.PlayerID + ";_;_;" + ThirdPlatformConfig.PlayerName + ";_;_;" + TeamLevel.Value);
        }
    }

    private void OnVipLevelChangeNotify(ProtoRecv _protoRecv)
    {
        UpdateVipInfoNotify _notify = new UpdateVipInfoNotify();
        _protoRecv.UnPack(_notify);
        // Compared against the old value before VipLevel is assigned below. The popup flag, shop
        // refresh and tower reset happen only when the level goes up.
        bool shouldPopupVIPBehavior = _notify._vip_level > VipLevel.Value;

        if (shouldPopupVIPBehavior)
        {
            hasNewVipLevelBehavior = true;
        }

        VipLevel.Value = _notify._vip_level;
        VipExp.Value   = (int) _notify._vip_exp;

        if (shouldPopupVIPBehavior)
        {
            ShopModel model = Singleton<PersistentMgr>.Instance.GetInterface<ShopModel>();
            // Asks for fresh convenient-buy shop data, because its contents can depend on the new
            // VIP level.
            model.RequestShopInfo(ShopType.ConvenientBuyShop, null);
            // 重置VIP刷新重置地图次数
            ITowerModel tower = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
            tower.VipRefreshReset(VipLevel.Value, _notify._vip_level);
        }

        // Passes the level and experience to the Lua-side CharacterMgr.SetVipInfo on every notify,
        // whether or not the level changed.
        Util.CallMethod("CharacterMgr", "SetVipInfo", VipLevel.Value, VipExp.Value);
    }

    private void OnActivityFirstRechargeOkNotify(ProtoRecv _protoRecv)
    {
        ActivityFirstRechargeOkNotify _notify = new ActivityFirstRechargeOkNotify();
        _protoRecv.UnPack(_notify);
        isRecharge.Value = true;
        // 第三方数据统计-----         玩家充值成功时
        Singleton<ThirdPlatformManager>.Instance.statisticalInterface((int)statisticalSendMsgType.PaSetRoleRequestFirstRechargeInfo + "");
    }

    private void OnAddHeroShardHelpNotify(ProtoRecv _protoRecv)
    {
        GuildAddHeroShardHelpNotify _notify = new GuildAddHeroShardHelpNotify();
        _protoRecv.UnPack(_notify);
    }

    private void OnUpdateHeroShardHelpNotify(ProtoRecv _protoRecv)
    {
        GuildUpdateHeroShardHelpNotify _notify = new GuildUpdateHeroShardHelpNotify();
        _protoRecv.UnPack(_notify);
    }

    private void OnResetNotify(ProtoRecv _protoRecv)
    {
        ResetNotify _notify = new ResetNotify();
        _protoRecv.UnPack(_notify);
        // The model is looked up, but this handler changes no state.
        BossInvadeModel bossModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
    }

    // 限时折扣推送
    private void OnTriggeredDiscountOnNotify(ProtoRecv _protoRecv)
    {
        LuckyDiscountNotify _notify = new LuckyDiscountNotify();
        _protoRecv.UnPack(_notify);
        // The branches below handle three cases in order: already purchased, still running with
        // time left, or expired.
        TriggeredDiscountCountdownTime = _notify._lastTs;
        ActivityFlashSalesWin.isPurchased = _notify._purchased;
        if (_notify._purchased == true)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("ActivityFlashSalesWin", true);
            ActivityFlashSalesWin.goodId = 0;
            isTriggeredDiscount.Value = false;
        }
        else if (TriggeredDiscountCountdownTime > 0)
        {
            isTriggeredDiscount.Value = true;
            oldDateTime = System.DateTime.Now;
            // goodId still holds the previous goods id here, because it is updated further down.
            // The flash sales window opens only when the offered goods differ from the last ones.
            if (ActivityFlashSalesWin.goodId != _notify._goods_id)
            {
                if (Singleton<UIWindowController>.Instance.IsWindowOpened("MainWin"))
                {
                    // When MainWin is open, the window opens after a one-second coroutine delay.
                    // Otherwise MainWin.isOpenActivityFlashSalesWin is set so that MainWin can
                    // open it.
                    SingletonMonoBehaviour<CoDelegator>.Instance.StartCoroutine(Co_OpenActivityFlashSalesWinWaitForTime());
                }
                else
                {
                    MainWin.isOpenActivityFlashSalesWin = true;
                }
            }
            else
            {
                MainWin.isOpenActivityFlashSalesWin = false;
            }

            ActivityFlashSalesWin.goodId = _notify._goods_id;
            // Removing the callback before adding it keeps the countdown ticking once per frame,
            // even when notifies repeat.
            GameTimer.Instance.UpdateCallBack.Del(TriggeredDiscountCountdown);
            GameTimer.Instance.UpdateCallBack.Add(TriggeredDiscountCountdown);
        }
        else
        {
            ActivityFlashSalesWin.goodId = 0;
            isTriggeredDiscount.Value = false;
        }
    }

    System.Collections.IEnumerator Co_OpenActivityFlashSalesWinWaitForTime()
    {
        yield return new WaitForSeconds(1.0f); // wait 1 seconde
        Singleton<UIWindowController>.Instance.OpenWindow("ActivityFlashSalesWin", null, null);
    }

    private void TriggeredDiscountCountdown(float _delta)
    {
        // The countdown subtracts elapsed wall-clock time rather than the frame delta passed in.
        // For example, 30 seconds left and 0.5 seconds since oldDateTime leaves 29.5.
        TriggeredDiscountCountdownTime -= (float)TimeUtil.GetDeltaTimeInSeconds(DateTime.Now, oldDateTime);
        oldDateTime = System.DateTime.Now;
        // The check is strictly less than zero, so a value of exactly 0 keeps ticking one more
        // time before the flag clears and the callback removes itself.
        if (TriggeredDiscountCountdownTime < 0)
        {
            isTriggeredDiscount.Value = false;
            GameTimer.Instance.UpdateCallBack.Del(TriggeredDiscountCountdown);
        }
    }

    /// <summary>
    /// Pushes each hero's power from the notify into HeroModule, truncating the power to int. It is
    /// public and registered through both the normal and the internal handler paths.
    /// </summary>
    public void OnUpdateHeroPowerNotify(ProtoRecv _protoRecv)
    {
        UpdateHeroPowerNotify _notify = new UpdateHeroPowerNotify();
        _protoRecv.UnPack(_notify);

        for (int i = 0; i < _notify._data.Count; i++)
        {
            HeroModule.BizHero.UpdateHeroCombatPower(_notify._data[i]._hero_id, (int) _notify._data[i]._power);
            CatDebugger.Log(string.Format("同步英雄{0}战斗力为:{1}", (int) _notify._data[i]._hero_id, (int) _notify._data[i]._power));
        }
    }

    private void OnUGCScoreUpdateNotify(ProtoRecv _notify)
    {
        UgcUpdateScoreNotify notify = new UgcUpdateScoreNotify();
        _notify.UnPack(notify);
        // The server value is cast to int before it is stored.
        UgcScore.Value = (int) notify._value;
    }

    /// <summary>
    /// Restarts the opening-server countdown from _countDown seconds. Unlike the discount
    /// countdown, it advances by the frame delta that GameTimer passes in.
    /// </summary>
    public void DoOpenServiceCountDown(float _countDown)
    {
        OpenServiceCountDown = _countDown;
        GameTimer.Instance.UpdateCallBack.Del(OpenServiceCountDownCallBack);
        GameTimer.Instance.UpdateCallBack.Add(OpenServiceCountDownCallBack);
    }

    /// <summary>
    /// 开服活动开关的倒计时
    /// </summary>
    private void OpenServiceCountDownCallBack(float _delta)
    {
        OpenServiceCountDown -= _delta;
        if (OpenServiceCountDown < 0)
        {
            // Only OpenServiceSwitch is cleared when time runs out. OpenServiceFlag and
            // OpenServiceDayFlag are left unchanged.
            OpenServiceSwitch.Value = false;
            GameTimer.Instance.UpdateCallBack.Del(OpenServiceCountDownCallBack);
        }
    }

    /// <summary>
    /// The first confirm box starts Co_SDKForceBinding. Cancel in either box does nothing.
    /// </summary>
    private void OnSDKBindingCallBack(params object[] objs)
    {
        GameMessage.NetConfirmCancelBox(GameMessage.GetLang("BlindAccountFailTip"),
                                        GameMessage.GetLang("Confirm"),
                                        GameMessage.GetLang("Cancel"), () => { CoDelegator.Coroutine(Co_SDKForceBinding()); }, () => { });
    }

    private System.Collections.IEnumerator Co_SDKForceBinding()
    {
        // Waits one frame before showing the second confirm box. Its confirm button calls
        // forceBind on ThirdPlatformManager.
        yield return null;
        GameMessage.NetConfirmCancelBox(GameMessage.GetLang("BlindAccountFailConfirmTip"),
                                        GameMessage.GetLang("Confirm"),GameMessage.GetLang("Cancel"),() => { Singleton<ThirdPlatformManager>.Instance.forceBind(); }, () => { });
    }
    #region 在线活动

    /// <summary>
    /// 获取当前登录的总在线时间
    /// </summary>
    public float GetOnlineTime()
    {
        // Seconds from loginTime to the current client time. A negative result, when the client
        // clock is earlier than loginTime, is clamped to 0.
        float onlineTimeTemp = (float)TimeUtil.GetDeltaTimeInSeconds(TimeUtil.GetCurrentTimeByClient(), loginTime);
        if (onlineTimeTemp < 0)
        {
            onlineTimeTemp = 0;
        }

        return onlineTimeTemp;
    }

    /// <summary>
    /// 获取当次在进入在线奖励活动时起的倒计时时间
    /// </summary>
    public float GetOnlineRewardTime()
    {
        // Measured from LoginTimeByOnlineRewards, which is set when OnlineRewardsSwitch turns on.
        // A negative value is clamped to 0.
        float onlineTimeTemp = (float)TimeUtil.GetDeltaTimeInSeconds(TimeUtil.GetCurrentTimeByClient(), loginTimeByOnlineRewards);
        if (onlineTimeTemp < 0)
        {
            onlineTimeTemp = 0;
        }

        return onlineTimeTemp;
    }

    /// <summary>
    /// 返回某个活动的领取状态
    /// </summary>
    /// <returns><c>true</c>, if online activity rewards state was gotten, <c>false</c> otherwise.</returns>
    /// <param name="_id">活动Id</param>
    public bool GetOnlineActivityRewardsState(int _id)
    {
        bool isTaken = false;
        // Activity id n maps to bit n-1. For example, a state of 5 (binary 101) gives id 1 taken,
        // id 2 not taken and id 3 taken. With id 0, Math.Pow returns 0.5, which casts to 0, so the
        // result is false.
        int  tempInt = (int) Math.Pow(2, _id - 1);
        if ((onlineActivityRewardsState & tempInt) > 0)
        {
            isTaken = true;
        }

        return isTaken;
    }

    public float GetOnlineActivityTotalTime()
    {
        // Adds the seconds since the online-reward start time to the stored onlineActivitySeconds.
        return GetOnlineRewardTime() + onlineActivitySeconds;
    }

    #endregion

    //发送创建角色时间请求
    public void QueryRoleCreateTime()
    {
        CatDebugger.Log("请求获取 创建角色时间");
        QueryCreateTime _request = new QueryCreateTime();
        ProtoSend _send = new ProtoSend(OutCodes.QueryCreateTime, MessageType.Request, 122, _request);
        // QueryCreateTimeResponse handles the reply.
        LogicSession.Instance.Send(_send, QueryCreateTimeResponse, false);
    }

    public void QueryCreateTimeResponse(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        // Any reply code other than QueryCreateTimeOk is ignored, and createRoleTime keeps its
        // previous value.
        if (_protoRecv.InCode == InCodes.QueryCreateTimeOk)
        {
            CatDebugger.Log("服务端下发创建角色时间 成功");
            QueryCreateTimeOk _response = new QueryCreateTimeOk();
            _protoRecv.UnPack(_response);
            // Builds the creation time from the reply's separate date and time fields. Values out
            // of range would make the DateTime constructor throw.
            createRoleTime = new System.DateTime(_response._year, _response._month, _response._day, _response._hour, _response._minute, _response._second);

            CatDebugger.LogWarning("---------------------DataCollectionTimeLimit----:" +
                                   RefGeneral.GetIntValue("DataCollectionTimeLimit", 0));
            CatDebugger.LogWarning("---------------------DataCollectionTimeSwitch----:" +
                                   RefGeneral.GetIntValue("DataCollectionTimeSwitch", 0));
            // DataCollectionTimeLimit is in days and is converted to minutes by multiplying by
            // 1440. For example, a limit of 3 gives 4320 minutes, so a role created 2880 minutes
            // ago starts interactive capture, provided DataCollectionTimeSwitch equals 1.
            if ((TimeUtil.GetCurrentTimeByClient() - createRoleTime).TotalMinutes < RefGeneral.GetIntValue("DataCollectionTimeLimit", 0) * 1440 &&
                RefGeneral.GetIntValue("DataCollectionTimeSwitch", 0) == 1)
            {
                SingletonMonoBehaviour<UIRootTwoD>.Instance.BeginInteractiveCapture();
            }
        }
    }
}
