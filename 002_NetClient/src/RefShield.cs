using UnityEngine;
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefShield : CatConfigDataBase<RefShield>, IDirectSQLiteData
{
    [PrimaryKey]
    public int id;
    /// <summary>
    /// Eg. Life or ...
    /// </summary>
    public ShieldType type;
    /// <summary>
    /// 盾的类型，一样的盾类型，效果只作用一次
    /// Eg. 对应惩罚怒气点
    /// </summary>
    public int group;
    /// <summary>
    /// 持续时间
    /// </summary>
    public float duration;
    /// <summary>
    /// 伤害计算基数
    /// Eg. ATK/HP...
    /// </summary>
    public LifeFrom lifeFrom;
    /// <summary>
    /// 护盾基数来源
    /// Eg. 上限，施法者...
    /// </summary>
    public ShieldLifeBase lifeBase;
    /// <summary>
    /// 值百分比
    /// 伤害：伤害上限
    /// 吸收伤害： 被吸收伤害比例
    /// 次数 ：次数
    /// </summary>
    public int valPer;
    /// <summary>
    /// 伤害可吸收伤害次数
    /// </summary>
    public int val;
    /// <summary>
    /// BindingType picks the effect anchor: 0 binds to a bone, 1 to the shield controller.
    /// </summary>
    public int effectId;
    public int BindingType;//特效绑定点，数组[0,1]：0骨骼， 1shieldController

    /// <summary>
    /// 盾受击特效
    /// </summary>
    public string hitedEffectString;
    /// <summary>
    /// 被炸弹炸到时盾的受损百分比
    /// </summary>
    public int damagePer = 0;
    /// <summary>
    ///盾受击后触发弹开圆的半径
    /// </summary>
    public int range;
    /// <summary>
    ///盾受击后对角色增加的怒气值
    /// </summary>
    public float reduceLifeToRage;
    /// <summary>
    /// 盾消失时增加的怒气值
    /// </summary>
    public int disappearIncreaseRage;
    /// <summary>
    /// 值成长，默认0，与Lv无关
    /// </summary>
    public List<int> valGrowth;
    /// <summary>
    /// 值百分比成长，默认0，与Lv无关
    /// </summary>
    public List<int> valPerGrowth;
    /// <summary>
    /// 时间成长， 默认0，与Lv无关
    /// </summary>
    public List<int> timeGrowth;

    /// <summary>
    /// A missing id is logged and answered with a default shield whose enums take their zero values
    /// and whose lists are null.
    /// </summary>
    static public RefShield GetRefData(int _id)
    {
        var refData = GetDataByKey(_id, true);
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefShield doesn't exist key : {0}", _id));
            refData = new RefShield();
        }
        return refData;
    }

    /// <summary>
    /// Lets callers walk every shield row through the shared enumerator in the base class.
    /// </summary>
    static public IEnumerator<RefShield> GetEnumerator()
    {
        return RefShield.GetEnumeratorT();
    }

    /// <summary>
    /// Columns are read by index; the order must follow the table layout.
    /// </summary>
    public void OnGetValue(IntPtr stmt)
    {
        id = SQLite3.ColumnInt(stmt, 0);
        // The three enum columns parse case-insensitively, and an unrecognised name throws.
        type = (ShieldType)Enum.Parse(typeof(ShieldType), SQLite3.ColumnString(stmt, 1), true);
        group = SQLite3.ColumnInt(stmt, 2);
        duration = (float)SQLite3.ColumnDouble(stmt, 3);
        lifeFrom = (LifeFrom)Enum.Parse(typeof(LifeFrom), SQLite3.ColumnString(stmt, 4), true);
        lifeBase = (ShieldLifeBase)Enum.Parse(typeof(ShieldLifeBase), SQLite3.ColumnString(stmt, 5), true);
        valPer = SQLite3.ColumnInt(stmt, 6);
        val = SQLite3.ColumnInt(stmt, 7);
        effectId = SQLite3.ColumnInt(stmt, 8);
        BindingType = SQLite3.ColumnInt(stmt,9);
        hitedEffectString = SQLite3.ColumnString(stmt, 10);
        damagePer = SQLite3.ColumnInt(stmt, 11);
        range = SQLite3.ColumnInt(stmt, 12);
        // The rage gain on hit is stored as a real and narrowed to float, unlike the integer gain
        // on disappear read next.
        reduceLifeToRage = (float)SQLite3.ColumnDouble(stmt, 13);
        disappearIncreaseRage = SQLite3.ColumnInt(stmt, 14);
        // The growth lists are parsed from delimited text; per their docs they default to 0 and do
        // not depend on level.
        String2IntList(ref valGrowth, SQLite3.ColumnString(stmt, 15));
        String2IntList(ref valPerGrowth, SQLite3.ColumnString(stmt, 16));
        String2IntList(ref timeGrowth, SQLite3.ColumnString(stmt, 17));
    }
}
