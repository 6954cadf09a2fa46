/*
 * Maps a challenge id to two string lists, sceneList and bgList, parsed from text columns when the
 * row is loaded from SQLite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Object = System.Object;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefStorySecondMode : CatConfigDataBase<RefStorySecondMode>, IDirectSQLiteData
{
    [PrimaryKey]
	public int challengeID;
    public List<string> sceneList;
    public List<string> bgList;

    public static RefStorySecondMode GetRefData(int id)
    {
        RefStorySecondMode mRefData = null;
        mRefData = GetDataByKey(id);
        if (mRefData == null)
        {
            CatDebugger.LogError(string.Format("RefStorySecondMode doesn't exist key : {0}", id));
            // A miss logs and returns an instance whose two lists are null, not empty.
            mRefData = new RefStorySecondMode();
        }

        return mRefData;
    }

    public void OnGetValue(IntPtr stmt)
    {
		challengeID = SQLite3.ColumnInt(stmt, 0);
        String2StringList(ref sceneList, SQLite3.ColumnString(stmt, 1)); 
        String2StringList(ref bgList, SQLite3.ColumnString(stmt, 2));
    }
}
