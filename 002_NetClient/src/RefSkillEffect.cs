/*
 * Holds one row of the skill effect table and loads it from SQLite columns 0 to 4. The offset text
 * becomes a Vector3 and the integer flag becomes a bool. GetRefData returns a logged, empty object
 * for an unknown id.
 */
using System;
using UnityEngine;

[NeedToExportSqlite]
public class RefSkillEffect : CatConfigDataBase<RefSkillEffect> , IDirectSQLiteData
{
	[PrimaryKey]
	/// <summary>技能特效id</summary>
	public int                  Id;
	/// <summary>特效名称</summary>
	public string               EffectName;
	/// <summary>附着到哪个节点上（对应每个actor的特效节点）</summary>
	public string               EffectPostion;
	/// <summary>特效偏移量, 只有特效会偏移, 不会影响角色位置和剑气产生位置</summary>
	public Vector3	        	EffectOffset;
	/// <summary>设为目标的子物体（后续特效都依附于目标）</summary>
	public bool					SetParent;

    public RefSkillEffect()
    {
	}

	public static RefSkillEffect GetRefData (int _id)
	{
		RefSkillEffect refData = null;

		refData = GetDataByKey(_id, true);

		if (refData == null)
		{
			CatDebugger.LogError(string.Format("RefSkillEffect doesn't exist key : {0}", _id));
			refData = new RefSkillEffect();
		}

		return refData;
	}

	public void OnGetValue(IntPtr stmt)
	{
		Id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
		EffectName = SQLite4Unity3d.SQLite3.ColumnString(stmt, 1);
		EffectPostion = SQLite4Unity3d.SQLite3.ColumnString(stmt, 2);
		// The offset is stored as text and converted by the base helper String2Vector3.
		EffectOffset = String2Vector3(SQLite4Unity3d.SQLite3.ColumnString(stmt, 3));
		// SetParent is true only for a stored 1.
		SetParent = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 4) == 1 ? true : false;
    }

}
