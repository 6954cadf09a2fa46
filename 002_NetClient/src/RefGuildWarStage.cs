/*
 * Maps guild war stage ids to four text keys, looked up by id, with a blank object on a miss.
 */
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]    
public class RefGuildWarStage : CatConfigDataBase<RefGuildWarStage>,IDirectSQLiteData {
	
	[PrimaryKey]
	public int id;
	public string keyForWinPrepare;
	public string keyForWinList;
	public string keyRound;
	public string notificationKey;

	
	public static RefGuildWarStage GetRefData(int _id)
	{
		RefGuildWarStage refData = null;
		refData = GetDataByKey(_id);
		if(refData==null)
		{
			CatDebugger.LogError(string.Format("RefGuildWarStage doesn't exist key : {0}",_id));
			// The blank stage has null keys, so string work on them needs a null check.
			refData = new RefGuildWarStage();
		}
		return refData;
	}
	
	public void OnGetValue(System.IntPtr stmt)
	{
		id = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0));
		// Columns 1 to 4 are read in order into the four key fields.
		keyForWinPrepare = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 1));
		keyForWinList = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 2));
		keyRound = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 3));
		notificationKey = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 4));
	}
}
