/*
 * Maps guild building rows, including two positions stored as text and turned into Vector3 values,
 * and finds them by id. Unlike most lookups of this kind, GetRefData returns null for an unknown
 * id.
 */
using System;
using SQLite4Unity3d;
[NeedToExportSqlite]    
public class RefGuildBuilding : CatConfigDataBase<RefGuildBuilding>,IDirectSQLiteData {
	
	[PrimaryKey]
	public int id;
	public UnityEngine.Vector3 standPos;
	public float buildRespondRange;
	public string prefabName;
	public string ChildGoName;
	public UnityEngine.Vector3 buildingPos;
	public string buildName;
	public string Effect;
	public int isPathNode;

	public static RefGuildBuilding GetRefData(int id)
	{
		RefGuildBuilding refData = null;
		refData = GetDataByKey(id);
		if(refData==null)
		{
			// Logs through Unity's Debug rather than CatDebugger and leaves refData null, so
			// callers must null-check the result.
			UnityEngine.Debug.LogError(string.Format("RefGuildBuilding doesn't exist key : {0}",id));
		}
		return refData;
	}

	public void OnGetValue(System.IntPtr stmt)
	{
		id = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0));
		// Column 1 text goes through String2Vector3 to become standPos; column 5 becomes
		// buildingPos the same way.
		standPos = String2Vector3(Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 1)));
		buildRespondRange = (float)(SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 2));
		prefabName = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 3));
		ChildGoName = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 4));
		buildingPos = String2Vector3(Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 5)));
		buildName = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 6));
		Effect = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 7));
		isPathNode = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 8));
	}
}
