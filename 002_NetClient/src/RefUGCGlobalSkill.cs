/*
 * Describes one level of a UGC global skill as read from SQLite. OnGetValue fills the fields from
 * columns 0 to 28, parsing three enum columns by member name, and GetRefData looks a row up by its
 * Id. GetGlobalSkillList walks the loaded rows once to collect the skillId of each level-1 row and
 * caches that list in a static field for all later calls.
 */
using System;
using System.Collections.Generic;

using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefUGCGlobalSkill : CatConfigDataBase<RefUGCGlobalSkill>, IDirectSQLiteData
{
    [PrimaryKey]
    public Int32 Id;
	public Int32		skillId;
	public Int32		skillLv;
	public string		Name;
	public string		NameKey;
	public string		Icon;
	public string		Describe;
	public Int32		costId;
	public Int32		costNum;
	public float		growFix;

    /// <summary>
    /// Both nested enums come from UGCModuleGlobalSkillManager and are filled from text columns 10
    /// and 11.
    /// </summary>
    public UGCModuleGlobalSkillManager.CastCondition CastCondition;

    public UGCModuleGlobalSkillManager.HitFliter HitFliter;

    public string controllEffect;

    public float controllTime;
    public UGCGlobalSkillType SkillType;
    public int skillRare;
    public int cardCost;
    public float skillCd;
    public int Damage;
    public float Radius;
    public float AttackRadius;
    public float EffectTime;
    public float Duration;
    public float WaitForFlareTime;
    public float WaitForAttack;
    public string FlareEffect;
    public string AttackEffect;
    public string HitEffectName;
    public List<int> BuffList = new List<int>();

    private static List<int> mAllGlobalSkillId;
    public RefUGCGlobalSkill()
    {
    }
    
    static RefUGCGlobalSkill()
    {
    }

    private static List<int> mGlobalSkillIdList;

    /// <summary>
    /// The skill id of every level-1 row, one per global skill, in table order. Built once and
    /// shared.
    /// </summary>
    public static List<int> GetGlobalSkillList()
    {
        // The cache is built only while the field is null, and whatever rows the enumerator yields
        // on that first call are kept; if it yields nothing then, the empty list stays and is
        // never rebuilt.
        if (mGlobalSkillIdList == null)
        {
            mGlobalSkillIdList = new List<int>();
            var iter = GetEnumeratorT();
            while (iter.MoveNext())
            {
                // Only level-1 rows count, so a skill with levels 1 to 5 adds its skillId once,
                // while two level-1 rows sharing a skillId would add it twice.
                if (iter.Current.skillLv == 1)
                {
                    mGlobalSkillIdList.Add(iter.Current.skillId);
                }
            }
        }
        // The shared list itself is returned, so a caller that changes it changes it for every
        // later caller.
        return mGlobalSkillIdList;
    }
	
	public static RefUGCGlobalSkill GetRefData(Int32 _id)
    {
        RefUGCGlobalSkill ret = null;
		ret = CatConfigDataBase<RefUGCGlobalSkill>.GetDataByKey(_id);

        // A missing Id is logged and yields a blank new instance, whose BuffList is an empty list
        // and whose enums hold their default value.
        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefUGCGlobalSkill doesn't exist key : {0}", _id));

            ret = new RefUGCGlobalSkill();
        }

        return ret;
    }
	
	public void OnGetValue(IntPtr stmt)
    {
		Id				= SQLite3.ColumnInt(stmt,  0);
		skillId			= SQLite3.ColumnInt(stmt,  1);
		skillLv			= SQLite3.ColumnInt(stmt,  2);
		Name			= SQLite3.ColumnString(stmt,  3);
		NameKey			= SQLite3.ColumnString(stmt,  4);
		Icon			= SQLite3.ColumnString(stmt,  5);
		Describe		= SQLite3.ColumnString(stmt,  6);
		costId			= SQLite3.ColumnInt(stmt,  7);
		costNum			= SQLite3.ColumnInt(stmt,  8);
		growFix			= (float)SQLite3.ColumnDouble(stmt,  9);
	    // Enum.Parse ignores case here but throws on a name that matches no member, ending
	    // OnGetValue at this column.
	    CastCondition = (UGCModuleGlobalSkillManager.CastCondition)Enum.Parse(typeof(UGCModuleGlobalSkillManager.CastCondition), SQLite3.ColumnString(stmt, 10), true);
        HitFliter = (UGCModuleGlobalSkillManager.HitFliter)Enum.Parse(typeof(UGCModuleGlobalSkillManager.HitFliter), SQLite3.ColumnString(stmt, 11), true);
        controllEffect = SQLite3.ColumnString(stmt, 12);
        controllTime = (float)SQLite3.ColumnDouble(stmt, 13);
        SkillType = (UGCGlobalSkillType)Enum.Parse(typeof(UGCGlobalSkillType), SQLite3.ColumnString(stmt, 14), true);
        skillRare = SQLite3.ColumnInt(stmt, 15);
        cardCost = SQLite3.ColumnInt(stmt, 16);
        skillCd = (float)SQLite3.ColumnDouble(stmt, 17);
        Damage = SQLite3.ColumnInt(stmt, 18);
        Radius = (float)SQLite3.ColumnDouble(stmt, 19);
        AttackRadius = (float)SQLite3.ColumnDouble(stmt, 20);
        EffectTime = (float)SQLite3.ColumnDouble(stmt, 21);
        Duration = (float)SQLite3.ColumnDouble(stmt, 22);
        WaitForFlareTime = (float)SQLite3.ColumnDouble(stmt, 23);
        WaitForAttack = (float)SQLite3.ColumnDouble(stmt, 24);
        FlareEffect = SQLite3.ColumnString(stmt, 25);
        AttackEffect = SQLite3.ColumnString(stmt, 26);
        HitEffectName = SQLite3.ColumnString(stmt, 27);
        String2IntList(ref BuffList, SQLite3.ColumnString(stmt, 28));
    }
}
