/*
 * Holds the game's fixed values in one static class: numeric scale factors, time spans, the design
 * resolution, resource paths, sound and storage keys, colors and rich-text color tags, sprite key
 * tables and direction vectors. Members declared const are copied into calling code when it
 * compiles. The static fields (arrays, colors, vectors and some strings) are created once, on
 * first use of the class, and stay writable, so a change to one is seen by every reader. Several
 * tables line up entry for entry, such as the hero frame and background keys and the class icons
 * and their backgrounds, so editing one without the other shifts the pairing.
 */
using UnityEngine;

/// <summary>
/// 用于全局完全固定的常量定义
/// </summary>
public static class Constant
{
    public const int BaseActorID            = 100000;
    /// <summary>
    /// Float twin of TenThousandRate: dividing an integer by it, as in 2500 / FloatBase, gives 0.25
    /// in float math with no integer truncation.
    /// </summary>
    public const float FloatBase            = 10000.0f;
    public const int TenThousandRate        = 10000;
    /// <summary>
    /// Computed at compile time as 1 / 10000 = 0.0001, so multiplying replaces a division: 2500 *
    /// TenThousandRateFloat = 0.25. The 1.0f keeps the division in float; 1 / TenThousandRate alone
    /// would be the integer 0.
    /// </summary>
    public const float TenThousandRateFloat = 1.0f / TenThousandRate;
    public const int ThousandRate           = 1000;
    /// <summary>
    /// Same scheme in thousandths: 1 / 1000 = 0.001, so 750 * ThousandRateFloat = 0.75.
    /// </summary>
    public const float ThousandRateFloat    = 1.0f / ThousandRate;
    public const int MillionRate            = 1000000;
    /// <summary>
    /// Seconds times SecToMills gives milliseconds, for example 1.5f * 1000 = 1500; it is a float
    /// so fractional seconds survive.
    /// </summary>
    public const float SecToMills           = 1000.0f;
    public const int DecimalToPer           = 100;
    public const float DistanceAllowDeviation = 0.25f;

    public const int ConvenientBuyGoldGoodId = 4004;
    public const int ConvenientBuyCrystalGoodId = 4005;
    public const int ConvenientBuyVigorGoodId = 4003;
    public const int ConvenientBuyPetroleumGoodId = 4010;
    public const int ConvenientBuyEnergyGoodId = 4001;

    public const int ArenaShopNormalNPCTalkCount = 3;
    public const int ArenaShopBonusNPCTalkCount = 3;

    public const float fresh_interval = 0.04f;
    public const float secondary_Audio_Volume = 0.8f;
    public const float Bossshow_Audio_Volume = 1.4f;
    /// <summary>
    /// Epsilon for float comparison: test Mathf.Abs(a - b) &lt; FLOAT_DEVIATION rather than ==,
    /// because float arithmetic rarely lands exactly on a literal.
    /// </summary>
    public const float FLOAT_DEVIATION      = 0.00001f;

    /// <summary>
    /// Each is a literal, not derived from the others: 7 * 86400 = 604800, 24 * 3600 = 86400 and 60
    /// * 60 = 3600. Changing one does not change the rest.
    /// </summary>
    public const int SECONDS_PERWEEK        = 604800;
    public const int SECONDS_PERDAY         = 86400;
    public const int SECONDS_PERHOUR        = 3600;
    public const int SECONDS_PERMINUTE      = 60;

    /// <summary>
    /// 1920 x 1080 is a 16:9 aspect (1920 / 1080 ≈ 1.78).
    /// </summary>
    public const int DESIGN_RESOLUTION_WIDTH    = 1920;
    public const int DESIGN_RESOLUTION_HEIGHT   = 1080;
    
    /// <summary>
    /// Each value is its constant's name, minus any Macro_ prefix. Because these are plain strings,
    /// a mistyped value still compiles and simply matches nothing compared against it.
    /// </summary>
    public const string Macro_Close_DEBUG       = "Close_DEBUG";
    public const string USE_Sqlite              = "USE_Sqlite";
    public const string Macro_NEW_GUIDE         = "NEW_GUIDE";
    public const string MEMORY_LEAK_CHECK       = "MEMORY_LEAK_CHECK";
    public const string Close_FMOD              = "Close_FMOD";

