/*
 * Defines the star-rating condition types and the tower table. Each RefTower row is one tower
 * stage with its level, stage id, power limit, first-clear and per-star reward lists, three star
 * conditions, and multipliers for normal, elite and boss enemies. OnGetValue fills all 39 columns
 * by position, parsing reward lists with String2IntList and star types by enum name. GetRefdata
 * fetches a stage by Id, and Tiers reports how many stages are loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Object = System.Object;
using SQLite4Unity3d;

/// <summary>
/// Only HP_BET3 is pinned to 1; every later member takes the next integer. Inserting a member
/// mid-list renumbers the rest, while rows that store names rather than numbers are unaffected.
/// </summary>
public enum StageStarRatingType
{
    NULL = 0,
    HP_BET3 = 1,
    ROUND_BET,//策划为了写代码方便而共用的类型，实际上是小于等于
    KILL,
    COMBO_BET,
    SKILL_NUM_BET,
    /// <summary>
    /// The star conditions of dungeons, trials and challenges (one StarRatingController_ each),
    /// read by name from RefChallenge, RefTrial and RefTower like the ones above.
    /// </summary>
    KillAll,
    DefendTargetHP,
    KillBoss,
    LimitTime,
    PlayerHP,
    PlayerSurvive,
    SiegeMode,
    UseComboKillBoss,
    CollectItem,
    BreakBox,
    UseSkillKillBoss,
    UseHeroKillBoss,
    UseHeroPassDungeon,
    RescueTargetCount,
    ProtectTargetHP,
    KillBossInInterceptMode,
    HeroHurtByTrap,
    CompleteStage,
    SaveNPC,
    GetSceneBuff,
    TowerSurvive,
    BossKnockDown,
    KnockDownDamage,
    PobatiDamage,
    PobatiTime,
    PlayerKnockDown,
    RageKill,
    RageSkillTime,
    ZhanliLimit,
    SingleZhanli,
    Lianji,
    FastKill,
    BossDebuff,
    KnockDownNumber,
    LianjiEvaluate,
    HeroGender,
    HeroProfession,
}
[NeedToExportSqlite]
public class RefTower : CatConfigDataBase<RefTower>, IDirectSQLiteData
{
    [PrimaryKey]
    public int Id;

    public int stageLv;

    public int stageId;

    public string description;

    public int powerLimit;

    public List<int> firstRewardId;

    public List<int> firstRewardNum;

    public List<int> star_1_RewardItemId;

    public List<int> star_1_RewardItemNum;

    public List<int> star_2_RewardItemId;

    public List<int> star_2_RewardItemNum;

    public List<int> star_3_RewardItemId;

    public List<int> star_3_RewardItemNum;

    public StageStarRatingType Star_1_Type;

    public string Star_1_Condition;

    public StageStarRatingType Star_2_Type;

    public string Star_2_Condition;

    public StageStarRatingType Star_3_Type;

    public string Star_3_Condition;

    /// <summary>
    /// The multipliers default to 1, which the fallback instance from GetRefdata keeps. OnGetValue
    /// overwrites every one from columns 19 to 36.
    /// </summary>
    public float phyAtkFix = 1;

    public float magAtkFix = 1;

    public float phyDefFix = 1;

    public float magDefFix = 1;

    /// <summary>
    /// 生命力修正系数
    /// </summary>
    public float hpFix = 1;

    public float superArmorFix = 1;

    public float elitePhyAtkFix = 1;

    public float eliteMagAtkFix = 1;


    public float elitePhyDefFix = 1;

    public float eliteMagDefFix = 1;

    /// <summary>
    /// 精英生命力修正系数
    /// </summary>
    public float eliteHpFix = 1;

    public float eliteSuperArmorFix = 1;

    public float bossPhyAtkFix = 1;

    public float bossMagAtkFix = 1;


    public float bossPhyDefFix = 1;

    public float bossMagDefFix = 1;

    /// <summary>
    /// Boss生命力修正系数
    /// </summary>
    public float bossHpFix = 1;

    public float bossSuperArmorFix = 1;

    public float comboN;

    public int monN;

    /// <summary>
    /// On a miss this logs and returns a new RefTower whose multipliers are 1. Its lists and
    /// strings are null and its star types are NULL.
    /// </summary>
    public static RefTower GetRefdata(int _id)
    {
        RefTower mRefData = null;

        mRefData = GetDataByKey(_id);
        if (mRefData == null)
        {
            CatDebugger.LogError(string.Format("RefTower doesn't exist key : {0}", _id));
            mRefData = new RefTower();
        }

        return mRefData;
    }

    /// <summary>
    /// Tiers is the row count reported by the base class, not the highest Id or stageLv.
    /// </summary>
    public static int Tiers { get { return Count(); } }

    public void OnGetValue(IntPtr stmt)
    {
        Id = SQLite3.ColumnInt(stmt, 0);
        stageLv = SQLite3.ColumnInt(stmt, 1);
        stageId = SQLite3.ColumnInt(stmt, 2);
        description = SQLite3.ColumnString(stmt, 3);
        powerLimit = SQLite3.ColumnInt(stmt, 4);

        // Reward lists come in Id and Num pairs from adjacent columns 5 to 12.
        String2IntList(ref firstRewardId, SQLite3.ColumnString(stmt, 5));
        String2IntList(ref firstRewardNum, SQLite3.ColumnString(stmt, 6));
        String2IntList(ref star_1_RewardItemId, SQLite3.ColumnString(stmt, 7));
        String2IntList(ref star_1_RewardItemNum, SQLite3.ColumnString(stmt, 8));
        String2IntList(ref star_2_RewardItemId, SQLite3.ColumnString(stmt, 9));
        String2IntList(ref star_2_RewardItemNum, SQLite3.ColumnString(stmt, 10));
        String2IntList(ref star_3_RewardItemId, SQLite3.ColumnString(stmt, 11));
        String2IntList(ref star_3_RewardItemNum, SQLite3.ColumnString(stmt, 12));
        // Star types are parsed by name, ignoring case, so a column holding killall yields
        // KillAll. An empty or unknown name throws from Enum.Parse.
        Star_1_Type = (StageStarRatingType)Enum.Parse(typeof(StageStarRatingType), SQLite3.ColumnString(stmt, 13), true);
        Star_1_Condition = SQLite3.ColumnString(stmt, 14);
        Star_2_Type = (StageStarRatingType)Enum.Parse(typeof(StageStarRatingType), SQLite3.ColumnString(stmt, 15), true);
        Star_2_Condition = SQLite3.ColumnString(stmt, 16);
        Star_3_Type = (StageStarRatingType)Enum.Parse(typeof(StageStarRatingType), SQLite3.ColumnString(stmt, 17), true);
        Star_3_Condition = SQLite3.ColumnString(stmt, 18);

        // Columns 19 to 24 hold the plain factors, 25 to 30 the elite ones and 31 to 36 the boss
        // ones. Each group is in the same field order.
        phyAtkFix = (float)SQLite3.ColumnDouble(stmt, 19);
        magAtkFix = (float)SQLite3.ColumnDouble(stmt, 20);
        phyDefFix = (float)SQLite3.ColumnDouble(stmt, 21);
        magDefFix = (float)SQLite3.ColumnDouble(stmt, 22);
        hpFix = (float)SQLite3.ColumnDouble(stmt, 23);
        superArmorFix = (float)SQLite3.ColumnDouble(stmt, 24);

        elitePhyAtkFix = (float)SQLite3.ColumnDouble(stmt, 25);
        eliteMagAtkFix = (float)SQLite3.ColumnDouble(stmt, 26);
        elitePhyDefFix = (float)SQLite3.ColumnDouble(stmt, 27);
        eliteMagDefFix = (float)SQLite3.ColumnDouble(stmt, 28);
        eliteHpFix = (float)SQLite3.ColumnDouble(stmt, 29);
        eliteSuperArmorFix = (float)SQLite3.ColumnDouble(stmt, 30);

        bossPhyAtkFix = (float)SQLite3.ColumnDouble(stmt, 31);
        bossMagAtkFix = (float)SQLite3.ColumnDouble(stmt, 32);
        bossPhyDefFix = (float)SQLite3.ColumnDouble(stmt, 33);
        bossMagDefFix = (float)SQLite3.ColumnDouble(stmt, 34);
        bossHpFix = (float)SQLite3.ColumnDouble(stmt, 35);
        bossSuperArmorFix = (float)SQLite3.ColumnDouble(stmt, 36);

        // comboN and monN close the row at columns 37 and 38, so adding a column before them
        // shifts both.
        comboN = (float)SQLite3.ColumnDouble(stmt, 37);
        monN = SQLite3.ColumnInt(stmt, 38);
    }
}
