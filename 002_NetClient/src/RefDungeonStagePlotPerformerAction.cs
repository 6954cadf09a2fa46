/*
 * Holds one row of the dungeon stage plot performer-action config table, filled column by column
 * from a SQLite statement and looked up by its integer id.
 */
using System.Collections.Generic;
using SQLite4Unity3d;
using UnityEngine;

public class RefDungeonStagePlotPerformerAction : CatConfigDataBase<RefDungeonStagePlotPerformerAction>, IDirectSQLiteData
{
	#region Table Key
	[PrimaryKey]
	public int id;
	public PerformerActionType type;
	public string talkContentKey;//对话文本Key
	public Vector3 movePos;
	public float moveTime;
	public string animationClipName;
	public Vector3 moveRot;
	public List<int> storyIdList;//出现的剧情
	public string effectName;
    #endregion

    #region Static Function
    /// <summary>
    /// Returns the cached row for the id, or logs an error and returns null when the key is
    /// missing, so callers must handle null.
    /// </summary>
    public static RefDungeonStagePlotPerformerAction GetRefData(int _id)
	{
		RefDungeonStagePlotPerformerAction _retData = null;
		_retData = GetDataByKey(_id);
		if (_retData == null)
		{
			CatDebugger.LogError(string.Format("RefDungeonStagePlotPerformerAction doesn't exist key : {0}", _id));
		}
		return _retData;
	}
	#endregion

	#region IDirectSQLiteData
	/// <summary>
	/// Columns are read by position 0 to 8, so the table's column order must match these indexes.
	/// The type column holds an enum member name, and Enum.Parse throws if it names no
	/// PerformerActionType member. storyIdList is passed by ref so the helper can assign the list
	/// itself.
	/// </summary>
	public void OnGetValue(System.IntPtr stmt)
	{
		id = SQLite3.ColumnInt(stmt, 0);
		type = (PerformerActionType)System.Enum.Parse(typeof(PerformerActionType), SQLite3.ColumnString(stmt, 1));
		talkContentKey = SQLite3.ColumnString(stmt, 2);
		movePos = String2Vector3(SQLite3.ColumnString(stmt, 3));
		moveTime = (float)SQLite3.ColumnDouble(stmt, 4);
		animationClipName = SQLite3.ColumnString(stmt, 5);
		moveRot = String2Vector3(SQLite3.ColumnString(stmt, 6));
		String2IntList(ref storyIdList, SQLite3.ColumnString(stmt, 7));
		effectName = SQLite3.ColumnString(stmt, 8);
	}
	#endregion
}
