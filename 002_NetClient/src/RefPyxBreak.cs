/*
 * Holds one row of a break config table read from SQLite, looked up by a key built from quality
 * and break level. OnGetValue copies columns 0 to 10 in order into the fields.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefPyxBreak : CatConfigDataBase<RefPyxBreak>, IDirectSQLiteData
{
    [PrimaryKey]
    public int id;		// id;
    public int quality;		// quality;
    public int breakLv;		// breakLv;
    public int teamLvNeed;		// teamLvNeed;
    public int costId;		// costId;
    public int costNum;		// costNum;
    public int samePyxCost;		// samePyxCost;
    public int coefficient;		// coefficient;
    public List<int> returnStone;		// returnStone;
    public List<int> returnStoneNum;		// returnStoneNum;
    public int returnSamePyx;		// returnSamePyx;

	public static RefPyxBreak GetRefData(int _quality, int _level)
	{
		int _key = 0;
		// Quality fills the hundreds, so quality 3 and level 5 give 305. Levels must stay below
		// 100 or they collide with the next quality: 3,100 and 4,0 both give 400.
		_key = _quality * 100 + _level;
		RefPyxBreak _obj = null;
		_obj = GetDataByKey(_key, true);
		if(_obj == null)
		{
			CatDebugger.LogError(string.Format("RefPyxBreak doesn't exist key : {0}", _key));
			_obj = new RefPyxBreak();
		}
		return _obj;
	}

	public void OnGetValue(IntPtr stmt)
	{
		id = SQLite3.ColumnInt(stmt, 0);
		quality = SQLite3.ColumnInt(stmt, 1);
		breakLv = SQLite3.ColumnInt(stmt, 2);
		teamLvNeed = SQLite3.ColumnInt(stmt, 3);
		costId = SQLite3.ColumnInt(stmt, 4);
		costNum = SQLite3.ColumnInt(stmt, 5);
		samePyxCost = SQLite3.ColumnInt(stmt, 6);
		coefficient = SQLite3.ColumnInt(stmt, 7);
		// The field is passed by ref so String2IntList can set it from the column text.
		String2IntList(ref returnStone, SQLite3.ColumnString(stmt, 8));
		String2IntList(ref returnStoneNum, SQLite3.ColumnString(stmt, 9));
		returnSamePyx = SQLite3.ColumnInt(stmt, 10);
	}
}
