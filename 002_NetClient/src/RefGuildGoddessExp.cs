/*
 * Maps a goddess level to the experience it needs, found by level, returning null for a missing
 * level, and exposes a Count over the loaded rows.
 */
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]    
public class RefGuildGoddessExp : CatConfigDataBase<RefGuildGoddessExp>,IDirectSQLiteData {
	
	[PrimaryKey]
	public int goddessLv;
	public int needExp;

	
	public static RefGuildGoddessExp GetRefData(int id)
	{
		RefGuildGoddessExp refData = null;
		refData = GetDataByKey(id);
		if(refData==null)
		{
			CatDebugger.LogError(string.Format("RefGuildGoddessExp doesn't exist key : {0}",id));
			refData = null;
		}
		return refData;
	}
	
	/// <summary>
	/// Forwards to the base class's Count(), so the number is the loaded row count.
	/// </summary>
	public static int Count
	{
		get { 
			return  CatConfigDataBase<RefGuildGoddessExp>.Count();
		}
	}
		
	public void OnGetValue(System.IntPtr stmt)
	{
		goddessLv = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0));
		needExp = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1));
	}
}
