using System;
using System.Collections.Generic;
using SQLite4Unity3d;
/// <summary>
/// 
/// 文件：Assets/1.FoundationCode/260_Data/RefUgcCardId.cs
/// 类名：RefUgcCardId, 
/// 详细：csv数据共 4列 (从第0列至第3列)
/// 格式：[NeedToExportSqlite]
/// 数据库数据字段编号：
/// ID类名：refDataIndex
/// [0]:(用于内置数据库) int itemId 
/// [1]:(用于内置数据库) int ugcCardId 
/// [2]:(用于内置数据库) int cardShardId 
/// [3]:(用于内置数据库) UGCCardType cardType 
/// </summary>
[NeedToExportSqlite]
public class RefUgcCardId : CatConfigDataBase<RefUgcCardId>, IDirectSQLiteData

{
    #region Ref Scheme Variables
    //! If you modify any code in this region, please export the sqlite again.
    [PrimaryKey]
    public int itemId;
    public int ugcCardId;
    public int cardShardId;
    public UGCCardType cardType;
    #endregion

    #region Methods.

    public static RefUgcCardId GetRefdata(int _id)
    {
        RefUgcCardId data = null;
        data = GetDataByKey(_id);
        return data;
    }

    static Dictionary<int, int> cardIdToItemIdDict = null;

    /// <summary>
    /// Refdatas the by UGC card identifier. 根据UGC卡片的id查找
    /// </summary>
    /// <returns>The by UGC card identifier.</returns>
    /// <param name="_cardId">Card identifier.</param>
    public static RefUgcCardId GetRefdataByUGCCardId(int _cardId)
    {
        if (cardIdToItemIdDict == null)
        {
            cardIdToItemIdDict = new Dictionary<int, int>();
            var dataList = GetAll();
            foreach (var item in dataList)
            {
                cardIdToItemIdDict[item.ugcCardId] = item.itemId;
            }
        }
        return GetRefdata(cardIdToItemIdDict[_cardId]);
    }

    static Dictionary<int, int> shardIdToItemIdDict = null;
    public static RefUgcCardId GetRefdataByUGCCardShardId(int _shardId)
    {
        if (shardIdToItemIdDict == null)
        {
            shardIdToItemIdDict = new Dictionary<int, int>();
            var dataList = GetAll();
            foreach (var item in dataList)
            {
                shardIdToItemIdDict[item.cardShardId] = item.itemId;
            }
        }
        return GetRefdata(shardIdToItemIdDict[_shardId]);
    }

    /// <summary>
    /// 数据库类接口，禁止调用
    /// </summary>
    /// <param name="stmt"></param>
    public void OnGetValue(System.IntPtr stmt)
    {
        //! GetValue Do not Edit !//
        itemId = SQLite3.ColumnInt(stmt, 0);
        ugcCardId = SQLite3.ColumnInt(stmt, 1);
        cardShardId = SQLite3.ColumnInt(stmt, 2);
        cardType = (UGCCardType)Enum.Parse(typeof(UGCCardType), SQLite3.ColumnString(stmt, 3), true);
        //! GetValue End !//
    }

    #endregion
}
