/*
 * Holds one challenge's full configuration keyed by id: stage and chapter placement, level and
 * power requirements, costs and rewards, and three star-rating rules. It also holds stat
 * multipliers for normal, elite and boss enemies, rage settings, dialogue indices and map
 * presentation values. OnGetValue fills an instance from 81 SQLite columns, 0–80, converting REAL
 * to float, text to int lists and Vector3 through base-class helpers, and text to enums by name.
 * GetRefdata looks up one challenge with a logged fallback. GetChallengeIdFromStageId answers from
 * a stage-to-challenge map built lazily from every row.
 */
using UnityEngine;
using SQLite4Unity3d;
using System.Collections.Generic;

[NeedToExportSqlite]
public class RefChallenge : CatConfigDataBase<RefChallenge>, IDirectSQLiteData
{
	//挑战唯一ID
	[PrimaryKey]
	public int id;
	
	//战役ID,用来访问场景
	public int stageID;
	
	//所属战役列表的ID
	public int chapterId;
	
	//战役列表名,不要和ID混淆
	public string chapterName;
	
	//战役列表中的排序,对应名称下面那个数字
	public int IDInChapter;
	
	//名称
	public string name;
	
	//描述
	public string description;
	
	//建议等级·上限
	public int lvMax;
	
	//建议等级·下限
	public int lvMin;
	
	//挑战所需角色等级,并非建议,而是限制
	public int reqChallenge;
	
	//战役选择界面中的坐标
	public int posChallenge;
	
	//体力消耗
	public int costActivity;
	
	//每天可挑战次数,0表示不限制
	public int enterTimes;
	
	//战力限制,也就是推荐战力
	public int powerLimit;
	
	//获得队伍经验
	public int teamExp;
	
	//获得英雄经验
	public int heroExp;
	
	//获得金币
	public int Gold;
	
	//限时秒数
	public int timeLimit;
	
	//首次通关奖励ID
	public int fistPassRewardId;
	
	//成就奖励ID(详见战役成就相关内容)
	public int rewardId;
	
	//挑战难度数值化
	public int stageLv;
	
	//三个图片解释三个成就条件
	public StageStarRatingType Star_1_Type;
	
	//根据Star_1_Type不同,这里有不同含义
	public string Star_1_Condition;
	
	//根据Star_2_Type不同,这里有不同含义
	public StageStarRatingType Star_2_Type;
	
	//根据Star_2_Type不同,这里有不同含义
	public string Star_2_Condition;
	
	//根据Star_3_Type不同,这里有不同含义
	public StageStarRatingType Star_3_Type;
	
	//根据Star_3_Type不同,这里有不同含义
	public string Star_3_Condition;
	
	//战斗开启信息界面Icon对应assetBundle素材key
	public string TipIconKey;
	
	//Audio音频
	public string Fightmusicevent;
	
	//战役对应资源包名称
	public string stageObj;
	
	//物理攻击修正
	public float phyAtkFix = 1f;
	
	//魔法攻击修正
	public float magAtkFix = 1f;
	
	//物理防御修正
	public float phyDefFix = 1f;
	
	//魔法防御修正
	public float magDefFix = 1f;
	
	//HP修正
	public float hpFix = 1f;
	
	//护盾修正
	public float superArmorFix = 1f;
	
	//精英物理攻击修正
	public float elitePhyAtkFix = 1f;
	
	//精英魔法攻击修正
	public float eliteMagAtkFix = 1f;
	
	//精英物理防御修正
	public float elitePhyDefFix = 1f;
	
	//精英魔法防御修正
	public float eliteMagDefFix = 1f;
	
	//精英HP修正
	public float eliteHpFix = 1f;
	
	//精英护盾修正
	public float eliteSuperArmorFix = 1f;
	
	//领袖物理攻击修正
	public float bossPhyAtkFix = 1f;
	
	//领袖魔法攻击修正
	public float bossMagAtkFix = 1f;
	
	//领袖物理防御修正
	public float bossPhyDefFix = 1f;
	
	//领袖魔法防御修正
	public float bossMagDefFix = 1f;
	
	//领袖HP修正
	public float bossHpFix = 1f;
	
	//领袖护盾修正
	public float bossSuperArmorFix = 1f;
	
	public ChapterLevelType challengeType;
	
	/// <summary>
	/// Read from text column 49 by String2IntList. It has no initializer, so it is null in a
	/// fallback instance.
	/// </summary>
	public List<int> pseudorandomId;
	
	public float comboN;
	
	public int monN;
	
	public string challengeIcon;
	
	//控制修正
	public float ControlFix;
	
	//精英控制修正
	public float eliteControlFix;
	
	//领袖控制修正
	public float bossControlFix;
	
	public List<int> suitablehero;
	
	public float rageRate;
	
	public List<int> rageNum;
	
