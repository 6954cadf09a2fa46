/*
 * Maps guild gift rows holding an icon, a reward id and a language key, looked up by id.
 */
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]    
public class RefGuildGift : CatConfigDataBase<RefGuildGift>,IDirectSQLiteData {
	
	[PrimaryKey]
	public int id;
	public string icon;
	public int rewardId;
	public string languageKey;
	
		
	public static RefGuildGift GetRefData(int _id)
	{
		RefGuildGift refData = null;
		refData = GetDataByKey(_id);
		if(refData==null)
		{
			// Leaves refData null on a miss, so callers get null rather than a blank gift.
			CatDebugger.LogError(string.Format("RefGuildGift id为:{0}的数据不存在!",_id));
		}
		return refData;
	}
	
	public void OnGetValue(System.IntPtr stmt)
	{
		id = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0));
		icon = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 1));
		rewardId = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2));
		languageKey = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 3));
	}
}
