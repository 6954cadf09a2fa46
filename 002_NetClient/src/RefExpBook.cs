/*
 * Maps one SQLite row to an exp-book record keyed by ItemID, filled by OnGetValue and fetched
 * through the base class's GetDataByKey.
 */
using UnityEngine;
using System;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefExpBook : CatConfigDataBase<RefExpBook>, IDirectSQLiteData {
 
    [PrimaryKey]
    public int ItemID;
   
    public int Exp;
   
    public int CostDiamond;

    public int BuyLevel;

    public RefExpBook() { }

    /// <summary>
    /// A missing key is logged as an error and answered with a fresh default instance, so callers
    /// never get null but may see all-zero fields.
    /// </summary>
    public static RefExpBook GetRefData(int _id)
    {
        RefExpBook data = null;

        data = GetDataByKey(_id);

        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefActor doesn't exist key : {0}", _id));
            data = new RefExpBook();
        }
        return data;
    }

    public void OnGetValue(System.IntPtr stmt)
    {
        ItemID = SQLite3.ColumnInt(stmt, 0);
        Exp = SQLite3.ColumnInt(stmt, 1);
        CostDiamond = SQLite3.ColumnInt(stmt, 2);
        BuyLevel = SQLite3.ColumnInt(stmt, 3);
    }
}
