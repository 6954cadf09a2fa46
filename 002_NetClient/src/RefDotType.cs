/*
 * Holds the timing, spread, stacking, display and effect settings for one DOT type, keyed by the
 * integer value of DotType. GetRefdata casts the enum to int for the lookup, and when no row
 * matches it logs an error and returns an empty instance.
 */
using System;
using UnityEngine;

[NeedToExportSqlite]
public class RefDotType : CatConfigDataBase<RefDotType> ,IDirectSQLiteData
{
	[PrimaryKey]
	public int Type;	//DOT类型
	public DamageType DmgType;	//伤害属于何连技攻击
	public int Delay;	//首次DOT发动时间
	public int Interval;	//每次生效时间（间隔）
	public int InfectRadius;	//感染距离（传播范围，0为目标）
	public int Times;	// 生效次数
	public int OverLaps;	//叠加次数
	public string IconId;	//图标路径：IconID
	public string DescriptionId;	//DOT类型及效果描述
	public int DotEffectId;	//关联Effect表。
	public EffectBindingType BindingType;	//绑定类型（施加于自身上还是目标上）

	public static RefDotType GetRefdata(DotType _dotType)
	{
		RefDotType refData = null;
		// The key is the enum's underlying int, so the table's Type column must hold those numeric
		// values; for example, a DotType whose value is 3 looks up row 3.
		refData = GetDataByKey((int)_dotType, true);
		
		if(refData == null)
		{
			CatDebugger.LogError(string.Format("RefDotType doesn't exist key : {0}", _dotType));
			refData = new RefDotType();
		}
		
		return refData;
	}

	public void OnGetValue(IntPtr stmt)
	{
		Type = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
		// Enum columns are parsed from text ignoring case, and a name that matches no member
		// throws.
		DmgType = (DamageType)Enum.Parse(typeof(DamageType), SQLite4Unity3d.SQLite3.ColumnString(stmt, 1), true);
		Delay = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 2);
		Interval = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 3);
		InfectRadius = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 4);
		Times = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 5);
		OverLaps = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 6);
		IconId = SQLite4Unity3d.SQLite3.ColumnString(stmt, 7);
		DescriptionId = SQLite4Unity3d.SQLite3.ColumnString(stmt, 8);
		DotEffectId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 9);
		BindingType = (EffectBindingType)Enum.Parse(typeof(EffectBindingType), SQLite4Unity3d.SQLite3.ColumnString(stmt, 10), true);
	}
}