    /// <summary>
    /// Key texts drop the LS_ prefix of the constant names.
    /// </summary>
    public const string LS_Is_Assets_Local      = "Is_Assets_Local";
    public const string LS_Remote_Assets_Path   = "Remote_Assets_Path";

    public const string AuthCode                = "YOUR_AUTH_CODE";

    /// <summary>
    /// Not const, because a C# const cannot hold a struct such as Vector3. Reassigning the field
    /// affects every later reader, but a reader that copies the struct out cannot change the field
    /// through that copy.
    /// </summary>
    public static Vector3 SPECIAL_POSITION_FOR_HIDE     = new Vector3(-10000, -10000, -10000);

    public const string Path_ProjectorPrefab    = "Prefab/circle";
    public const string Path_TargetLock         = "Prefab/E_Aura_Target_1";
    public const string Path_AttackerRing       = "Prefab/E_Aura_Teammate_1";
    public const string Path_DefenderRing       = "Prefab/E_Aura_Mob_1"; 
    public const string Path_LeaderRing   		= "Prefab/E_Aura_Leader_1";
    public const string Path_BossRing           = "Prefab/E_Aura_Boss_1";
    public const string Path_Run_Dust           = "Prefab/E_Run_Dust";
    
    public const string Path_PointToBoss        = "Prefab/PointToBoss";
    public const string Path_PointToTarget      = "Prefab/Model/Arrow";
    public const string GUIGrayScaleMat         = "Materials/GUIGrayScale";
    public const string GUIFlashMat             = "Materials/GUIFlash";
    public const string OutlineMat              = "materials/OutlineSolid2";
    public const string StoneMat                = "materials/Stone";
    public const string IceMat                  = "materials/Ice";
    public const string GoldCoin                = "Prefab/Model/GoldCoin";
    public const string Blood                   = "Prefab/Model/Blood";
    public const string Energy                  = "Prefab/Model/Energy";
    public const string InjuryFlashEffect       = "Materials/InjuryFlashEffect";
    public const string PreCastFlash            = "Prefab/PreCastFlash";
    public const string Path_EffectCameraPrefab = "Prefab/EffectCamera";
    public const string Path_GoldCameraPrefab   = "Prefab/GoldCamera";
    public const string Path_LifeBarPrefab      = "Prefab/ActorLifeBar";
    public const string Path_BloodPrefab        = "Prefab/BloodLabel";
    /// <summary>
    /// Declared uint because values such as 0XFFB0B0FF are larger than int.MaxValue (0x7FFFFFFF)
    /// and could not be an int constant. Each packs one color into 32 bits.
    /// </summary>
    public const uint   DropColor               = 0XFFB0B0FF;
    public const uint   AddColor                = 0XB0FFB0FF;
    public const uint   SkillColor              = 0XB0B0FFFF;
    public const uint   CritColor               = 0xFFFF00FF;
    public const uint   EnemyBloodColor         = 0xFFFFFFFF;

    public const int DEFAULT_FPS                = 60;

    public const string TOURIST_PREFIX          = "IMEI";
    public const string TOURIST_PASSWORD        = "aaaaa";

    public const int DEFAULT_MUSIC_SWITCH       = 1;
    public const float DEFAULT_MUSIC_VOLUMN     = 0.2f;
    public const int DEFAULT_SOUND_SWITCH       = 1;
    public const float DEFAULT_SOUND_VOLUMN     = 1.0f;

    public const float DEF_MUSIC_VOLUMN_CCSTAGE = 0.2f;

    public const string defaultButtonPositiveSound  = "event:/ui/button/B_generic";
    public const string defaultButtonNeagtiveSound  = "event:/ui/button/B_UI_nop";
	
