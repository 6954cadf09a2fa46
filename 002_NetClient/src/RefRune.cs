using System;
using System.Collections.Generic;
using SQLite4Unity3d;

/// <summary>
/// 符文表
/// Keyed by the rune's item id. A rune adds its attributes (types and values paired by
/// index); a composed rune costs gold and the materials listed with their counts (paired by index).
/// </summary>
[NeedToExportSqlite]
public class RefRune : CatConfigDataBase<RefRune>, IDirectSQLiteData
{
    [PrimaryKey]
    public int ItemID;
    public int NeedLevel;                                   //英雄等级要求
    public List<ActorPropertyType> AttributeType = new List<ActorPropertyType>();
    public List<int> AttributeValue = new List<int>();
    public int CostGold;                                    //合成金币
    public List<int> CostMaterialList = new List<int>();    //合成材料
    public List<int> CostCountList = new List<int>();       //合成材料数量

    public RefRune()
    {
    }

    /// <summary>
    /// Never returns null: a missing id is logged and gives a blank rune with empty lists.
    /// </summary>
    public static RefRune GetRefData(int _itemId)
    {
        RefRune data = CatConfigDataBase<RefRune>.GetDataByKey(_itemId, true);
        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefRune doesn't exist key : {0}", _itemId));
            data = new RefRune();
        }
        return data;
    }

    public void OnGetValue(IntPtr stmt)
    {
        ItemID = SQLite3.ColumnInt(stmt, 0);
        NeedLevel = SQLite3.ColumnInt(stmt, 1);
        String2List(ref AttributeType, SQLite3.ColumnString(stmt, 2), typeof(ActorPropertyType));
        String2IntList(ref AttributeValue, SQLite3.ColumnString(stmt, 3));
        CostGold = SQLite3.ColumnInt(stmt, 4);
        String2IntList(ref CostMaterialList, SQLite3.ColumnString(stmt, 5));
        String2IntList(ref CostCountList, SQLite3.ColumnString(stmt, 6));
    }
}
