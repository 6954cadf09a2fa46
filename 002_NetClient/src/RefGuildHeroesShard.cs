/*
 * Maps rows of a shard count and the guild experience, contribution and medal values tied to it,
 * found by id, with a blank object on a miss.
 */
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]    
public class RefGuildHeroesShard : CatConfigDataBase<RefGuildHeroesShard>,IDirectSQLiteData {
	
	[PrimaryKey]
	public int id;
	public int shardNum;
	public int guildExp;
	public int guildContribution;
	public int guildMedal;

	
	public static RefGuildHeroesShard GetRefData(int _id)
	{
		RefGuildHeroesShard refData = null;
		refData = GetDataByKey(_id);
		if(refData==null)
		{
			CatDebugger.LogError(string.Format("RefGuildHeroesShard  doesn't exist key : {0}",_id));
			// Every field of this fallback is 0, so a missing id reads as a row whose values are
			// all zero.
			refData = new RefGuildHeroesShard();
		}
		return refData;
	}
	
	public void OnGetValue(System.IntPtr stmt)
	{
		id = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0));
		shardNum = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1));
		guildExp = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2));
		guildContribution = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3));
		guildMedal = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 4));
	}
}
