/*
 * Holds preview entries keyed by id, each with an item id, an order and a shop type. Beyond
 * single-row lookup, GetItemsByShopType scans every row to collect those of one shop type.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefMaterialsPreview : CatConfigDataBase<RefMaterialsPreview>, IDirectSQLiteData
{
    #region Primitive Field

    [PrimaryKey]
    public int id;

    public int ItemID;

    public int order;

    public int ShopType;

    #endregion

    #region Static Method

    /// <summary>
    /// GetRefData
    /// </summary>
    /// <returns></returns>
    public static RefMaterialsPreview GetRefData(int _id)
    {
        RefMaterialsPreview refData = null;
        refData = GetDataByKey(_id, true);
        return refData;
    }

    /// <summary>
    /// Returns row ids, not ItemID values, in GetAll order and unsorted by the order field. For
    /// example, rows 1 and 3 with shop type 2 give [1, 3]. A shop type no row has gives an empty
    /// list, and each call builds a new list.
    /// </summary>
    public static List<int> GetItemsByShopType(int _shopType)
    {
        List<int> result = new List<int>();
        var arr = RefMaterialsPreview.GetAll();
        for (int i = 0; i < arr.Length; i++)
        {
            if (arr[i].ShopType == _shopType)
            {
                result.Add(arr[i].id);
            }
        }

        return result;
    }

    #endregion

    #region IDirectSQLiteData Interface

    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt(stmt, 0);
        ItemID = SQLite3.ColumnInt(stmt, 1);
        order = SQLite3.ColumnInt(stmt, 2);
        ShopType = SQLite3.ColumnInt(stmt, 3);
    }

    #endregion
}
