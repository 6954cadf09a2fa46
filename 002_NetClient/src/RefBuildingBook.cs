/*
 * Holds one config row keyed by ID: a writer, the building ID and level needed to unlock it, and
 * an abstract text. GetRefData looks a row up by key, and OnGetValue fills an instance from one
 * SQLite result row by column position.
 */
using UnityEngine;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefBuildingBook : CatConfigDataBase<RefBuildingBook>, IDirectSQLiteData
{
	/// <summary>
	/// 建筑名人堂ID
	/// </summary>
	[PrimaryKey]
	public int ID;
	
	/// <summary>
	/// 建筑名人堂书记员
	/// </summary>
	public string Writer;
	
	/// <summary>
	/// 解锁需求限定建筑ID
	/// </summary>
	public int UnlockBuildingIdNeed;
	
	/// <summary>
	/// 解锁需求限定建筑级别
	/// </summary>
	public int UnlockBuildingLevelNeed;
	
	/// <summary>
	/// 建筑名人堂书记员摘要
	/// </summary>
	public string Abstract;
	
    public static RefBuildingBook GetRefData(int id)
    {
        RefBuildingBook refData = null;
        refData = CatConfigDataBase<RefBuildingBook>.GetDataByKey(id);
		// A missing key is logged as an error and answered with a new instance whose ints are 0
		// and strings null, so callers never receive null from this method.
		if(refData == null){
			CatDebugger.LogError ( string.Format("RefBuildingBook doesn't exist key: {0}", id));
            refData = new RefBuildingBook();
        }
		return refData;
    }
    /// <summary>
    /// Columns 0–4 are read by position, so the statement's column order must match the field order
    /// used here.
    /// </summary>
    public void OnGetValue(System.IntPtr stmt)
    {
        ID = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        Writer = SQLite4Unity3d.SQLite3.ColumnString(stmt, 1);
        UnlockBuildingIdNeed = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2);
        UnlockBuildingLevelNeed = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3);
        Abstract = SQLite4Unity3d.SQLite3.ColumnString(stmt, 4);
    }
}
