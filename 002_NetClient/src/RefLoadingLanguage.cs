/*
 * Looks up loading-screen text records from RefDataMgr's loadingLanguage table, either by id or by
 * a "Loading_" key built from an actor id, and picks records to show in shuffled order. Both
 * lookups log an error on a miss and return a new empty record, so callers never get null. The
 * random picker copies the table's values once into a cached list, then walks a shuffled index
 * array over it, shuffling again after each full pass. OnGetValue fills one record from an SQLite
 * row.
 */
using System.Collections.Generic;

public class RefLoadingLanguage : CatConfigDataBase<RefLoadingLanguage>, IDirectSQLiteData
{
    [PrimaryKey]
    public string Id;
    public int ActorId = 0;
    public string LanguageKeys;

    public static RefLoadingLanguage GetLoadingLanguage(string id)
    {
        RefLoadingLanguage refData = null;
        if (Singleton<RefDataMgr>.Instance.loadingLanguage.TryGetValue(id, out refData))
        {
            return refData;
        }

        if (refData == null)
        {
            CatDebugger.LogError(string.Format("找不到LoadingLanguage key = {0} 的内容", id));
            refData = new RefLoadingLanguage();
        }
        return refData;
    }

    public static RefLoadingLanguage GetRefDataByActorId(int _actorId)
    { 
        RefLoadingLanguage refData = null;

        // An actor id of 12 gives the key "Loading_12".
        string strKey = "Loading_" + _actorId;

        if (Singleton<RefDataMgr>.Instance.loadingLanguage.TryGetValue(strKey, out refData))
        {
            return refData;
        }

        if (refData == null)
        {
            CatDebugger.LogError(string.Format("找不到LoadingLanguage key = {0} 的内容", strKey));
            refData = new RefLoadingLanguage();
        }

        return refData;
    }

    //随机loading图片
    static int mWinIndex = 9999;
    static List<RefLoadingLanguage> mLoadingList = null;
    static int[] mShuffle = null;    
  
    static List<RefLoadingLanguage> GetLoadingLanguageList()
    {
        // The list is built once and reused, so records added to loadingLanguage later never reach
        // the random picker.
        if (mLoadingList != null)
        {
            return mLoadingList;
        }        

        mLoadingList = new List<RefLoadingLanguage>();
        
        foreach(KeyValuePair<string,RefLoadingLanguage> item in Singleton<RefDataMgr>.Instance.loadingLanguage)
        {
            mLoadingList.Add(item.Value);
        }

        return mLoadingList;
    }

    //获取下一个显示loading图片
    public static RefLoadingLanguage GetNextShowLoadingBg()
    {
        mWinIndex++;
        // With three records, calls use mShuffle[0], [1] and [2], and the fourth call reshuffles
        // and restarts at 0, so each pass shows each record once.
        if (mShuffle == null || mWinIndex >= mShuffle.Length)
        {
            Shuffle();
            mWinIndex = 0;
        }

        // The shuffled value is an index into mLoadingList.
        int _shuffle_index = mShuffle[mWinIndex];

        return mLoadingList[_shuffle_index];
    }

    static void Shuffle()
    {
        List<RefLoadingLanguage> mList = GetLoadingLanguageList();

        List<int> normal = new List<int>();

        // Builds the indices 0 to Count-1 that are handed to the shuffle.
        for (int _index = 0; _index < mList.Count; ++_index)
        {
            normal.Add(_index);
        }

        mShuffle = CatMathUtil.ReturnShuffleValue(normal.ToArray());
    }

    public void OnGetValue(System.IntPtr stmt)
    {
        // Columns are read by position: 0 is Id, 1 is ActorId, 2 is LanguageKeys.
        Id = SQLite4Unity3d.SQLite3.ColumnString(stmt, 0);
        ActorId = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 1);
        LanguageKeys = SQLite4Unity3d.SQLite3.ColumnString(stmt, 2);
    }
}
