/*
 * Describes one combo halo: a list of affected actor properties, an int value, the participating
 * heroes as raw text and a description string. OnGetValue reads five columns in order, and
 * GetRefData logs an error and returns an empty instance for an unknown id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[NeedToExportSqlite]
public class RefComboHalo : CatConfigDataBase<RefComboHalo> ,IDirectSQLiteData
{
	[PrimaryKey]
	public int ComboHaloID;	//奇绊ID
	public List<ActorPropertyType> ComboHaloEffect;	//奇绊效果
	public int Value;	//坎具
	public string HaloHeroSort;	//参与英雄
    public string ComboHaloEffectDes; //奇绊效果描述
	public static RefComboHalo GetRefData(int _id)
	{
		RefComboHalo refData = null;
		refData = GetDataByKey(_id, true);
		
		if(refData == null)
		{
			CatDebugger.LogError(string.Format("RefComboHalo doesn't exist key : {0}", _id));
			refData = new RefComboHalo();
		}
		
		return refData;
	}

	public void OnGetValue(IntPtr stmt)
	{
		ComboHaloID = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
		String2List(ref ComboHaloEffect, SQLite4Unity3d.SQLite3.ColumnString(stmt, 1),typeof(ActorPropertyType));
		Value = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2);
		// Kept as the unparsed column text, unlike the list column above.
		HaloHeroSort =SQLite4Unity3d.SQLite3.ColumnString(stmt, 3);
        ComboHaloEffectDes = SQLite4Unity3d.SQLite3.ColumnString(stmt, 4);
	}
}
