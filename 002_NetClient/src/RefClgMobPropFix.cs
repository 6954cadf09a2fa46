/*
 * Stores one stage's damage fix values for normal, elite and boss monsters, read from four SQLite
 * columns.
 */
using System;
using UnityEngine;

[NeedToExportSqlite]
public class RefClgMobPropFix : CatConfigDataBase<RefClgMobPropFix> ,IDirectSQLiteData
{
	[PrimaryKey]
	public int stageId;
	public float mobSpArmDmgFix;	//普通怪物fix值
	public float eliteSpArmDmgFix;	//精英怪fix值
	public float bossSpArmDmgFix;	//BOSS怪物fix值

	public static RefClgMobPropFix GetRefData(int _id)
	{
		RefClgMobPropFix refData = null;
		refData = GetDataByKey(_id, false);
		
		// Unlike the sibling lookups, a missing stage is neither replaced nor logged, so this
		// returns null and callers must check for it.
		if(refData == null)
		{
		}
		
		return refData;
	}
		
	public void OnGetValue(IntPtr stmt)
	{
		stageId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
		mobSpArmDmgFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 1);
		eliteSpArmDmgFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 2);
		bossSpArmDmgFix = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 3);
	}
}
