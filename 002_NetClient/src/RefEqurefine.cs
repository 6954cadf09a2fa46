/*
 * Config row for equipment refinement, one per quality, slot type and level, filled from SQLite.
 * It holds the refine experience, item costs, per-attribute base coefficients, a special attribute
 * and the stones returned. RefEquip reads baseAttrCoefficient by the same index it uses for base
 * attributes.
 */
using System;
using SQLite4Unity3d;
using System.Collections.Generic;

[NeedToExportSqlite]
public class RefEqurefine : CatConfigDataBase<RefEqurefine>,IDirectSQLiteData
{
    [PrimaryKey]
    public int id;                         // 等级ID  =  品质 * 1000 +  类型 * 100 +  等级
    /// <summary>
    /// 类型  装备类型  1:武器 2:头盔 3:衣服 4:护手 5:护腿 6:靴子  
    /// </summary>
    public int type;
    /// <summary>
    /// 培养等级上限  
    /// </summary>
    public int upgradeLevel;
    /// <summary>
    /// 精炼经验
    /// </summary>
    public int refineExp;
    /// <summary>
    /// 精炼消耗道具
    /// </summary>
    public List<int> costId;
    /// <summary>
    /// 精炼消耗道具数量
    /// </summary>
    public List<int> costNum;
    /// <summary>
    /// 获取精炼点
    /// </summary>
    public int getRefineExp;
    /// <summary>
    /// 基础属性提升系数
    /// </summary>
    public List<float> baseAttrCoefficient;
    /// <summary>
    /// 特殊属性类型
    /// </summary>
    public ActorPropertyType specialAttributeType;
    /// <summary>
    /// 特殊属性数值
    /// </summary>
    public int specialAttributeValue;
    /// <summary>
    /// 返还石头ID
    /// </summary>
    public List<int> returnStone;
    /// <summary>
    /// 返还石头数量
    /// </summary>
    public List<int> returnStoneNum;
    /// <summary>
    /// 小红点精炼计算枢纽 type
    /// </summary>
    public int redPointNum;

    public RefEqurefine()
	{
    }

    public static RefEqurefine GetRefData(int _quality,int _slotType, int _level)
    {
        int _id = 0;
        // Quality 4, slot 2, level 15 gives 4*1000 + 2*100 + 15 = 4215. Levels must stay below 100
        // and slot types below 10 for keys to stay apart.
        _id = _quality * 1000 + _slotType * 100 + _level;
        RefEqurefine lvData = null;
        lvData = CatConfigDataBase<RefEqurefine>.GetDataByKey(_id);
        // A missing key is logged and null is returned.
        if (lvData == null)
        {
            CatDebugger.LogError(string.Format("RefEqurefine doesn't exist key : {0}", _id));
        }
        return lvData;
    }
    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt(stmt, 0);
        type = SQLite3.ColumnInt(stmt, 1);
        upgradeLevel = SQLite3.ColumnInt(stmt, 2);
        refineExp = SQLite3.ColumnInt(stmt, 3);
        String2IntList(ref costId,SQLite3.ColumnString(stmt, 4));
        String2IntList(ref costNum, SQLite3.ColumnString(stmt, 5));
        getRefineExp = SQLite3.ColumnInt(stmt, 6);
        // Coefficients are read from text in column 7 into a float list.
        String2FloatList(ref baseAttrCoefficient, SQLite3.ColumnString(stmt, 7));
        // Column 8 is an attribute name. Enum.Parse ignores case and throws if it matches no
        // member.
        specialAttributeType = (ActorPropertyType)Enum.Parse(typeof(ActorPropertyType), SQLite3.ColumnString(stmt, 8), true);
        specialAttributeValue = SQLite3.ColumnInt(stmt, 9);
        String2IntList(ref returnStone, SQLite3.ColumnString(stmt, 10));
        String2IntList(ref returnStoneNum, SQLite3.ColumnString(stmt, 11));
        redPointNum = SQLite3.ColumnInt(stmt, 12);
    }

}