    public const int UGC_INUSE_SKILL_NUM        = 2;
    public const int UGC_INUSE_CARD_NUM         = 12;
    /// <summary>
    /// Holds a {0} slot, so it is a format pattern: string.Format(NOTI_SWITCH_KEY, 3) gives
    /// "Noti_Switch_State_3". The keys below it are complete as written.
    /// </summary>
    public static string NOTI_SWITCH_KEY        = "Noti_Switch_State_{0}";
    public static string MUSIC_SWITCH_KEY       = "Music_Switch";
    public static string MUSIC_VALUE_KEY        = "Music_Value";
    public static string SOUND_SWITCH_KEY       = "Sound_Switch";
    public static string SOUND_VALUE_KEY        = "Sound_Value";

    /// <summary>
    /// Seven entries, indices 0 to 6. Entries 0 and 1 are the same opaque white, since Color.white
    /// equals new Color(1,1,1,1). Channels are written as n / 255f to bring byte values into
    /// Unity's 0..1 range, for example 33f / 255f ≈ 0.129.
    /// </summary>
    public static Color[] QualityColor          = new Color[]{
			Color.white, 
			new Color(1,1,1,1),
			new Color(0f / 255f, 255f / 255f, 33f / 255f, 1),
			new Color(0f / 255f, 246f / 255f, 255f / 255f, 1),
			new Color(245f / 255f, 51f / 255f, 247f / 255f, 1),
			new Color(253f / 255f, 114f / 255f, 0f / 255f, 1),
            new Color(255f / 255f, 24f / 255f, 0f / 255f, 1)
    };

    /// <summary>
    /// Same 0..6 indexing as QualityColor, but entries 1 to 6 carry alpha of 0.5 to 0.75, so they
    /// are partly transparent.
    /// </summary>
    public static Color[] CardQualityColor      = new Color[]{
            Color.white, 
            new Color(1f, 1f, 1f, 0.5f),
            new Color(0f, 0.7f, 0.01f, 0.65f),
            new Color(0.28f, 0.76f, 1f, 0.75f),
            new Color(0.83f, 0.42f, 0.89f, 0.75f),
            new Color(1f, 0.47f, 0f, 0.75f),
            new Color(1f, 0.47f, 0f, 0.5f)
    };

    public static Color WorldChatColor = new Color(1f, 0.64f, 0f, 1f);
    public static Color PrivateChatColor = new Color(0f, 1f, 0.43f, 1f);
    //界面上非玩家输入内容的显示色
    public static Color ChatBtnColor = new Color(1f, 1f, 0.27f, 1f);
    //灰度画法
    public static Color UniquePropertyGray = new Color(0.7f, 0.7f, 0.7f, 1);

    /// <summary>
    /// Again seven entries. Entries 2 to 5 have full alpha, while entries 1 and 6 repeat
    /// CardQualityColor's values exactly.
    /// </summary>
    public static Color[] CardFontQualityColor  = new Color[]{
            Color.white, 
            new Color(1f, 1f, 1f, 0.5f),
            new Color(200f/255f, 1f, 191f/255f, 1f),
            new Color(181f/255f, 244f/255f, 1f, 1f),
            new Color(1f, 161f/255f, 246f/255f, 1f),
            new Color(1f, 218f/255f, 111f/255f, 1f),
            new Color(1f, 0.47f, 0f, 0.5f)
    };
    
    /// <summary>
    /// Unity rich-text opening tags for indices 0 to 6, each needing a closing &lt;/color&gt; after
    /// the colored text. The #RRGGBBAA values all end in ff, which means fully opaque.
    /// </summary>
    public static string[] ColorString = new string[]{
            "<color=#ffffffff>", 
            "<color=#ffffffff>",
            "<color=#00ff36ff>",
            "<color=#00f6ffff>",
            "<color=#f533f7ff>",
            "<color=#fd7200ff>",
            "<color=#ff1800ff>"
    };
    /// <summary>
    /// The three-argument Color constructor sets alpha to 1, matching the entries that pass 255 /
    /// 255.0f. Dividing by 255.0f or 255f forces float division; 137 / 255 alone would be the
    /// integer 0.
    /// </summary>
    public static Color CatColorGray    = new Color(137 / 255.0f, 120 / 255.0f, 120 / 255.0f, 255 / 255.0f);
    public static Color CatColorWhite   = new Color(244 / 255.0f, 244 / 255.0f, 244 / 255.0f);
    public static Color CatColorGreen   = new Color(0 / 255.0f, 255 / 255.0f, 33 / 255.0f, 255 / 255.0f);
    public static Color CatColorBlue    = new Color(104 / 255.0f, 201 / 255.0f, 245 / 255.0f);
    public static Color CatColorPurple  = new Color(239 / 255.0f, 123 / 255.0f, 238 / 255.0f);
    public static Color CatColorRed     = new Color(231 / 255.0f, 41 / 255.0f, 41 / 255.0f);
    public static Color CatColorOrange  = new Color(246 / 255.0f, 208 / 255.0f, 1 / 255.0f);
    public static Color CatColorYellow = new Color(239/255f, 144/255f, 61/255f);
    public static Color CatColorPower = new Color(1,237/255f, 114/255f);

