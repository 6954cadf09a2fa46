/*
 * Holds one combo-count row: a sprite key, a per-second float and a buff value, loaded from
 * SQLite. The lookup logs an error and returns an empty instance when the id is absent.
 */
using System;
using UnityEngine;

[NeedToExportSqlite]
public class RefComboCount : CatConfigDataBase<RefComboCount> ,IDirectSQLiteData
{
	[PrimaryKey]
	public int Id;	//连击数ID
	public string stageSpriteKey;		//主lb显示
	public float ReducePerSec;	//n秒
	public int BuffValue;	//Buff值
	public static RefComboCount GetRefData(int _id)
	{
		RefComboCount refData = null;
		refData = GetDataByKey(_id, true);
		
		if(refData == null)
		{
			CatDebugger.LogError(string.Format("no combocount id -> {0}", _id));
			refData = new RefComboCount();
		}
		
		return refData;
	}
	
	public void OnGetValue(IntPtr stmt)
	{
		Id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
		stageSpriteKey = SQLite4Unity3d.SQLite3.ColumnString(stmt, 1);
		// The value is read as a double and narrowed to float.
		ReducePerSec = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 2);
		BuffValue = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3);
	}
}
