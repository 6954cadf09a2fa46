/*
 * Loads rows holding an id, an order range and a cost, and finds them by id. GetMaxCount derives a
 * number from how many rows are loaded.
 */
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]    
public class RefGlyphsDia : CatConfigDataBase<RefGlyphsDia>,IDirectSQLiteData {
	
	[PrimaryKey]
	public int id;
	public int orderMin;
	public int orderMax;
	public int costDia;
	
		
	public static RefGlyphsDia GetRefData(int _id)
	{
		RefGlyphsDia refData = null;
		refData = GetDataByKey(_id);
		if(refData==null)
		{
			CatDebugger.LogError(string.Format("RefGlyphsDia doesn't exist key : {0}",_id));
			refData = new RefGlyphsDia();
		}
		return refData;
	}
	
	public void OnGetValue(System.IntPtr stmt)
	{
		id = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0));
		orderMin = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1));
		orderMax = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2));
		costDia = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3));
	}
	
	/// <summary>
	/// Returns one more than the row count, so with 5 rows loaded it yields 6.
	/// </summary>
	public static int GetMaxCount()
	{
		return Count()+1;
	}
}
