/*
 * Maps a model id to four integer lists parsed from text columns 1 to 4, found by model id.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]    
public class RefHeroAllEffect : CatConfigDataBase<RefHeroAllEffect>,IDirectSQLiteData {
	
	[PrimaryKey]
	public int model;
	public List<int> mobaskillandSpecialid;
	public List<int> skillallid;
	public List<int> buffid;
	public List<int> stateid;
	
		
	public static RefHeroAllEffect GetRefData(int id)
	{
		RefHeroAllEffect refData = null;
		refData = GetDataByKey(id);
		if(refData==null)
		{
			CatDebugger.LogError(string.Format("RefHeroAllEffect doesn't exist key : {0}",id));
			// The fallback has model 0 and all four lists null, so looping over them without a
			// check throws a NullReferenceException.
			refData = new RefHeroAllEffect();
		}
		return refData;
	}
	
	public void OnGetValue(System.IntPtr stmt)
	{
		model = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0));
		// Each String2IntList call sets its list through the ref argument from one column's text.
		String2IntList(ref mobaskillandSpecialid,Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 1)));
		String2IntList(ref skillallid,Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 2)));
		String2IntList(ref buffid,Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 3)));
		String2IntList(ref stateid,Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 4)));
	}
}
