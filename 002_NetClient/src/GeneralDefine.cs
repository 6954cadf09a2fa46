/*
 * Holds the game's general tuning values, read by key from the general reference table with a
 * fallback given at each read. Values arrive in three ways. Field initializers read the table when
 * the singleton instance is constructed. Init reads the rest into properties and lists. The three
 * UGC world index lists are read lazily on first access and then cached. Static members such as
 * the blood effect name, hero lists and activity dictionary are also filled by Init, so they are
 * shared by every instance and stay null until Init runs. The nested activity types only carry
 * data.
 */
using System.Collections.Generic;

/// <summary>
/// The shared instance comes from the Singleton base, and constructing it runs every field
/// initializer below, each of which is a table read.
/// </summary>
public class GeneralDefine : Singleton<GeneralDefine>
{
    /// <summary>
    /// Static and settable from anywhere; it starts as BATTLE and nothing here changes it.
    /// </summary>
    public static ActorEnvironment actorEnvironment = ActorEnvironment.BATTLE;

    /// <summary>
    /// UGC world positions (server scene indices) of the snow, volcano and grassland regions, from
    /// the general table under the same names; a castle takes its region's material. Read once the
    /// table holds them, empty while it does not.
    /// </summary>
    public static List<int> UGCWorldJokulIndexList
    {
        // A null from the table leaves the cache null, so each read retries the table and hands
        // back a new empty list that is not kept, and items added to it are lost. Once a non-null
        // list is cached, later table changes are not seen, and all callers share, and can modify,
        // that one list.
        get { return s_UGCWorldJokulIndexList ?? (s_UGCWorldJokulIndexList = RefGeneral.GetListValue<int>("UGCWorldJokulIndexList")) ?? new List<int>(); }
    }
    public static List<int> UGCWorldVolcanoIndexList
    {
        get { return s_UGCWorldVolcanoIndexList ?? (s_UGCWorldVolcanoIndexList = RefGeneral.GetListValue<int>("UGCWorldVolcanoIndexList")) ?? new List<int>(); }
    }
    public static List<int> UGCWorldGrassLandIndexList
    {
        get { return s_UGCWorldGrassLandIndexList ?? (s_UGCWorldGrassLandIndexList = RefGeneral.GetListValue<int>("UGCWorldGrassLandIndexList")) ?? new List<int>(); }
    }
    /// <summary>
    /// Lazy caches for the three properties above; each stays null until the table first yields a
    /// list.
    /// </summary>
    private static List<int> s_UGCWorldJokulIndexList;
    private static List<int> s_UGCWorldVolcanoIndexList;
    private static List<int> s_UGCWorldGrassLandIndexList;

    public bool IsFirstFight = false;
	public int MaxUniqueLevel = 3;
    //竞技场可领取3次奖励
    public int PvprewardNum = 2;
    public int PvpopponentNum = 3;
    //竞技场上阵个数
    public int PvpSquadnumber = 3;

    /// <summary>
    /// Eight headings, each multiple of 45 from 0 to 315 exactly once, in a fixed order that starts
    /// at 180 and is not sorted.
    /// </summary>
    public List<int> angle = new List<int>() { 180, 225, 135, 90, 270, 315, 45, 0 };

    public float AlwaysShowHpPer = 0.2f;

    public int MaxEquStar = 15;

    /// <summary>
    /// No hero: the team editor's captain before one is chosen (it tests for -1).
    /// </summary>
    public const int HeroIdInvaild = -1;
    #region 符文
    //符文最大等级
    public List<int> GlyphyMaxLevel = new List<int>
    {
        20,
        30,
        50,
        15,
    };
    //符文最大数量
    public int GlyphyMaxCount = 8;
    //原件最大数量
    public int GlyTempMaxCount = 103;
    #endregion

	//技能等级的最大值，0是通用技能的最大值，1是特殊技能的最大值
	public int MaxSpecialSkillLevel { get; private set; }
	//Moba技能等级的最大值,Moba有固定的一套技能等级数值，跟人物等级开放对应
	public int MaxMobaSkillLevel { get; private set; }
	//怒气技能等级的最大值,怒气技能等级对应英雄进阶等级+怒气技能原本等级
	public int MaxRageSkillLevel { get; private set; }
	//玩家的最大英雄星级
	public int MaxHeroStarLevel { get; private set; }

