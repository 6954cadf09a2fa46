/*
 * Maps goods rows, two of whose columns are text turned into integer lists, and finds them by id
 * through the base keyed lookup.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]    
public class RefGoods : CatConfigDataBase<RefGoods>,IDirectSQLiteData {
	
	[PrimaryKey]
	public int id;
	public string buyDes;
	public int showStore;
	public List<int> visibleByVipLevel;
	public List<int> condVal;
	
		
	public static RefGoods GetRefData(int id)
	{
		RefGoods refData = null;
		refData = GetDataByKey(id);
		if(refData==null)
		{
			CatDebugger.LogError(string.Format("RefGoods doesn't exist key : {0}",id));
			// This blank fallback leaves visibleByVipLevel and condVal null, so code reading them
			// must check for null.
			refData = new RefGoods();
		}
		return refData;
	}

	public void OnGetValue(System.IntPtr stmt)
	{
		id = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0));
		buyDes = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 1));
		showStore = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2));
		// Column 3 text is handed to String2IntList, which sets the list through the ref argument.
		String2IntList(ref visibleByVipLevel,Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 3)));
		String2IntList(ref condVal,Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 4)));
	}
		
}
