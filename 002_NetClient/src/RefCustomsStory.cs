/*
 * Links a story trigger condition to a list of story ids read from SQLite. GetRefData returns an
 * empty instance without logging when the id is missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[NeedToExportSqlite]
public class RefCustomsStory : CatConfigDataBase<RefCustomsStory> ,IDirectSQLiteData
{
	[PrimaryKey]
	public int ID;	//唯一ID
	public StoryCondition Condition;	//剧情触发条件
	public List<int> StoryID;	//剧情ID
	public static RefCustomsStory GetRefData(int _id)
	{
		RefCustomsStory refData = null;
		refData = GetDataByKey(_id, true);
		
		if(refData == null)
		{
			refData = new RefCustomsStory();
		}
		
		return refData;
	}

	public void OnGetValue(IntPtr stmt)
	{
		ID = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
		// The parse ignores case; text that names no StoryCondition member throws, and StoryID is
		// then not read for this row.
		Condition = (StoryCondition)Enum.Parse(typeof(StoryCondition), SQLite4Unity3d.SQLite3.ColumnString(stmt, 1), true);
		String2IntList(ref StoryID, SQLite4Unity3d.SQLite3.ColumnString(stmt, 2));
	}
}
