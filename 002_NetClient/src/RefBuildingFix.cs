/*
 * Holds strength, dexterity and intelligence coefficients per building, keyed by BuildingId.
 * GetRefData returns the row for a building, or a zeroed instance after logging an error, and
 * OnGetValue copies one SQLite row into the fields by column position.
 */
using UnityEngine;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefBuildingFix : CatConfigDataBase<RefBuildingFix>, IDirectSQLiteData
{
	/// <summary>
	/// 建筑Id
	/// </summary>
	[PrimaryKey]
	public int BuildingId;
	
	/// <summary>
	/// 力量提升係數
	/// </summary>
	public float StrFix;
	
	/// <summary>
	/// 敏捷提升係數
	/// </summary>
	public float DexFix;
	
	/// <summary>
	/// 智力提升係數
	/// </summary>
	public float IntFix;
	
    public static RefBuildingFix GetRefData(int id)
    {
        RefBuildingFix refData = null;
        refData = CatConfigDataBase<RefBuildingFix>.GetDataByKey(id);
		// An absent building gets coefficients of 0, not null.
		if(refData == null){
			CatDebugger.LogError ( string.Format("RefBuildingFix doesn't exist key : {0}", id));
            refData = new RefBuildingFix();
        }
		return refData;
    }
    public void OnGetValue(System.IntPtr stmt)
    {
        BuildingId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        // SQLite hands REAL values back as double; the cast narrows each coefficient to float
        // precision.
        StrFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 1);
        DexFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 2);
        IntFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 3);
    }
}
