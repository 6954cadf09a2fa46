/*
 * Holds one row of the skill description table, keyed by skillid, with a text parameter list and
 * an integer formula list. OnGetValue reads them from SQLite columns 0 to 2. GetRefData turns a
 * missing id into a logged, empty object whose lists are null.
 */
using System;
using System.Collections.Generic;

[NeedToExportSqlite]
public class RefSkillDes : CatConfigDataBase<RefSkillDes> , IDirectSQLiteData
{
	[PrimaryKey]
	/// <summary>技能的id</summary>
	public int                  skillid;
	/// <summary>转换中文的参数</summary>
	public List<string>         showParam;
	/// <summary>转化中文的公式</summary>
	public List<int>            showFormula;

    public RefSkillDes()
    {
	}

	public static RefSkillDes GetRefData (int _id)
	{
		RefSkillDes refData = null;

		refData = GetDataByKey(_id, true);

		if (refData == null)
		{
			CatDebugger.LogError(string.Format("RefSkillDes doesn't exist key : {0}", _id));
			refData = new RefSkillDes();
		}

		return refData;
	}

	public void OnGetValue(IntPtr stmt)
	{
		skillid = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
		String2StringList(ref showParam, SQLite4Unity3d.SQLite3.ColumnString(stmt, 1));
		String2IntList(ref showFormula, SQLite4Unity3d.SQLite3.ColumnString(stmt, 2));
	}

}
