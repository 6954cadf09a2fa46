/*
 * Config row for an equipment suit, filled from SQLite and looked up by suit ID. It holds the suit
 * name, the member equipment IDs, and for the two-, three- and four-piece tiers a list of
 * attribute types with a list of int values.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;
/// <summary>
/// 装备套装注册表
/// </summary>
[NeedToExportSqlite]
public class RefEquipSuit : CatConfigDataBase<RefEquipSuit> ,IDirectSQLiteData
{
    /// <summary>
    /// 套装ID
    /// </summary>
    [PrimaryKey]
    public int suitId;
    /// <summary>
    /// 套装名字
    /// </summary>
    public string suitName;
    /// <summary>
    /// 套装包含的装备ID
    /// </summary>
    public List<int> equipId;
    /// <summary>
    /// 双件附加的套装属性
    /// </summary>
    public List<ActorPropertyType> twoSuitKey;
    /// <summary>
    /// 双件附加的套装属性数值
    /// </summary>
    public List<int> twoSuitItem;
    /// <summary>
    /// 三件附加的套装属性
    /// </summary>
    public List<ActorPropertyType> threeSuitKey;
    /// <summary>
    /// Int values for the three-piece tier, read from column 6 right after threeSuitKey.
    /// </summary>
    public List<int> threeSuitItem;

    /// <summary>
    /// Attribute types and int values for the four-piece tier, read from columns 7 and 8.
    /// </summary>
    public List<ActorPropertyType> fourSuitKey;
    public List<int> fourSuitItem;
    public RefEquipSuit()
    {

    }
    public static RefEquipSuit GetRefData(int _id)
    {
        RefEquipSuit suitData = null;
        suitData = CatConfigDataBase<RefEquipSuit>.GetDataByKey(_id);
        if(suitData == null)
        {
            CatDebugger.LogError(string.Format("RefEquipSuit doesn't exist key : {0}", _id));
            // A missing suit is logged and answered with a new default instance whose lists are
            // null.
            suitData = new RefEquipSuit();
        }
        return suitData;
    }

    public void OnGetValue(IntPtr stmt)
    {
        suitId = SQLite3.ColumnInt(stmt, 0);
        suitName = SQLite3.ColumnString(stmt, 1);
        String2IntList(ref equipId, SQLite3.ColumnString(stmt, 2));
        // Key columns are parsed into ActorPropertyType lists by the generic helper, which is
        // given the enum type.
        String2List<ActorPropertyType>(ref twoSuitKey, SQLite3.ColumnString(stmt, 3),typeof(ActorPropertyType));
        String2IntList(ref twoSuitItem, SQLite3.ColumnString(stmt, 4));
        String2List<ActorPropertyType>(ref threeSuitKey, SQLite3.ColumnString(stmt, 5), typeof(ActorPropertyType));
        String2IntList(ref threeSuitItem, SQLite3.ColumnString(stmt, 6));
        String2List<ActorPropertyType>(ref fourSuitKey, SQLite3.ColumnString(stmt, 7), typeof(ActorPropertyType));
        String2IntList(ref fourSuitItem, SQLite3.ColumnString(stmt, 8));
    }
}
