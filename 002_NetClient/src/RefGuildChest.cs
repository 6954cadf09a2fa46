/*
 * Maps guild chest rows with an icon, level, fragment requirement and language key, found by id;
 * an unknown id logs an error and yields null.
 */
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]    
public class RefGuildChest : CatConfigDataBase<RefGuildChest>,IDirectSQLiteData {
	
	[PrimaryKey]
	public int id;
	public string icon;
	public int level;
	public int fragmentRequirement;
	public string languageKey;
	
		
	public static RefGuildChest GetRefData(int _id)
	{
		RefGuildChest refData = null;
		refData = GetDataByKey(_id);
		if(refData==null)
		{
			// No fallback object is made here, so the caller receives null and must check it
			// before reading fields.
			CatDebugger.LogError(string.Format("RefGuildChest id为:{0}的数据不存在!",_id));
		}
		return refData;
	}
	
	public void OnGetValue(System.IntPtr stmt)
	{
		id = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0));
		icon = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 1));
		level = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2));
		fragmentRequirement = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3));
		languageKey = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 4));
	}
}