	//银两的最大值
	public int EnergyAbsoluteLimit { get; private set; }
	//体力的最大值
	public int VigorAbsoluteLimit { get; private set; }
	//石油的绝对最大值，遗弃之前设置的30000
	public int PetroleumAbsoluteLimit { get; private set; }

	#region 建筑名字UI显示的裁切平面
	/// <summary>
	/// 世界三角形裁切平面，距离裁切平面内的点 都显示，而外部不显示
	/// </summary>
	public float BuildingNameClipPlane { get; private set; }
	/// <summary>
	/// 裁切平面角度范围， 视角方向和平面法线方向夹角 如果它的余弦值大于裁切平面，那么可见，否则 不可见
	/// </summary>
	public float BuildingNameClipCos { get; private set; }
	/// <summary>
	/// 渐隐平面，在两个平面中间的，透明度线性渐变
	/// </summary>
	public float BuildingNameAlphaPlane { get; private set; }
	#endregion

	#region 家园泡泡UI显示的裁切平面
	/// <summary>
	/// 世界三角形裁切平面，距离裁切平面内的点 都显示，而外部不显示
	/// </summary>
	public float UGCBubbleClipPlane { get; private set; }
	/// <summary>
	/// 裁切平面角度范围， 视角方向和平面法线方向夹角 如果它的余弦值大于裁切平面，那么可见，否则 不可见
	/// </summary>
	public float UGCBubbleClipCos { get; private set; }
	/// <summary>
	/// 渐隐平面，在两个平面中间的，透明度线性渐变
	/// </summary>
	public float UGCBubbleAlphaPlane { get; private set; }
	#endregion


	/// <summary>
	/// 内政建筑的参数 -  邪门系数
	/// </summary>
	public float BuildingStationStats01 { get; private set; }
	/// <summary>
	/// 内政建筑的参数 -  捞财系数
	/// </summary>
	public float BuildingStationStats02 { get; private set; }
	/// <summary>
	/// 内政建筑的参数 -  提神系数
	/// </summary>
	public float BuildingStationStats03 { get; private set; }

	/// <summary>
	/// 商会最高等级
	/// </summary>
	public int GuildMaxLevel { get; private set; }

	/// <summary>
	/// 商会改名费用
	/// </summary>
	public int GuildRenameCost { get; private set; }

	/// <summary>
	/// 头顶数字，显示的上限个数
	/// </summary>
	public int HeadUpNumMaxCount { get; private set; }

	/// <summary>
	/// 背包堆叠数量
	/// </summary>
	public int ItemStackLimit { get; private set; }

	/// <summary>
	/// 集市金色装备价格
	/// </summary>
	public int OrangeEquipShopItem { get; private set; }

	/// <summary>
	/// 家园角斗士等级修正
	/// </summary>
	public int ugcCardMaxLevelFix { get; private set; }

	/// <summary>
	/// 家园主城等级上限
	/// </summary>
	public int ugcCastleMaxLevel { get; private set; }

	/// <summary>
	/// 英雄最高突破等级
	/// </summary>
	public int HeroBreakMaxLevel { get; private set; }

	/// <summary>
	/// 血条伤害数字的打印间隔
	/// </summary>
	public float BloodNumInterval { get; private set; }

	/// <summary>
	/// 星魂宝箱看广告之间的cd时间，单位：秒
	/// </summary>
	public float heroSoulBoxCoolDown { get; private set; }

