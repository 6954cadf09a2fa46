/*
 * Holds story links for a challenge keyed by challengeID: lists of story IDs for before and after,
 * a plot ID list, and a first and a final plot ID. GetRefData answers lookups, and OnGetValue
 * parses the three list columns 1–3 from text through the base-class String2IntList.
 */
using UnityEngine;
using SQLite4Unity3d;
using System.Collections.Generic;

[NeedToExportSqlite]
public class RefChallengeStory : CatConfigDataBase<RefChallengeStory>, IDirectSQLiteData
{
	[PrimaryKey]
	public int challengeID;
	
	public List<int> beforeStoryID;
	
	public List<int> afterStoryID;
	
	public List<int> plotIdList;
	
	public int prePlotId;
	
	public int endPlotId;
	
    public static RefChallengeStory GetRefData(int _id)
    {
        RefChallengeStory refData = null;
        refData = CatConfigDataBase<RefChallengeStory>.GetDataByKey(_id);
		if(refData == null){
			// A missing key is only logged as a warning here, unlike the error the other lookups
			// log, and the fallback has null lists.
			CatDebugger.LogWarning ( string.Format("RefChallengeStory doesn't exist key : {0}", _id));
            refData = new RefChallengeStory();
        }
		return refData;
    }
    public void OnGetValue(System.IntPtr stmt)
    {
        challengeID = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        String2IntList(ref beforeStoryID, SQLite4Unity3d.SQLite3.ColumnString(stmt, 1));
        String2IntList(ref afterStoryID, SQLite4Unity3d.SQLite3.ColumnString(stmt, 2));
        String2IntList(ref plotIdList, SQLite4Unity3d.SQLite3.ColumnString(stmt, 3));
        prePlotId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 4);
        endPlotId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 5);
    }
}
