/*
 * Holds an Id and an Order per row, found by Id; a missing Id yields a blank object with Order 0.
 */
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefGoodPriority : CatConfigDataBase<RefGoodPriority>,IDirectSQLiteData {
	
	[PrimaryKey]
	public int Id;
	public int Order;
	
		
	public static RefGoodPriority GetRefData(int _id)
	{
		RefGoodPriority refData = null;
		refData = GetDataByKey(_id);
		if(refData==null)
		{
			CatDebugger.LogError(string.Format("RefGoodPriority doesn't exist key : {0}",_id));
			refData = new RefGoodPriority();
		}
		return refData;
	}

	public void OnGetValue(System.IntPtr stmt)
	{
		// Columns are read by position, so column 0 must be the key and column 1 the order.
		Id = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0));
		Order = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1));
	}
		
}
