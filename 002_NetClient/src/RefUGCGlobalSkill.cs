using System;
using System.Collections.Generic;

using SQLite4Unity3d;

/// <summary>
/// Global skill row. Cast condition and hit filter are read from enum names in text columns.
/// </summary>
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

    public UGCModuleGlobalSkillManager.CastCondition CastCondition;

    public UGCModuleGlobalSkillManager.HitFliter HitFliter;

    public string controllEffect;

    public float controllTime;

    private static List<int> mAllGlobalSkillId;
    public RefUGCGlobalSkill()
    {
    }
    
    static RefUGCGlobalSkill()
    {
    }

    private static List<int> mGlobalSkillIdList;
	
	/// <summary>
	/// Never returns null. A missing key is logged and yields an empty record.
	/// </summary>
	public static RefUGCGlobalSkill GetRefData(Int32 _id)
    {
        RefUGCGlobalSkill ret = null;
		ret = CatConfigDataBase<RefUGCGlobalSkill>.GetDataByKey(_id);

        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefUGCGlobalSkill doesn't exist key : {0}", _id));

            ret = new RefUGCGlobalSkill();
        }

        return ret;
    }
	
	/// <summary>
	/// Column indices must match the table order.
	/// </summary>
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
	    // Enum.Parse ignores case but throws on a name its enum does not define. That holds for
	    // both the CastCondition and HitFliter columns.
	    CastCondition = (UGCModuleGlobalSkillManager.CastCondition)Enum.Parse(typeof(UGCModuleGlobalSkillManager.CastCondition), SQLite3.ColumnString(stmt, 10), true);
        HitFliter = (UGCModuleGlobalSkillManager.HitFliter)Enum.Parse(typeof(UGCModuleGlobalSkillManager.HitFliter), SQLite3.ColumnString(stmt, 11), true);
        controllEffect = SQLite3.ColumnString(stmt, 12);
        controllTime = (float)SQLite3.ColumnDouble(stmt, 13);
    }
}