	/// <summary>
	/// 星魂免费抽一次需要达到的免费宝箱次数
	/// </summary>
	public int StarSoulFreeDraw { get; private set; }
    /// <summary>
	/// 开启抽奖功能所需花的天才本最低关卡
	/// </summary>
    public int LuckdrawUnLockStageCondition { get; private set; }
    /// <summary>
    /// 开启抽奖功能 必须当前天才本最大关卡 通过这关
    /// </summary>
    public int LuckdrawDiamondCondition { get; private set; }
	/// <summary>
	/// 出击界面任意关之后出现退出按钮
	/// </summary>
	public int FightQuitOpenCondition { get; private set; }
	/// <summary>
	/// 达到某等级后才能使用内政功能
	/// </summary>
	public int ShareLevelLimit { get; private set; }
    /// <summary>
    /// 跳过BOSSGOD剧情的等级
    /// </summary>
    public int GuideBossgodx { get; private set; }
    // <summary>
    /// 强制显示BOSSGOD剧情到等级后不再显示
    /// </summary>
    public int GuideBossgodxRear { get; private set; }
    /// <summary>
    /// 玩家Boss升级强制时间
    /// </summary>
    public int bossLevelUpDurationLimit { get; private set; }

	/// <summary>
	/// 钥匙 至臻继承比例
	/// </summary>
	public float diamondInheritRate{ get; private set; }

	/// <summary>
	/// 钥匙 普通继承比例
	/// </summary>
	public float goldInheritRate{ get; private set; }

	/// <summary>
	/// 不允许分享的物品
	/// </summary>
	public List<int> ArrayCheckItem{ get; private set; }

	/// <summary>
	/// Unlike the properties filled in Init, these initializers read the table once, when the
	/// instance is constructed, so they keep whatever the table gave at that moment; of these, only
	/// AccountNameMaxLength is read again by Init.
	/// </summary>
	public float hideLifeBarTime = RefGeneral.GetFloatValue("HideLifeBarTime", 2);
    public float hideLifeBarDuration = RefGeneral.GetFloatValue("HideLifeBarDuration", 1);

    /// <summary>
    /// The fallbacks 15 and 25 keep the minimum below the maximum when the table gives neither
    /// value.
    /// </summary>
    public float MinFingerCameraDest = RefGeneral.GetFloatValue("MinFingerCameraDest", 15);
    public float MaxFingerCameraDest = RefGeneral.GetFloatValue("MaxFingerCameraDest",25);

    // 小地图显示距离=总世界探索范围  * TotalSceenDis
    public float TotalSceenDis = RefGeneral.GetFloatValue("TotalSceenDis",1);

    // 地面环的默认半径
    public float RingDefaultRadius = 0.6f;

    //模型缩放比率
    public float ModelScale = RefGeneral.GetFloatValue("ModelScale", 1);

    //方向指示箭头的最大距离
    public float GuideArrowDistance = RefGeneral.GetFloatValue("GuideArrowDistance", 7f);

    //受击浮空的上升最大高度
    public float JuggleHeight = RefGeneral.GetFloatValue("JuggleHeight", 3f);

    //通用的重力
    public float Gravity = RefGeneral.GetFloatValue("Gravity", 10f);

    //受到后仰效果开始下坠时的速度，同时影响上升到最高点的时间
    public float InitFallVelocity = RefGeneral.GetFloatValue("InitFallVelocity", -10f);

    //后退的受击时间
    public float DefaultLieDurtaion = RefGeneral.GetFloatValue("DefaultLieDurtaion", 0.1f);

	//界面打开和关闭动画的时间
	public float windowAnimationTime = RefGeneral.GetFloatValue("windowAnimationTime", 0.3f);

	public float BackpackItemShowDelay = RefGeneral.GetFloatValue("BackpackItemShowDelay", 0f);

	/// <summary>
	/// This is separate from MaxEquStar above; the two are not linked here, and this one comes from
	/// the table with 6 as its fallback.
	/// </summary>
	public int EquipMaxStarLevel = RefGeneral.GetIntValue("EquipMaxStarLevel", 6);

	// 关卡结算界面的旋转的 当开始动画结束 弹性动画 弹性时间
    public float airRotSideDampingDuration = RefGeneral.GetFloatValue("airRotSideDampingDuration", 0.28f);
	//左右屏幕旋转的滑动的长度 达到 多少角度
    public float airRotLengthToSide = RefGeneral.GetFloatValue("airRotLengthToSide", 0.165f);
	//上下屏幕旋转的滑动的长度 达到 多少角度
	public float airRotLengthToUp = RefGeneral.GetFloatValue("airRotLengthToUp", 0.05f);

