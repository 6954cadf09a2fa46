/*
 * Maps a level to a list of GuideType values parsed from text, found by level.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]    
public class RefGuideLimit : CatConfigDataBase<RefGuideLimit>,IDirectSQLiteData {
	
	[PrimaryKey]
	public int Level;
	public List<GuideType> GuideList;
	
		
	public static RefGuideLimit GetRefData(int _id)
	{
		RefGuideLimit refData = null;
		refData = GetDataByKey(_id);
		if(refData==null)
		{
			// A miss only logs a warning, not an error, and returns a blank object whose GuideList
			// is null.
			CatDebugger.LogWarning(string.Format("RefGuideLimit doesn't exist key : {0}",_id));
			refData = new RefGuideLimit();
		}
		return refData;
	}

	public void OnGetValue(System.IntPtr stmt)
	{
		Level = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0));
		String2List(ref GuideList,Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 1)), typeof(GuideType));
	}
		
}