	public float eliteRageRate;
	
	public List<int> eliteRageNum;
	
	public float bossRageRate;
	
	public List<int> bossRageNum;
	public int HeroId;
	/// <summary>
	/// This is the only list with an initializer. A fallback instance from GetRefdata therefore has
	/// an empty DialogueIndex, while pseudorandomId, suitablehero and the rage lists stay null.
	/// </summary>
	public List<int> DialogueIndex = new List<int>();
	public float LineProgress;
	public float LineMoveTime;
	public string StageEffect;
	/// <summary>
	/// Vector3 fields are built from text by String2Vector3; a fallback instance leaves them at (0,
	/// 0, 0).
	/// </summary>
	public Vector3 EffectPos;
	public string StarParentName;
	public Vector3 HeroPos;
	public float HeroScaler;
	public Vector3 HeroRot;
	public string LockPrefabName;
	public string UnlockPrefabName;
	public string PassPrefabName;
	public Vector3 ChallengePos;
	public Vector3 ChallengeRot;
	public float ScaleFactor;
	public Vector3 BoxColliderSize;
	public string BirthEffectName;
	
    /// <summary>
    /// Calls GetAll and discards the returned array, so any effect comes from GetAll itself.
    /// </summary>
    public static void GetAllRefChallenge()
    {
		CatConfigDataBase<RefChallenge>.GetAll();
    }
    public static RefChallenge GetRefdata(int _id)
    {
        RefChallenge refData = null;
        refData = CatConfigDataBase<RefChallenge>.GetDataByKey(_id);
		// The blank fallback keeps the 1f multiplier defaults and the empty DialogueIndex, but id
		// and stageID are 0 and strings are null.
		if(refData == null){
			CatDebugger.LogError ( string.Format("RefChallenge doesn't exist key : {0}", _id));
            refData = new RefChallenge();
        }
		return refData;
    }
    /// <summary>
    /// Every read is by position, so inserting a column in the select order shifts all later
    /// indices. The last index, 80, makes the row 81 columns wide.
    /// </summary>
    public void OnGetValue(System.IntPtr stmt)
    {
        id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        stageID = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1);
        chapterId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2);
        chapterName = SQLite4Unity3d.SQLite3.ColumnString(stmt, 3);
        IDInChapter = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 4);
        name = SQLite4Unity3d.SQLite3.ColumnString(stmt, 5);
        description = SQLite4Unity3d.SQLite3.ColumnString(stmt, 6);
        lvMax = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 7);
        lvMin = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 8);
        reqChallenge = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 9);
        posChallenge = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 10);
        costActivity = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 11);
        enterTimes = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 12);
        powerLimit = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 13);
        teamExp = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 14);
        heroExp = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 15);
        Gold = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 16);
        timeLimit = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 17);
        fistPassRewardId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 18);
        rewardId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 19);
        stageLv = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 20);
        // Enum.Parse with ignoreCase true accepts a StageStarRatingType name in any letter case.
        // An empty or unknown name throws, and every field after it stays unset for this row.
        Star_1_Type = (StageStarRatingType)System.Enum.Parse(typeof(StageStarRatingType), SQLite4Unity3d.SQLite3.ColumnString(stmt, 21), true);
        // Kept as raw text; no interpretation happens while loading.
        Star_1_Condition = SQLite4Unity3d.SQLite3.ColumnString(stmt, 22);
        Star_2_Type = (StageStarRatingType)System.Enum.Parse(typeof(StageStarRatingType), SQLite4Unity3d.SQLite3.ColumnString(stmt, 23), true);
        Star_2_Condition = SQLite4Unity3d.SQLite3.ColumnString(stmt, 24);
        Star_3_Type = (StageStarRatingType)System.Enum.Parse(typeof(StageStarRatingType), SQLite4Unity3d.SQLite3.ColumnString(stmt, 25), true);
        Star_3_Condition = SQLite4Unity3d.SQLite3.ColumnString(stmt, 26);
        TipIconKey = SQLite4Unity3d.SQLite3.ColumnString(stmt, 27);
        Fightmusicevent = SQLite4Unity3d.SQLite3.ColumnString(stmt, 28);
        stageObj = SQLite4Unity3d.SQLite3.ColumnString(stmt, 29);
        // These reads replace the 1f initializers, so a row value of 0 gives a 0 multiplier rather
        // than falling back to 1.
        phyAtkFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 30);
        magAtkFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 31);
        phyDefFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 32);
        magDefFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 33);
        hpFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 34);
        superArmorFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 35);
        // Columns 36–41 repeat the six multipliers of columns 30–35 for elite enemies, and columns
        // 42–47 repeat them for bosses. The order is the same each time: physical attack, magic
        // attack, physical defense, magic defense, HP, armor.
        elitePhyAtkFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 36);
        eliteMagAtkFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 37);
        elitePhyDefFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 38);
        eliteMagDefFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 39);
        eliteHpFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 40);
        eliteSuperArmorFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 41);
        bossPhyAtkFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 42);
        bossMagAtkFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 43);
        bossPhyDefFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 44);
        bossMagDefFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 45);
        bossHpFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 46);
        bossSuperArmorFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 47);
        challengeType = (ChapterLevelType)System.Enum.Parse(typeof(ChapterLevelType), SQLite4Unity3d.SQLite3.ColumnString(stmt, 48), true);
        // String2IntList gets the field by ref, so it may replace the list the instance held; the
        // same applies to columns 56, 58, 60, 62 and 64.
        String2IntList(ref pseudorandomId, SQLite4Unity3d.SQLite3.ColumnString(stmt, 49));
        comboN = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 50);
        monN = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 51);
        challengeIcon = SQLite4Unity3d.SQLite3.ColumnString(stmt, 52);
        // The control multipliers, at columns 53–55, have no 1f initializer, so a fallback
        // instance has 0 here.
        ControlFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 53);
        eliteControlFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 54);
        bossControlFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 55);
        String2IntList(ref suitablehero, SQLite4Unity3d.SQLite3.ColumnString(stmt, 56));
        // Rage settings alternate a rate and a list for normal, elite and boss enemies: columns
        // 57/58, 59/60 and 61/62. The rates also lack initializers and are 0 in a fallback.
        rageRate = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 57);
        String2IntList(ref rageNum, SQLite4Unity3d.SQLite3.ColumnString(stmt, 58));
        eliteRageRate = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 59);
        String2IntList(ref eliteRageNum, SQLite4Unity3d.SQLite3.ColumnString(stmt, 60));
        bossRageRate = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 61);
        String2IntList(ref bossRageNum, SQLite4Unity3d.SQLite3.ColumnString(stmt, 62));
        HeroId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 63);
        // The list created by DialogueIndex's initializer is what String2IntList receives by ref
        // for column 64.
        String2IntList(ref DialogueIndex, SQLite4Unity3d.SQLite3.ColumnString(stmt, 64));
        LineProgress = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 65);
        LineMoveTime = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 66);
        StageEffect = SQLite4Unity3d.SQLite3.ColumnString(stmt, 67);
        // Columns 68, 70, 72, 76, 77 and 79 hold text converted by String2Vector3.
        EffectPos = String2Vector3(SQLite4Unity3d.SQLite3.ColumnString(stmt, 68));
        StarParentName = SQLite4Unity3d.SQLite3.ColumnString(stmt, 69);
        HeroPos = String2Vector3(SQLite4Unity3d.SQLite3.ColumnString(stmt, 70));
        HeroScaler = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 71);
        HeroRot = String2Vector3(SQLite4Unity3d.SQLite3.ColumnString(stmt, 72));
        LockPrefabName = SQLite4Unity3d.SQLite3.ColumnString(stmt, 73);
        UnlockPrefabName = SQLite4Unity3d.SQLite3.ColumnString(stmt, 74);
        PassPrefabName = SQLite4Unity3d.SQLite3.ColumnString(stmt, 75);
        ChallengePos = String2Vector3(SQLite4Unity3d.SQLite3.ColumnString(stmt, 76));
        ChallengeRot = String2Vector3(SQLite4Unity3d.SQLite3.ColumnString(stmt, 77));
        ScaleFactor = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 78);
        BoxColliderSize = String2Vector3(SQLite4Unity3d.SQLite3.ColumnString(stmt, 79));
        BirthEffectName = SQLite4Unity3d.SQLite3.ColumnString(stmt, 80);
    }
	
	#region custom attr
    /// <summary>
    /// Filled lazily from every row. A Count of 0 is the rebuild signal, so an empty table triggers
    /// a fresh scan on each call.
    /// </summary>
    private static Dictionary<int, int> m_StageIdToChallengeId = new Dictionary<int, int>();
	
	public static int GetChallengeIdFromStageId(int stageId)
	{
		int challengeId = -1;

        // if the dictionary is empty, generate it
        if (m_StageIdToChallengeId.Count == 0)
        {
            // Add throws if two challenges share a stageID. The rows added before the throw leave
            // Count nonzero, so later calls use that partial map.
            foreach (RefChallenge refChallenge in RefChallenge.GetAll())
            {
            	m_StageIdToChallengeId.Add(refChallenge.stageID, refChallenge.id);
            }
        }

        // Stage IDs with no challenge return -1. For example, a map holding only stage 5 → 12
        // gives 12 for 5 and -1 for 6.
        if (m_StageIdToChallengeId.ContainsKey(stageId))
        {
            challengeId = m_StageIdToChallengeId[stageId];
        }
		
        return challengeId;
	}
	#endregion
}
