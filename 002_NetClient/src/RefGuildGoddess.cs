/*
 * Maps one row of guild goddess prayer data into fields, with item ids and quantities stored as
 * text and turned into integer lists. GetRefData finds a row by id and falls back to a blank
 * object on a miss.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]    
public class RefGuildGoddess : CatConfigDataBase<RefGuildGoddess>,IDirectSQLiteData {
	
	[PrimaryKey]
	public int id;
	public int prayType;
	public int guildContribution;
	public int guildMedal;
	public int guildExp;
	public int goddessExp;
	public List<int> itemID;
	public List<int> itemQuantity;
	public int guildMoney;
	
		
	public static RefGuildGoddess GetRefData(int _id)
	{
		RefGuildGoddess refData = null;
		refData = GetDataByKey(_id);
		if(refData==null)
		{
			CatDebugger.LogError(string.Format("RefGuildGoddess doesn't exist key : {0}",_id));
			// The blank fallback has zero amounts and null itemID and itemQuantity lists.
			refData = new RefGuildGoddess();
		}
		return refData;
	}

	public void OnGetValue(System.IntPtr stmt)
	{
		id = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0));
		prayType = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1));
		guildContribution = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2));
		guildMedal = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3));
		guildExp = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 4));
		goddessExp = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 5));
		// Columns 6 and 7 fill itemID and itemQuantity as two separate lists; nothing here checks
		// that their lengths agree.
		String2IntList(ref itemID,Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 6)));
		String2IntList(ref itemQuantity,Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 7)));
		guildMoney = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 8));
	}
		
}
