/*
 * Describes one recharge gift: a display price, item id and count lists, a gift name and a hero
 * display string, read from a SQLite row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefActivityLocalRecharge : CatConfigDataBase<RefActivityLocalRecharge>, IDirectSQLiteData {
    /// <summary>
    /// Id
    /// </summary>
    [PrimaryKey]
    public int Id;
    /// <summary>
    /// PriceShow
    /// </summary>
    public float PriceShow;
    /// <summary>
    /// ItemList
    /// </summary>
    public List<int> ItemList;
    /// <summary>
    /// ItemNum
    /// </summary>
    public List<int> ItemNum;
    /// <summary>
    /// GiftName
    /// </summary>
    public String GiftName;
    /// <summary>
    /// HeroShow
    /// </summary>
    public String HeroShow;

    public RefActivityLocalRecharge() {
    }

    /// <summary>
    /// Unlike the other activity tables here, a missing key logs an error through CatDebugger and
    /// returns null instead of an empty instance. Callers must check the result.
    /// </summary>
    public static RefActivityLocalRecharge GetRefData(int _id) {
        RefActivityLocalRecharge _data = null;
        _data = GetDataByKey(_id);
        if (_data == null) {
            CatDebugger.LogError(string.Format("RefActivityLocalRecharge doesn't exist key : {0}", _id));
        }

        return _data;
    }


    public void OnGetValue(IntPtr stmt) {
        Id = SQLite4Unity3d.SQLite3.ColumnInt(stmt, 0);
        // The price column is read as a double and narrowed to float.
        PriceShow = (float)SQLite3.ColumnDouble(stmt, 1);
        
        String strItemList = SQLite4Unity3d.SQLite3.ColumnString(stmt, 2);
        String2IntList(ref ItemList, strItemList);
        String strItemNum = SQLite4Unity3d.SQLite3.ColumnString(stmt, 3);
        String2IntList(ref ItemNum, strItemNum);
        GiftName = SQLite4Unity3d.SQLite3.ColumnString(stmt, 4);
        HeroShow = SQLite4Unity3d.SQLite3.ColumnString(stmt, 5);
    }
}
