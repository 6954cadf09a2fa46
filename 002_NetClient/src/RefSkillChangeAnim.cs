/*
 * Holds one row of the animation replacement table and loads it from SQLite. OnGetValue reads ten
 * columns by ordinal: it parses the two name lists from text, narrows the double duration to float
 * and turns an integer flag into canAttack. GetRefData answers a missing id with a logged, empty
 * instance instead of null.
 */
using System;
using System.Collections.Generic;

[NeedToExportSqlite]
public class RefSkillChangeAnim : CatConfigDataBase<RefSkillChangeAnim>, IDirectSQLiteData
{
	[PrimaryKey]
	/// <summary>id</summary>
	public int                  id;
	/// <summary>被替换动画名</summary>
	public List<string>         toReplacedName;
	/// <summary>新动画名</summary>
	public List<string>         newName;
	/// <summary>变身特效</summary>
	public string               effectName;
	/// <summary>播放动画的脚本所在节点名字</summary>
	public string               animatorGoName;
	/// <summary>变身开始动画名</summary>
	public string               startAnimName;
	/// <summary>变身受击动画名</summary>
	public string               hitAnimName;
	/// <summary>变身结束动画名</summary>
	public string               endAnimName;
	/// <summary>存在时间</summary>
	public float                duration;
	/// <summary>是否可以飞行中攻击</summary>
	public bool                 canAttack;

    public RefSkillChangeAnim()
    {
	}

	/// <summary>
	/// Never returns null. A missing _id is logged, and a new object comes back with null lists,
	/// null names, duration 0 and canAttack false.
	/// </summary>
	public static RefSkillChangeAnim GetRefData (int _id)
	{
		RefSkillChangeAnim refData = null;

		refData = GetDataByKey(_id, true);

		if (refData == null)
		{
			CatDebugger.LogError(string.Format("RefSkillChangeAnim doesn't exist key : {0}", _id));
			refData = new RefSkillChangeAnim();
		}

		return refData;
	}

	public void OnGetValue(IntPtr stmt)
	{
		id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
		// Each name list is parsed from its own text column by the base helper.
		String2StringList(ref toReplacedName, SQLite4Unity3d.SQLite3.ColumnString(stmt, 1));
		String2StringList(ref newName, SQLite4Unity3d.SQLite3.ColumnString(stmt, 2));
		effectName = SQLite4Unity3d.SQLite3.ColumnString(stmt, 3);
		animatorGoName = SQLite4Unity3d.SQLite3.ColumnString(stmt, 4);
		startAnimName = SQLite4Unity3d.SQLite3.ColumnString(stmt, 5);
		hitAnimName = SQLite4Unity3d.SQLite3.ColumnString(stmt, 6);
		endAnimName = SQLite4Unity3d.SQLite3.ColumnString(stmt, 7);
		duration = (float)SQLite4Unity3d.SQLite3.ColumnDouble(stmt, 8);
		// Only a stored 1 makes canAttack true; any other value gives false.
		canAttack = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 9) == 1 ? true : false;
	}
}
