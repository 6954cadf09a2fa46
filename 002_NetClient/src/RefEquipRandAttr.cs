/*
 * Config row for one random equipment attribute option, filled from SQLite: its quality, attribute
 * type, weight, percent flag and value bounds. Lookup by id never returns null. The count and the
 * enumerator expose the whole table through the base class.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

/// <summary>
/// 装备随机属性表
/// </summary>
[NeedToExportSqlite]
public class RefEquipRandAttr : CatConfigDataBase<RefEquipRandAttr>, IDirectSQLiteData
{
    /// <summary>
    /// ID
    /// </summary>
    [PrimaryKey]
    public int id;
    /// <summary>
    /// 品质
    /// </summary>
    public int quality;
    /// <summary>
    /// 属性
    /// </summary>
    public ActorPropertyType attribute;
    /// <summary>
    /// 属性权重,影响产生属性的概率
    /// </summary>
    public int attrWeight;
    /// <summary>
    /// 是否百分比
    /// </summary>
    public int isPencent;
    /// <summary>
    /// 属性下限
    /// </summary>
    public int lBound;
    /// <summary>
    /// 属性上限
    /// </summary>
    public int uBound;

    public RefEquipRandAttr()
    {

    }

    public static RefEquipRandAttr GetRefData(int _id)
    {
        RefEquipRandAttr reward = null;
        reward = CatConfigDataBase<RefEquipRandAttr>.GetDataByKey(_id);
        if (reward == null)
        {
            CatDebugger.LogError(string.Format("RefEquipRandAttr doesn't exist key : {0}", _id));
            // A missing id is logged and a new default instance is returned.
            reward = new RefEquipRandAttr();
        }
        return reward;
    }
    public static int GetCount()
    {
        // Number of rows loaded into the table.
        return CatConfigDataBase<RefEquipRandAttr>.Count();
    }

    /// <summary>
    /// 遍历
    /// </summary>
    /// <returns>The enumerator.</returns>
    public static IEnumerator<RefEquipRandAttr> GetEnumerator()
    {
        return GetEnumeratorT();
    }

    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt(stmt, 0);
        quality = SQLite3.ColumnInt(stmt, 1);
        // Column 2 holds the attribute name. Enum.Parse ignores case and throws when the name
        // matches no ActorPropertyType member.
        attribute = (ActorPropertyType)Enum.Parse(typeof(ActorPropertyType), SQLite3.ColumnString(stmt, 2), true);
        attrWeight = SQLite3.ColumnInt(stmt, 3);
        // Stored as an int flag, and RefEquip treats only 1 as percent.
        isPencent = SQLite3.ColumnInt(stmt, 4);
        lBound = SQLite3.ColumnInt(stmt, 5);
        uBound = SQLite3.ColumnInt(stmt, 6);
    }
}
