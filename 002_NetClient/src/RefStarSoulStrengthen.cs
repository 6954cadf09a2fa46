/*
 * Holds one strengthen-level row of star-soul upgrade costs and attribute gains, keyed by id and
 * filled from SQLite columns 0 to 5.
 */
using System;
using UnityEngine;
using LitJson;
using Object = System.Object;
using SQLite4Unity3d;


[NeedToExportSqlite]
public class RefStarSoulStrengthen : CatConfigDataBase<RefStarSoulStrengthen>, IDirectSQLiteData
{
    /// <summary>
    /// 主键
    /// </summary>
    [PrimaryKey]
    public int id;    
    public int StrengthenNeedExp;
    public int UpgradeCostGold;
    public int StarSoulTurnExp;
    public int BaseAttributeAdd;
    public int ExtraAttributeAdd;
    
    /// <summary>
    /// Logs a missing key and returns null rather than an empty instance, so callers must
    /// null-check.
    /// </summary>
    public static RefStarSoulStrengthen GetRefData(int _id)
    {
        RefStarSoulStrengthen mRefData = null;

        mRefData = GetDataByKey(_id);
        if (mRefData == null)
        {
            CatDebugger.LogError(string.Format("RefStarSoulStrengthen doesn't exist key : {0}", _id));
        }

        return mRefData;
    }
    /// <summary>
    /// Column positions are fixed, so reordering the table columns would shift every field.
    /// </summary>
    public void OnGetValue(IntPtr stmt)
     {
         id = SQLite3.ColumnInt(stmt, 0);
         StrengthenNeedExp = SQLite3.ColumnInt(stmt, 1);
         UpgradeCostGold = SQLite3.ColumnInt(stmt, 2);
         StarSoulTurnExp = SQLite3.ColumnInt(stmt, 3);
         BaseAttributeAdd = SQLite3.ColumnInt(stmt, 4);
         ExtraAttributeAdd = SQLite3.ColumnInt(stmt, 5);  
     }
 
}