    /// <summary>
    /// Tag strings named after the CatColor fields. Their hex values are written by hand, not
    /// computed from those colors.
    /// </summary>
    public static string CatColorStringGray     = "<color=#8a7878ff>";
    public static string CatColorStringWhite    = "<color=#f4f4f4ff>";
    public static string CatColorStringGreen    = "<color=#00ff22ff>";
    public static string CatColorStringBlue     = "<color=#68c9f5ff>";
    public static string CatColorStringPurple   = "<color=#ef7ceeff>";
    public static string CatColorStringRed      = "<color=#e70404ff>";
    public static string CatColorStringYellow   = "<color=#f6d001ff>";
    public static string CatColorStringOrange   = "<color=#ef903dff>";

    public static string SkillDesNumberColor    = "<color=#a8d08dff>";
    public static string SkillDesPhyDmgColor    = "<color=#ed7d31ff>";
    public static string SkillDesMagDmgColor    = "<color=#00b0f0ff>";
    public static string SkillDesChaosDmgColor  = "<color=#fe9ae6ff>";
    
    /// <summary>
    /// Sixteen keys, paired index by index with HeroHeadBgKeySet. The first digit of each frame
    /// suffix equals the background number: index 3 pairs heroQualityFrame_31 with
    /// equipQualityBG_3, and index 15 pairs heroQualityFrame_62 with equipQualityBG_6.
    /// </summary>
    public static string[] HeroHeadFrameKeySet  = new string[] {
            "heroQualityFrame_11",
            "heroQualityFrame_21",
            "heroQualityFrame_22",
            "heroQualityFrame_31",
            "heroQualityFrame_32",
            "heroQualityFrame_33",
            "heroQualityFrame_41",
            "heroQualityFrame_42",
            "heroQualityFrame_43",
            "heroQualityFrame_44",
            "heroQualityFrame_51",
            "heroQualityFrame_52",
            "heroQualityFrame_53",
            "heroQualityFrame_54",
            "heroQualityFrame_61",
            "heroQualityFrame_62"
    };
    /// <summary>
    /// Must keep sixteen entries, in step with HeroHeadFrameKeySet. A background repeats once per
    /// frame of the same first digit, so equipQualityBG_4 fills indices 6 to 9.
    /// </summary>
    public static string[] HeroHeadBgKeySet = new string[] {
            "equipQualityBG_1",
            "equipQualityBG_2",
            "equipQualityBG_2",
            "equipQualityBG_3",
            "equipQualityBG_3",
            "equipQualityBG_3",
            "equipQualityBG_4",
            "equipQualityBG_4",
            "equipQualityBG_4",
            "equipQualityBG_4",
            "equipQualityBG_5",
            "equipQualityBG_5",
            "equipQualityBG_5",
            "equipQualityBG_5",
            "equipQualityBG_6",
            "equipQualityBG_6"

            
    };

    public static string[] HeroClassKeySet = new string[] {
            "icon_dps",
            "icon_tank",
            "icon_heals"
    };

    /// <summary>
    /// Matches HeroClassKeySet by index, each entry being that icon key plus "_BG": index 1 is
    /// icon_tank and icon_tank_BG.
    /// </summary>
    public static string[] HeroClassBgKeySet = new string[] {
            "icon_dps_BG",
            "icon_tank_BG",
            "icon_heals_BG"
    };

