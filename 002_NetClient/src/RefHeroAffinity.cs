/*
 * Maps hero affinity rows: the owning hero, the target ids, an affinity type, text keys, a
 * property type with base and per-level values, and an icon. GetRefData finds a row by id and
 * falls back to a blank object.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]    
public class RefHeroAffinity : CatConfigDataBase<RefHeroAffinity>,IDirectSQLiteData {
	
	[PrimaryKey]
	public int id;	
	public int heroId;
	/// <summary>
	/// Starts as an empty list, so the blank fallback object has a non-null toId.
	/// </summary>
	public List<int> toId=new List<int>();
	public HeroAffinityType type;
	public string affinityNameKey;
	public string affinityDesKey;
	public ActorPropertyType attributeType;
	public float Base;
	public float LvFix;
	public string icon;
	
	public static RefHeroAffinity GetRefData(int _id)
	{
		RefHeroAffinity refData = null;
		refData = GetDataByKey(_id);
		if(refData==null)
		{
			CatDebugger.LogError(string.Format("RefHeroAffinity doesn't exist key : {0}",_id));
			refData = new RefHeroAffinity();
		}
		return refData;
	}

	public void OnGetValue(System.IntPtr stmt)
	{
		id = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0));
		heroId = Convert.ToInt32(SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1));
		String2IntList(ref toId,Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 2)));
		// Columns 3 and 6 hold enum names parsed ignoring case; a name outside HeroAffinityType or
		// ActorPropertyType throws.
		type= (HeroAffinityType)Enum.Parse(typeof(HeroAffinityType),Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 3)),true);
		affinityNameKey = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 4));
		affinityDesKey = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 5));
		attributeType= (ActorPropertyType)Enum.Parse(typeof(ActorPropertyType),Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 6)),true);
		// Base and LvFix are doubles narrowed to float.
		Base = (float)(SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 7));
		LvFix = (float)(SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 8));
		icon = Convert.ToString(SQLite4Unity3d.SQLite3.ColumnString(stmt, 9));
	}
}
