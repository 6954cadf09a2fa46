/*
 * Maps one row of the moba skill table onto Id, skillCD and mobaSkill, reading the columns in
 * table order, and serves lookups by Id through GetDataByKey of CatConfigDataBase.
 */
using LitJson;
using SQLite4Unity3d;
using System;
using System.Collections.Generic;
using UnityEngine;


//< sqlite_data
[NeedToExportSqlite]
public class RefMobaSkill :
    CatConfigDataBase<RefMobaSkill>,
    IDirectSQLiteData
{
	// - gen data start -
	/// <summary>
	///  兵种id
	/// </summary>
	[PrimaryKey]
	public int Id;
	/// <summary>
	///  兵种技能cd
	/// </summary>
	public int skillCD;
	/// <summary>
	///  兵种技能
	/// </summary>
	public List<int> mobaSkill;
	
	public static RefMobaSkill GetMobaSkill ( int _id )
	{
        RefMobaSkill _data = null;
        _data = GetDataByKey(_id, true) ;
        // A missing id is logged as an error and answered with a fresh object (Id 0, skillCD 0,
        // mobaSkill null), so the result is never null but its list may be.
        if (_data == null)
        {
            CatDebugger.LogError(string.Format("no mobaSkill id -> {0}", _id));
            _data = new RefMobaSkill();
        }

        return _data;

	}

    public void OnGetValue(IntPtr stmt)
    {
        Id = SQLite3.ColumnInt( stmt, 0);
        skillCD = SQLite3.ColumnInt( stmt, 1);
        // Column 2 holds the skill list as text, which String2IntList writes into mobaSkill
        // through the ref argument.
        String2IntList(ref mobaSkill, SQLite3.ColumnString(stmt, 2));
    }

	// - gen data end -
}
//> sqlite_data
