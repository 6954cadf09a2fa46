/*
 * Maps log type ids to a content string and an int notice flag, found by type id, with a blank
 * object on a miss.
 */
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]    
public class RefGuildLog : CatConfigDataBase<RefGuildLog>,IDirectSQLiteData {
	
	[PrimaryKey]
	public int LogTypeID;
	public string Content;
	public int IsNoticeAppoint;

	
	public static RefGuildLog GetRefData(int _id)
	{
		RefGuildLog refData = null;
		refData = GetDataByKey(_id);
		if(refData==null)
		{
			CatDebugger.LogError(string.Format("RefGuildLog doesn't exist key : {0}",_id));
			refData = new RefGuildLog();
		}
		return refData;
	}
	
	public void OnGetValue(System.IntPtr stmt)
	{
		LogTypeID = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0));
		Content = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 1));
		// Kept as the raw int from column 2; unlike the bool fields in the skill table it is not
		// compared to 1.
		IsNoticeAppoint = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2));
	}
}
