/*
 * Holds one skill level-up cost row with item id and count lists loaded from SQLite. Rows are
 * looked up by a key built from the skill type and the level.
 */
using System;
using System.Collections.Generic;

[NeedToExportSqlite]
public class RefSkillLvUpCost : CatConfigDataBase<RefSkillLvUpCost> , IDirectSQLiteData
{
	[PrimaryKey]
	/// <summary>uID</summary>
	public int                  uid;
    /// <summary>skillTypeId</summary>
	public int 					skillTypeId;
	/// <summary>技能等级</summary>
	public int 					skillLv;
	/// <summary>消耗物品ID</summary>
	public List<int>			costId;
	/// <summary>消耗物品数量</summary>
	public List<int>			costNum;

    public RefSkillLvUpCost()
    {
	}

	/// <summary>
	/// Builds the key as _skillTypeId * 1000 + _skillLv; for example, type 12 at level 5 gives
	/// 12005. Levels must stay between 0 and 999, or keys of neighbouring types overlap. A miss is
	/// logged and returns an empty object.
	/// </summary>
	public static RefSkillLvUpCost GetRefData (int _skillTypeId, int _skillLv)
	{
		int _id = _skillTypeId * 1000 + _skillLv;
		RefSkillLvUpCost refData = null;

		refData = GetDataByKey(_id, true);

		if (refData == null)
		{
			CatDebugger.LogError(string.Format("RefSkillLvUpCost doesn't exist key : {0}", _id));
			refData = new RefSkillLvUpCost();
		}

		return refData;
	}

	public void OnGetValue(IntPtr stmt)
	{
		uid = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
		skillTypeId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1);
		skillLv = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2);
		String2IntList(ref costId, SQLite4Unity3d.SQLite3.ColumnString(stmt, 3));
		String2IntList(ref costNum, SQLite4Unity3d.SQLite3.ColumnString(stmt, 4));
    }

}
