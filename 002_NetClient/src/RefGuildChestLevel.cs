/*
 * Maps rows with an id, an icon and a fragment requirement, found by id; a missing id is logged
 * and null is returned.
 */
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]    
public class RefGuildChestLevel : CatConfigDataBase<RefGuildChestLevel>,IDirectSQLiteData {
	
	[PrimaryKey]
	public int id;
	public string icon;
	public int fragmentRequirement;
	
		
	public static RefGuildChestLevel GetRefData(int _id)
	{
		RefGuildChestLevel refData = null;
		refData = GetDataByKey(_id);
		if(refData==null)
		{
			CatDebugger.LogError(string.Format("RefGuildChestLevel id为:{0}的数据不存在!",_id));
		}
		return refData;
	}
	
	public void OnGetValue(System.IntPtr stmt)
	{
		// Columns 0 to 2 are read in table order, so reordering the table's columns would
		// misassign these fields.
		id = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0));
		icon = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 1));
		fragmentRequirement = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2));
	}
}