    /// <summary>
    /// The comma after the last entry is legal C# and adds no element; the array has three.
    /// </summary>
    public static string[] HeroPrimaryAttributeKeySet = new string[] {
            "Icon_Str",
            "Icon_Dex",
            "Icon_Int",
    };

     public static string[] HeroStarKeySet = new string[] {
            "HeroStarLevel01",
            "HeroStarLevel02",
            "HeroStarLevel03",
            "HeroStarLevel04",
            "HeroStarLevel05",
            "HeroStarLevel06"
     };
    /// <summary>
    /// Seven keys whose suffix equals the index, covering the same 0..6 range as the color tables
    /// above. An index outside that range throws IndexOutOfRangeException.
    /// </summary>
    public static string[] itemBgKeySet         = new string[] {
            "equipQualityBG_0", 
            "equipQualityBG_1",
            "equipQualityBG_2",
            "equipQualityBG_3",
            "equipQualityBG_4",
            "equipQualityBG_5",
            "equipQualityBG_6"
    };

    /// <summary>
    /// As with itemBgKeySet, the suffix equals the index; itemShardFrameKeySet below follows the
    /// same rule.
    /// </summary>
    public static string[] itemFrameKeySet      = new string[] {
            "equipQualityFrame_0", 
            "equipQualityFrame_1",
            "equipQualityFrame_2",
            "equipQualityFrame_3",
            "equipQualityFrame_4",
            "equipQualityFrame_5",
            "equipQualityFrame_6"
    };

    public static string[] itemShardFrameKeySet = new string[] {
            "shardQualityFrame_0", 
            "shardQualityFrame_1",
            "shardQualityFrame_2",
            "shardQualityFrame_3",
            "shardQualityFrame_4",
            "shardQualityFrame_5",
            "shardQualityFrame_6"
    };

    /// <summary>
    /// Indices 0 and 1 both give StarSoulBg_01. From index 2 on, the suffix equals the index, so
    /// index 4 gives StarSoulBg_04.
    /// </summary>
    public static string[] starSoulFrameKeySet  = new string[] {
            "StarSoulBg_01", 
            "StarSoulBg_01",
            "StarSoulBg_02",
            "StarSoulBg_03",
            "StarSoulBg_04",
            "StarSoulBg_05",
            "StarSoulBg_06"
    };

    // 正方形四个方向的向量
    public static Vector2[] ROUND_TILE_4        = new Vector2[]{
                                                                new Vector2(0, -1), 
                                                                new Vector2(0, 1), 
                                                                new Vector2(-1, 0),
                                                                new Vector2(1, 0)
                                                             };

    /// <summary>
    /// Sixteen unit vectors in the XZ plane, with Y always 0. They start at +X and turn toward +Z
    /// in equal 22.5-degree steps: index 4 is +Z, 8 is -X and 12 is -Z. Each has length about 1,
    /// for example 0.7071² + 0.7071² ≈ 1.0, and index i + 8 points opposite index i.
    /// </summary>
    public static Vector3[] STAND_POS_VECTOR    = new Vector3[]{
                                                                new Vector3(1, 0, 0), 
                                                                new Vector3(0.9238f, 0, 0.3826f), 
                                                                new Vector3(0.7071f, 0, 0.7071f),
                                                                new Vector3(0.3826f, 0, 0.9238f),
                                                                // 正上方
                                                                new Vector3(0, 0, 1),
                                                                new Vector3(-0.3826f, 0, 0.9238f),
                                                                new Vector3(-0.7071f, 0, 0.7071f),
                                                                new Vector3(-0.9238f, 0, 0.3826f),
                                                                //正左方
                                                                new Vector3(-1, 0, 0),
                                                                new Vector3(-0.9238f, 0, -0.3826f),
                                                                new Vector3(-0.7071f, 0, -0.7071f),
                                                                new Vector3(-0.3826f, 0, -0.9238f),
                                                                //正下方
                                                                new Vector3(0, 0, -1),
                                                                new Vector3(0.3826f, 0, -0.9238f),
                                                                new Vector3(0.7071f, 0, -0.7071f),
                                                                new Vector3(0.9238f, 0, -0.3826f)
                                                                };
}