	//上下旋转的最大值 除0.05当弹性动画时，会发生拐点，当屏幕旋转角度收到该值限制，那么上下滑动无效
	public float airRotUpMaxLimit = RefGeneral.GetFloatValue("airRotUpMaxLimit", 10);
	//上下旋转的最小值 除0.05
	public float airRotUpMinLimit = RefGeneral.GetFloatValue("airRotUpMinLimit", 10);
	//上下旋转和旋转滑动的最小值
	public float airRotStartMinMoveLength = RefGeneral.GetFloatValue("airRotStartMinMoveLength", 1);

	// 关卡结算界面的缩放的 当开始动画结束 弹性动画 弹性时间
    public float airScaleDampingDuration = RefGeneral.GetFloatValue("airScaleDampingDuration", 0.28f);
	//屏幕缩放 达到 多少缩放值
    public float airScaleLengthToDest = RefGeneral.GetFloatValue("airScaleLengthToDest", 0.01f);
    /// <summary>
    /// The max and min limits share the fallback 2, and the two back values share 1, so without
    /// table values each pair is equal.
    /// </summary>
    public float airScaleMaxLimit = RefGeneral.GetFloatValue("airScaleMaxLimit", 2);
    public float airScaleMinLimit = RefGeneral.GetFloatValue("airScaleMinLimit", 2);
    public float airScaleMaxBack = RefGeneral.GetFloatValue("airScaleMaxBack", 1);
    public float airScaleMinBack = RefGeneral.GetFloatValue("airScaleMinBack", 1);

    // 关卡结算界面的滑动
    // 倒数开始动画的结束时间
    public float airStartMoveTime = RefGeneral.GetFloatValue("airStartMoveTime", 0.5f);
    // 当开始动画结束 弹性动画 弹性时间
    public float airMoveDampingDuration = RefGeneral.GetFloatValue("airMoveDampingDuration", 0.28f);
	//屏幕滑动  达到多少x
    public float airMoveLengthToX = RefGeneral.GetFloatValue("airMoveLengthToX", 0.0055f);
	//屏幕滑动  达到多少y
	public float airMoveLengthToY = RefGeneral.GetFloatValue("airMoveLengthToY", 0.002f);
	//滑动的限制
    public float airMoveLimitToX = RefGeneral.GetFloatValue("airMoveLimitToX", 1.7f);
    public float airMoveLimitToY = RefGeneral.GetFloatValue("airMoveLimitToY", 0.8f);

    //主城的摄像机最小拉近值
    public float CityCameraMinZoom = RefGeneral.GetFloatValue("CityCameraMinZoom", 0.5f);

    //通用死亡等待时间
    public float WaitDeadTime = RefGeneral.GetFloatValue("WaitDeadTime", 1f);

    public int FriendGainEnergySingleNum = RefGeneral.GetIntValue("FriendGainEnergySingleNum", 2);//单次赠送数量

    /// <summary>
    /// Init reads this again, so a table value loaded after construction still takes effect for
    /// this field.
    /// </summary>
    public int AccountNameMaxLength = RefGeneral.GetIntValue("AccountNameMaxLength", 0);

