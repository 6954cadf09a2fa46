/*
 * Maps rows tying a GuildGiftSource and a value to a gift id and a language key, looked up by id,
 * with null on a miss.
 */
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]    
public class RefGuildGiftEvent : CatConfigDataBase<RefGuildGiftEvent>,IDirectSQLiteData {
	
	[PrimaryKey]
	public int id;
	public GuildGiftSource type;
	public int value;
	public int giftId;
	public string languageKey;
	
		
	public static RefGuildGiftEvent GetRefData(int _id)
	{
		RefGuildGiftEvent refData = null;
		refData = GetDataByKey(_id);
		if(refData==null)
		{
			CatDebugger.LogError(string.Format("RefGuildGiftEvent id为:{0}的数据不存在!",_id));
		}
		return refData;
	}
	
	public void OnGetValue(System.IntPtr stmt)
	{
		id = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0));
		// Column 1 text is parsed as a GuildGiftSource name, ignoring case; a name outside the
		// enum makes Enum.Parse throw an ArgumentException.
		type= (GuildGiftSource)Enum.Parse(typeof(GuildGiftSource),Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 1)),true);
		value = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2));
		giftId = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3));
		languageKey = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 4));
	}
}
