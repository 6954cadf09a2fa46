/*
 * Describes a time-limited sale bundle per Id: a PriceShow value and the item ids and counts it
 * grants, read from SQLite by column position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Object = System.Object;
using SQLite4Unity3d;


[NeedToExportSqlite]
public class RefTimeLimitedSale : CatConfigDataBase<RefTimeLimitedSale>, IDirectSQLiteData
{
    /// <summary>
	/// 主键 礼包内容ID
	/// </summary>
	[PrimaryKey]
	public int Id;

	/// <summary>
	/// 图标类型 标记礼包当前显示的价格
	/// </summary>
	public int PriceShow;

	/// <summary>
	/// 内容ID 礼包可获取物品ID，使用‘|’进行分段
	/// </summary>
	public List<int> ItemId;

	/// <summary>
	/// 内容数量 礼包可获取物品数量，使用‘|’进行分段
	/// </summary>
	public List<int> ItemNum;

    /// <summary>
    /// Logs a missing key and returns null, so callers must check before reading the lists.
    /// </summary>
    public static RefTimeLimitedSale GetRefData(int _id)
    {
        RefTimeLimitedSale mRefData = null;

        mRefData = GetDataByKey(_id);
        if (mRefData == null)
        {
            CatDebugger.LogError(string.Format("RefTimeLimitedSale doesn't exist key : {0}", _id));
        }

        return mRefData;
    }

    public void OnGetValue(IntPtr stmt)
    {
        Id = SQLite3.ColumnInt(stmt, 0);
        PriceShow = SQLite3.ColumnInt(stmt, 1);
        // ItemId and ItemNum come from separate columns, so pairing item i with count i relies on
        // the table keeping them the same length.
        String2IntList(ref ItemId, SQLite3.ColumnString(stmt, 2));
        String2IntList(ref ItemNum, SQLite3.ColumnString(stmt, 3));
    }
}
