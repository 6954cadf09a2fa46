/*
 * Holds one AI text entry, made of a key, content and mark, read from a SQLite row in that column
 * order.
 */
using System;
using UnityEngine;
using SQLite4Unity3d;

public class RefAI : CatConfigDataBase<RefAI>, IDirectSQLiteData {
    /// <summary>
    /// Key
    /// </summary>
    [PrimaryKey]
    public string Key;
    /// <summary>
    /// Content
    /// </summary>
    public string Content;
    /// <summary>
    /// Mark
    /// </summary>
    public string Mark;

    public RefAI() {
    }

    /// <summary>
    /// Looks the key up in the ai dictionary of the RefDataMgr singleton rather than through
    /// GetDataByKey. A null or empty key logs a warning and returns null. An unknown key logs an
    /// error and also returns null, so callers must check the result.
    /// </summary>
    public static RefAI GetRefData(string _id) {
        if (string.IsNullOrEmpty(_id)) {
            CatDebugger.LogWarning(string.Format("RefAI key error : {0}", _id));
            return null;
        }

        RefAI refAI = null;
        Singleton<RefDataMgr>.Instance.ai.TryGetValue(_id, out refAI);
        if (refAI == null) {
            CatDebugger.LogError(string.Format("RefAI doesn't exist key : {0}", _id));
        }
        return refAI;
    }

	public void OnGetValue(IntPtr stmt) {
		Key = SQLite4Unity3d.SQLite3.ColumnString(stmt, 0);
		Content = SQLite4Unity3d.SQLite3.ColumnString(stmt, 1);
		Mark = SQLite4Unity3d.SQLite3.ColumnString(stmt, 2);
	}
}
