/*
 * Maps hero array rows holding location, level, requirement and cost fields plus a list of
 * ActorPropertyType values and a float factor. GetRefData builds the key from three parts and
 * returns the raw lookup result.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]    
public class RefHeroArray : CatConfigDataBase<RefHeroArray>,IDirectSQLiteData {
	
	[PrimaryKey]
	public int id;
	public int mainLocation;
	public int arrayLocation;
	public int arrayLevel;
	public string arrayDes;
	public int playerLevel;
	public int itemID;
	public int itemNum;
	public List<ActorPropertyType> attType;
	public float attTransform;

	
	public static RefHeroArray GetRefData(int _mian,int _vice,int _level){
		// The key is main*1000+vice*100+level, so main 2, vice 3, level 5 gives 2305; the parts
		// stay distinct only while vice is 0 to 9 and level 0 to 99.
		int _id = _mian*1000+_vice*100+_level;
		RefHeroArray _ra = new RefHeroArray();
        // The lookup's result, null included, replaces the new instance and is returned as is,
        // with nothing logged.
        _ra = GetDataByKey(_id);
        return _ra;
	}
	
	public void OnGetValue(System.IntPtr stmt)
	{
		id = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0));
		mainLocation = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1));
		arrayLocation = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2));
		arrayLevel = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3));
		arrayDes = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 4));
		playerLevel = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 5));
		itemID = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 6));
		itemNum = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 7));
		String2List(ref attType,Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 8)), typeof(ActorPropertyType));
		attTransform = (float)(SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 9));
	}
		
}
