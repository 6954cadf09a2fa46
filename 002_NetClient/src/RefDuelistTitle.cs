/*
 * Config row for a duelist rank title keyed by star score, with its icon, name, prerequisite star,
 * rewards and attribute bonuses. OnGetValue fills the rows from SQLite, and the base class table
 * holds them. Static helpers look one up by score, walk the rows with an early-exit callback, or
 * copy them all into a list.
 */
using System;
using SQLite4Unity3d;
using System.Collections.Generic;

[NeedToExportSqlite]
public class RefDuelistTitle:CatConfigDataBase<RefDuelistTitle>,IDirectSQLiteData
{
    /// <summary>
    /// 段位星级
    /// </summary>
    [PrimaryKey]
    public int Score;
    /// <summary>
    /// 段位Icon
    /// </summary>
    public string TitleIcon;
    /// <summary>
    /// 段位名字
    /// </summary>
    public string TitleName;
    /// <summary>
    /// 前置的星级
    /// </summary>
    public int PreStar;
    /// <summary>
    /// 奖励的duelistcoin
    /// </summary>
    public int DuelistCoinReward;
    /// <summary>
    /// 奖励的钻石
    /// </summary>
    public int DiamondReward;
    /// <summary>
    /// 每日金币奖励上限
    /// </summary>
    public int DailyRewardCoin;
    /// <summary>
    /// 增加的属性1数量
    /// </summary>
    public int AttrAddition1Num;
    /// <summary>
    /// 增加的属性2数量
    /// </summary>
    public int AttrAddition2Num;


    public RefDuelistTitle()
    {
    }


    public static RefDuelistTitle GetRefdata(int _socre)
    {

        RefDuelistTitle title = null;
        title = CatConfigDataBase<RefDuelistTitle>.GetDataByKey(_socre);
        // A missing score is logged and replaced by a new default instance rather than null.
        if (title == null)
        {
            CatDebugger.LogError(string.Format("RefDuelistTitle doesn't exist key : {0}", _socre));
            title = new RefDuelistTitle();
        }
        return title;
    }
    /// <summary>
    /// 遍历
    /// </summary>
    /// <returns>The enumerator.</returns>
    public static IEnumerator<RefDuelistTitle> GetEnumerator()
    {
        // Delegates to the base class enumerator over the loaded rows.
        return GetEnumeratorT();
    }
    /// <summary>
    /// 遍历
    /// </summary>
    /// <param name="callBack">Call back.</param>
    public static void Foreach(Func<RefDuelistTitle, bool> callBack)
    {
        var iter = GetEnumerator();
        while (iter.MoveNext())
        {
            // A true return from the callback ends the walk, so a callback that always returns
            // false visits every row.
            if (callBack(iter.Current))
                break;
        }
    }

    /// <summary>
    /// 得到所有的段位数据（CU称）
    /// </summary>
    /// <returns>The all ref duelist title.</returns>
    public static List<RefDuelistTitle> GetAllRefDuelistTitle()
    {
        List<RefDuelistTitle> AllRefTitleList = new List<RefDuelistTitle>();

        // GetAll returns an array, and each call builds a fresh list from it. Adding or removing
        // entries does not change the table, but the row objects themselves are shared.
        var AllTitleDataDic = CatConfigDataBase<RefDuelistTitle>.GetAll();
        for (int i = 0; i < AllTitleDataDic.Length; i++)
        {
            AllRefTitleList.Add(AllTitleDataDic[i]);
        }
        return AllRefTitleList;

    }
    public void OnGetValue(IntPtr stmt)
    {
        // Columns are read by position, 0 to 8, in the same order the fields are declared.
        Score = SQLite3.ColumnInt(stmt, 0);
        TitleIcon = SQLite3.ColumnString(stmt, 1);
        TitleName = SQLite3.ColumnString(stmt, 2);
        PreStar = SQLite3.ColumnInt(stmt, 3);
        DuelistCoinReward = SQLite3.ColumnInt(stmt, 4);
        DiamondReward = SQLite3.ColumnInt(stmt, 5);
        DailyRewardCoin = SQLite3.ColumnInt(stmt, 6);
        AttrAddition1Num = SQLite3.ColumnInt(stmt, 7);
        AttrAddition2Num = SQLite3.ColumnInt(stmt, 8);
    }
}