    /// <summary>
    /// 血条伤害数字的预制体
    /// </summary>
    public static string MobBloodEffectName;
    /// <summary>
    /// Init replaces this with a new empty dictionary, which drops any entries added before; until
    /// Init runs it is null.
    /// </summary>
    public static Dictionary<int, ActivityItemInfo> ActivityList;
    /// <summary>
    /// Static lists filled by Init straight from the table. Unlike the UGC world lists there is no
    /// empty-list fallback, so a null result stays null and callers must check.
    /// </summary>
    public static List<int> HeroList;
    public static List<int> HeroListShow;
    public static List<int> AnnouncementPortraitList;
    public static BattleMode battleMode;
    /// <summary>
    /// Instance values set only in Init, with no private setter, so other code can overwrite them
    /// afterwards; before Init runs the lists are null and the level is 0.
    /// </summary>
    public int secretaryRemindCloseLevel;
    public List<int> secretaryRemindSortIndexLevelRequirement;
    public List<float> BuildingStationModeAwardFixList;
    public List<float> BuildingStationModeTimeCostList;
    public List<int> BossInvadeRewardBuyCostList;
    public List<int> ugcPassivityUnlockSkill;
    public List<int> ugcPassivitySkillUp;
    public List<int> EnergyPotionList;
    public List<int> VigorPotionList;
    /// <summary>
    /// Fills every property and list above from the table, using the fallback passed to each read,
    /// which is mostly 0 or string.Empty. Until it runs, the properties hold 0 and the lists and
    /// static names are null. Calling it again overwrites all of them with fresh reads and resets
    /// ActivityList.
    /// </summary>
    public void Init()
    {
        AccountNameMaxLength = RefGeneral.GetIntValue("AccountNameMaxLength", 0);
        // The skill level caps use a fallback of 0, so a missing value gives a cap of 0.
        MaxSpecialSkillLevel = RefGeneral.GetIntValue("SpecialSkillLvMax", 0);
        MaxMobaSkillLevel = RefGeneral.GetIntValue("MobaSkillLvMax", 0);
        MaxRageSkillLevel = RefGeneral.GetIntValue("RageSkillLvMax", 0);
		MaxHeroStarLevel = RefGeneral.GetIntValue("MaxHeroStarLevel", 0);
		MobBloodEffectName = RefGeneral.GetStringValue("MobBloodEffectName", string.Empty);
		// Several keys differ from their property names, e.g. EnergyAbsoluteValue for
		// EnergyAbsoluteLimit and BackPackLimit for ItemStackLimit; match on the key string when
		// editing the table.
		EnergyAbsoluteLimit = RefGeneral.GetIntValue("EnergyAbsoluteValue", 0);
		VigorAbsoluteLimit = RefGeneral.GetIntValue("VigorAbsoluteValue", 0);
		BuildingNameClipPlane = RefGeneral.GetFloatValue("BuildingNameClipPlane", 0);
		BuildingNameClipCos = RefGeneral.GetFloatValue("BuildingNameClipCos", 0);
		BuildingNameAlphaPlane = RefGeneral.GetFloatValue("BuildingNameAlphaPlane", 0);
		UGCBubbleClipPlane = RefGeneral.GetFloatValue("UGCBubbleClipPlane", 0);
		UGCBubbleClipCos = RefGeneral.GetFloatValue("UGCBubbleClipCos", 0);
		UGCBubbleAlphaPlane = RefGeneral.GetFloatValue("UGCBubbleAlphaPlane", 0);
		// Read through the integer getter into float properties, so these only ever hold whole
		// numbers, e.g. 3 becomes 3.0f.
		BuildingStationStats01 = RefGeneral.GetIntValue("BuildingStationStats_1", 0);
		BuildingStationStats02 = RefGeneral.GetIntValue("BuildingStationStats_2", 0);
		BuildingStationStats03 = RefGeneral.GetIntValue("BuildingStationStats_3", 0);
		GuildMaxLevel = RefGeneral.GetIntValue("GuildMaxLevel", 0);
		GuildRenameCost = RefGeneral.GetIntValue("GuildRenameCost", 0);
		HeadUpNumMaxCount = RefGeneral.GetIntValue("HeadUpNumMaxCount", 0);
		ItemStackLimit = RefGeneral.GetIntValue("BackPackLimit", 0);
		OrangeEquipShopItem = RefGeneral.GetIntValue("OrangeEquipShopItem", 0);
		// Two of the few reads here with non-zero fallbacks: 2 and 10 apply when the table gives
		// no value.
		ugcCardMaxLevelFix = RefGeneral.GetIntValue("ugcCardMaxLevelFix", 2);
		ugcCastleMaxLevel = RefGeneral.GetIntValue ("ugcCastleMaxLevel", 10);
        ActivityList = new Dictionary<int, ActivityItemInfo>();
        HeroList = RefGeneral.GetListValue<int>("HeroList");
		HeroListShow = RefGeneral.GetListValue<int>("HeroListShow");
		AnnouncementPortraitList = RefGeneral.GetListValue<int> ("announcementlist");
        BuildingStationModeAwardFixList = RefGeneral.GetListValue<float>("BuildingStationModeAwardFix");
        BuildingStationModeTimeCostList = RefGeneral.GetListValue<float>("BuildingStationModeTimeCost");
        PetroleumAbsoluteLimit = RefGeneral.GetIntValue("PetroleumAbsoluteValue", 0);
        // The key bossRewardTimesCost does not match the field name; search for the key when
        // changing it.
        BossInvadeRewardBuyCostList = RefGeneral.GetListValue<int>("bossRewardTimesCost");
        ugcPassivityUnlockSkill = RefGeneral.GetListValue<int>("ugcPassivityUnlockSkill");
        ugcPassivitySkillUp = RefGeneral.GetListValue<int>("ugcPassivitySkillUp");
        HeroBreakMaxLevel = RefGeneral.GetIntValue("HeroBreakMaxLevel", 0);
        EnergyPotionList = RefGeneral.GetListValue<int>("EnergyPotionList");
        VigorPotionList = RefGeneral.GetListValue<int>("VigorPotionList");

        // The float fallback is 0, so with no table value the interval between damage numbers is
        // zero.
        BloodNumInterval = RefGeneral.GetFloatValue("BloodNumInterval", 0);
        // These use non-zero fallbacks: a 4-second cooldown and 5 free boxes when the table gives
        // no value.
        heroSoulBoxCoolDown = RefGeneral.GetFloatValue("HeroSoulBoxCoolDown", 4);
        StarSoulFreeDraw = RefGeneral.GetIntValue("StarSoulFreeDraw", 5);
        secretaryRemindCloseLevel = RefGeneral.GetIntValue("secretaryRemindCloseLevel", 0);
        secretaryRemindSortIndexLevelRequirement = RefGeneral.GetListValue<int>("secretaryRemindSortIndexLevelRequirement");
		LuckdrawUnLockStageCondition = RefGeneral.GetIntValue("LuckdrawUnLockStageCondition", 0);
		LuckdrawDiamondCondition = RefGeneral.GetIntValue("LuckdrawDiamondCondition", 0);
		FightQuitOpenCondition = RefGeneral.GetIntValue("FightQuitOpenCondition", 0);
		ShareLevelLimit = RefGeneral.GetIntValue("ShareLevelLimit", 0);
        bossLevelUpDurationLimit = RefGeneral.GetIntValue("bossLevelUpDurationLimit", 0);
		//demo出击剧情关闭
        GuideBossgodx = RefGeneral.GetIntValue("GuideBossgodx", 0);
        //九十级出击取消剧情
        GuideBossgodxRear = RefGeneral.GetIntValue("GuideBossgodxRear", 0);

		// The table values are percentages, and dividing by 100 turns them into fractions, so 80
		// becomes 0.8f and a missing value becomes 0.
		diamondInheritRate = RefGeneral.GetFloatValue("InheritPerfect", 0)/100;
		goldInheritRate = RefGeneral.GetFloatValue("InheritNormal", 0)/100;
		ArrayCheckItem = RefGeneral.GetListValue<int>("ArrayCheckItem");
    }
/// <summary>
/// Nested inside GeneralDefine, so outside code names it GeneralDefine.ActivityItemInfo; it is the
/// value type of ActivityList and holds only plain fields.
/// </summary>
public class ActivityItemInfo
{
    public int ctype;
    public int r;
    public bool flag;

}

/// <summary>
/// Also nested; _tbl starts as an empty list, so it is never null on a new instance, while both
/// strings start null.
/// </summary>
public class ActivityInfo
{
    public string _activity;
    public string _result;

    public List<ActivityItemInfo> _tbl = new List<ActivityItemInfo>();
}
}
