/*
 * Turns one row of the upgrade table into a RefGlyphsUp and finds loaded rows by id. OnGetValue
 * reads seven columns in order, and GetRefData falls back to a blank object when the id has no
 * row.
 */
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]    
public class RefGlyphsUp : CatConfigDataBase<RefGlyphsUp>,IDirectSQLiteData {
	
	[PrimaryKey]
	public int id;
	public int quality;
	public int lv;
	public float growth;
	public int cost;
	public int sellShard;
	public int tempShard;
	
		
	public static RefGlyphsUp GetRefData(int _id)
	{
		RefGlyphsUp refData = null;
		refData = GetDataByKey(_id);
		if(refData==null)
		{
			CatDebugger.LogError(string.Format("RefGlyphsUp doesn't exist key : {0}",_id));
			refData = new RefGlyphsUp();
		}
		return refData;
	}

	public void OnGetValue(System.IntPtr stmt)
	{
		id = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0));
		quality = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1));
		lv = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2));
		// Column 3 is read as a double and narrowed to float.
		growth = (float)(SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 3));
		cost = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 4));
		sellShard = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 5));
		tempShard = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 6));
	}
		
}
