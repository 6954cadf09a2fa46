/*
 * Adds static lookup helpers to partial config-row classes, and each helper forwards to the
 * generic CatConfigDataBase<T> store for its own type. Key lookups differ when a key is missing:
 * some log and return null, and others log and return a new default-constructed row, so their
 * callers never get null. The list helpers copy the GetAll array into a new List, and the
 * enumerator helpers pass back the store's enumerator.
 */
#region Package
#region Package RefdungeonNoticeTable
public partial class RefdungeonNoticeTable
{
	/// <summary>
	/// Static, so it is called as RefdungeonNoticeTable.GetEnumerator() rather than picked up by
	/// foreach on an instance; it returns the enumerator the store gives for this type.
	/// </summary>
	public static System.Collections.Generic.IEnumerator<RefdungeonNoticeTable> GetEnumerator()
    {
        return CatConfigDataBase<RefdungeonNoticeTable>.GetEnumeratorT();
    }
}
#endregion                 

#region Package RefexpTable
public partial class RefexpTable
{
	/// <summary>
	/// Logs through UnityEngine.Debug and returns null on a missing key, so callers must check for
	/// null; e.g. GetRefData(7) with no row 7 logs "RefexpTable doesn't exist key : 7" and yields
	/// null.
	/// </summary>
	public static RefexpTable GetRefData(int id)
    {
		RefexpTable data = null;
        data = CatConfigDataBase<RefexpTable>.GetDataByKey(id);
        if (data == null)
        {
            UnityEngine.Debug.LogError(string.Format("RefexpTable doesn't exist key : {0}", id));
        }
        return data;
	}
}
#endregion                 

#region Package RefftRateTable
public partial class RefftRateTable
{
	/// <summary>
	/// On a missing key this logs and returns a new RefftRateTable with default field values, so
	/// the result is never null and callers cannot spot a missing row by checking for null.
	/// </summary>
	public static RefftRateTable GetRefData(int _key)
    {
        int temp_key = _key;
        RefftRateTable data = null;
        data = CatConfigDataBase<RefftRateTable>.GetDataByKey(temp_key);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefftRateTable doesn't exist key : {0}", temp_key));
            data = new RefftRateTable();
        }
        return data;
	}

    // 获取配置表的行数
    public static int Count
    {
        // Reports the store's row count; keys need not run from 0 or 1 without gaps, so this is
        // not a bound on valid keys.
        get
        {
            return CatConfigDataBase<RefftRateTable>.Count();
        }
    }
}
#endregion                 

#region Package RefmailList
public partial class RefmailList
{
	/// <summary>
	/// Same fallback as RefftRateTable: a missing key logs and returns a new default RefmailList
	/// instead of null.
	/// </summary>
	static public RefmailList GetRefdata(int _socre)
    {
        RefmailList data = null;
        data = CatConfigDataBase<RefmailList>.GetDataByKey(_socre);

        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefmailList doesn't exist key : {0}", _socre));
            data = new RefmailList();
        }
        return data;
	}

    /// <summary>
    /// Builds a new list on every call, in the order of the array GetAll returns; adding to or
    /// removing from the list leaves that array unchanged, but the row objects are the same
    /// references.
    /// </summary>
    static public System.Collections.Generic.List<RefmailList> GetAllRefrmailList()
    {
        System.Collections.Generic.List<RefmailList> tableList = new System.Collections.Generic.List<RefmailList>();
        RefmailList[] rows = CatConfigDataBase<RefmailList>.GetAll();
        for (int i = 0; i < rows.Length; i++)
            tableList.Add(rows[i]);
        return tableList;
    }
}
#endregion                 

#region Package RefriskData
public partial class RefriskData
{
	/// <summary>
	/// Unlike the fallback helpers, this returns null after logging when the key is absent.
	/// </summary>
	public static RefriskData GetRefData(int id)
    {
		RefriskData data = null;
        data = CatConfigDataBase<RefriskData>.GetDataByKey(id);
        if (data == null)
        {
            UnityEngine.Debug.LogError(string.Format("RefriskData doesn't exist key : {0}", id));
        }
        return data;
	}
}
#endregion                 

#region Package RefrookieCopyDialogue
public partial class RefrookieCopyDialogue
{
	/// <summary>
	/// A missing key logs and returns a new default row, never null.
	/// </summary>
	static public RefrookieCopyDialogue GetRefdata(int _socre)
    {
        RefrookieCopyDialogue data = null;
        data = CatConfigDataBase<RefrookieCopyDialogue>.GetDataByKey(_socre);

        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefrookieCopyDialogue doesn't exist key : {0}", _socre));
            data = new RefrookieCopyDialogue();
        }
        return data;
	}

    /// <summary>
    /// Copies the GetAll array into a fresh list on each call, so callers may change the list
    /// itself freely.
    /// </summary>
    static public System.Collections.Generic.List<RefrookieCopyDialogue> GetAllRefrookieCopyDialogue()
    {
        System.Collections.Generic.List<RefrookieCopyDialogue> tableList = new System.Collections.Generic.List<RefrookieCopyDialogue>();
        RefrookieCopyDialogue[] rows = CatConfigDataBase<RefrookieCopyDialogue>.GetAll();
        for (int i = 0; i < rows.Length; i++)
            tableList.Add(rows[i]);
        return tableList;
    }
}
#endregion                 

#region Package RefstarLevelCycle
public partial class RefstarLevelCycle
{
	/// <summary>
	/// Static, like the other enumerator helpers; it hands out the store's enumerator for this type
	/// unchanged.
	/// </summary>
	public static System.Collections.Generic.IEnumerator<RefstarLevelCycle> GetEnumerator ()
    {
        return CatConfigDataBase<RefstarLevelCycle>.GetEnumeratorT();
    }
}
#endregion                 
#endregion
