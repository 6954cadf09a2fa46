/*
 * Maps unlock rows, whose list columns are text turned into integer lists, and finds them by a key
 * built from an id and a level. GetRefData packs the two into one key before the base lookup.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]    
public class RefGlyphsUnlock : CatConfigDataBase<RefGlyphsUnlock>,IDirectSQLiteData {
	
	[PrimaryKey]
	public int id;
	public int equipQuality;
	public int teamLv;
	public float baseFix;
	public List<int> costid;
	public List<int> costNum;
	public int sameEquip;
	public int equipElite;
	
	
	public static RefGlyphsUnlock GetRefData(int _id,int _level)
	{
		RefGlyphsUnlock refData = null;
		// The key is id*100+level, so id 3 at level 7 gives 307; the parts stay apart only while
		// level is between 0 and 99.
		_id= _id*100+_level;
		refData = GetDataByKey(_id);
		if(refData==null)
		{
			// The logged value is the packed key, not the id that was passed in.
			CatDebugger.LogError(string.Format("RefGlyphsUnlock doesn't exist key : {0}",_id));
			refData = new RefGlyphsUnlock();
		}
		return refData;
	}
	
	public void OnGetValue(System.IntPtr stmt)
	{
		id = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0));
		equipQuality = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1));
		teamLv = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2));
		baseFix = (float)(SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 3));
		String2IntList(ref costid,Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 4)));
		String2IntList(ref costNum,Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 5)));
		sameEquip = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 6));
		equipElite = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 7));
	}
	
}
