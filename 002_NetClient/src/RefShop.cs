/*
 * Shop config rows loaded from SQLite, keyed by shopId. A missing id is logged and yields a
 * default instance with shopId 0 and null lists.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;
/******* [ConfigForReference - RefShop] *******/
[NeedToExportSqlite]
public class RefShop : CatConfigDataBase<RefShop>, IDirectSQLiteData
{
    [PrimaryKey]
    public int shopId;
    public string des;
    public List<int> time;//老版本中上架时间  
    public int currency;
    public List<int> price;
    public bool refreshable;

    static public RefShop GetRefData(int id)
    {
        var refData = GetDataByKey(id, true);
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefShop doesn't exist key : {0}", id));
            refData = new RefShop();
        }

        return refData;
    }

    public void OnGetValue(IntPtr stmt)
    {
        shopId = SQLite3.ColumnInt(stmt, 0);
        des = SQLite3.ColumnString(stmt, 1);
        String2IntList(ref time, SQLite3.ColumnString(stmt, 2));
        currency = SQLite3.ColumnInt(stmt, 3);
        String2IntList(ref price, SQLite3.ColumnString(stmt, 4));
        // Only a stored 1 counts as refreshable; 0, 2 or any other value reads as false.
        refreshable = (SQLite3.ColumnInt(stmt, 5) == 1) ? true : false;
    }
}
