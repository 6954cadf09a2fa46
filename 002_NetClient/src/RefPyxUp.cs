using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefPyxUp : CatConfigDataBase<RefPyxUp>, IDirectSQLiteData
{
    /// <summary>
    /// UpgradeID 配置ID
    /// </summary>
    [PrimaryKey]
    public int id;		// id;
    /// <summary>
    /// Quality 品质
    /// </summary>
    public int Quality;		// Quality;
    /// <summary>
    /// UpGradeLvl 升级的等级
    /// </summary>
    public int UpGradeLvl;		// UpGradeLvl;
    /// <summary>
    /// CostExp 升级Exp
    /// </summary>
    public int CostExp;		// CostExp;
    /// <summary>
    /// Exp 累计Exp
    /// </summary>
    public int Exp;		// Exp;
    /// <summary>
    /// Coefficient 升级消耗
    /// </summary>
    public int Coefficient;		// Coefficient;
    public List<int> returnStoneId;		// returnStoneId;
    public List<int> returnStoneNum;		// returnStoneNum;

	public static RefPyxUp GetRefData(int _quality, int _level)
	{
		RefPyxUp _obj = null;
		// This key uses a multiplier of 1000, unlike the break table's 100: quality 2, level 15
		// gives 2015; levels must stay below 1000.
		int _key = _quality * 1000 + _level;
		// The looked-up id must equal this packed key for the row to be found.
		_obj = GetDataByKey(_key, true);
		if(_obj == null)
		{
			CatDebugger.LogError(string.Format("RefPyxUp doesn't exist key : {0}", _key));
			_obj = new RefPyxUp();
		}
		return _obj;
	}

	public void OnGetValue(IntPtr stmt)
	{
		id = SQLite3.ColumnInt(stmt, 0);
		Quality = SQLite3.ColumnInt(stmt, 1);
		UpGradeLvl = SQLite3.ColumnInt(stmt, 2);
		CostExp = SQLite3.ColumnInt(stmt, 3);
		Exp = SQLite3.ColumnInt(stmt, 4);
		Coefficient = SQLite3.ColumnInt(stmt, 5);
		// returnStoneId and returnStoneNum are paired by position, so both strings need matching
		// lengths.
		String2IntList(ref returnStoneId, SQLite3.ColumnString(stmt, 6));
		String2IntList(ref returnStoneNum, SQLite3.ColumnString(stmt, 7));
	}
}
