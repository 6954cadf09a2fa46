/*
 * Maps guild level rows: experience, member cap and seven integer lists parsed from text,
 * including item and quantity lists for three chests. GetRefData looks up a row by level and
 * returns a blank object on a miss.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]    
public class RefGuildLevel : CatConfigDataBase<RefGuildLevel>,IDirectSQLiteData {
	
	[PrimaryKey]
	public int level;
	public int exp;
	public int maxMember;
	public List<int> prayRequirement;
	public List<int> chest_1_item;
	public List<int> chest_1_itemQuantity;
	public List<int> chest_2_item;
	public List<int> chest_2_itemQuantity;
	public List<int> chest_3_item;
	public List<int> chest_3_itemQuantity;
	
		
	public static RefGuildLevel GetRefData(int _id)
	{
		RefGuildLevel refData = null;
		refData = GetDataByKey(_id);
		if(refData==null)
		{
			CatDebugger.LogError(string.Format("RefGuildLevel doesn't exist key : {0}",_id));
			// In this fallback every list field, from prayRequirement to chest_3_itemQuantity,
			// stays null.
			refData = new RefGuildLevel();
		}
		return refData;
	}

	public void OnGetValue(System.IntPtr stmt)
	{
		level = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0));
		exp = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1));
		maxMember = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2));
		// Columns 3 to 9 are text, each parsed into its own list; a chest's item list and quantity
		// list come from neighbouring columns, such as 4 and 5 for chest 1.
		String2IntList(ref prayRequirement,Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 3)));
		String2IntList(ref chest_1_item,Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 4)));
		String2IntList(ref chest_1_itemQuantity,Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 5)));
		String2IntList(ref chest_2_item,Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 6)));
		String2IntList(ref chest_2_itemQuantity,Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 7)));
		String2IntList(ref chest_3_item,Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 8)));
		String2IntList(ref chest_3_itemQuantity,Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 9)));
	}
		
}
