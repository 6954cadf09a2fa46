/*
 * Config row for an orange equipment exchange entry, filled from SQLite: the item offered, the
 * item and count it costs, a sort order and the shop type. Static helpers look up one entry or
 * collect item IDs from all entries.
 */
using UnityEngine;
using System;
using SQLite4Unity3d;
using System.Collections.Generic;
[NeedToExportSqlite]
public class RefEquipOrangeExchangeSet : CatConfigDataBase<RefEquipOrangeExchangeSet>, IDirectSQLiteData
{
    /// <summary>
    /// ID
    /// </summary>
    [PrimaryKey]
    public int ItemId;
    /// <summary>
    /// 消耗道具
    /// </summary>
    public int CostItem;
    /// <summary>
    /// 消耗道具数量
    /// </summary>
    public int CostNum;
    /// <summary>
    /// 排序
    /// </summary>
    public int Order;
    /// <summary>
    ///装备兑换商店类型
    /// </summary>
    public int ShopType;
    public RefEquipOrangeExchangeSet()
    {
    }
    public static RefEquipOrangeExchangeSet GetRefData(int _id)
    {
        RefEquipOrangeExchangeSet data = null;
        data = CatConfigDataBase<RefEquipOrangeExchangeSet>.GetDataByKey(_id);
        // Returns null for a missing id, with no log.
        return data;
    }
    /// <summary>
    /// 获取所有用于兑换的橙装ID
    /// </summary>
    /// <returns></returns>
    public static List<int> GetAllOrangeEquip()
    {
        // IDs come in the order GetAll returns the rows. Order is not applied here.
        List<int> listEquipId = new List<int>();
        var allEquip = CatConfigDataBase<RefEquipOrangeExchangeSet>.GetAll();
        for (int i = 0; i < allEquip.Length; i++)
        {
            listEquipId.Add(allEquip[i].ItemId);
        }
        return listEquipId;
    }
    /// <summary>
    /// 获取对应类型商店的装备列表
    /// </summary>
    /// <returns></returns>
    public static List<int> GetItemListByShopType(int _shopType)
    {
        List<int> listEquipId = new List<int>();
        var allEquip = CatConfigDataBase<RefEquipOrangeExchangeSet>.GetAll();
        for (int i = 0; i < allEquip.Length; i++)
        {
            // Only entries with a matching ShopType are kept. An unknown shop type gives an empty
            // list, never null.
            if (allEquip[i].ShopType == _shopType)
            {
                listEquipId.Add(allEquip[i].ItemId);
            }
        }
        return listEquipId;
    }

    public void OnGetValue(IntPtr stmt)
    {
        // Columns 0 to 4 are read in field order.
        ItemId = SQLite3.ColumnInt(stmt, 0);
        CostItem = SQLite3.ColumnInt(stmt, 1);
        CostNum = SQLite3.ColumnInt(stmt, 2);
        Order = SQLite3.ColumnInt(stmt, 3);
        ShopType = SQLite3.ColumnInt(stmt, 4);
    }
}
