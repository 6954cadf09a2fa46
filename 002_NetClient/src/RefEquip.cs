/*
 * Config row for an equipment item, filled from SQLite: slot, class requirement, base and special
 * attribute lists, and suit ID. The instance methods turn the base attributes into display names
 * and final values by drawing on other config tables. RefUniformItem supplies the item quality,
 * which then keys the enhancement, refinement and glyph tables, while the star level keys
 * RefEquipUpgrade. The same _index selects from BaseAttributeType for names and from
 * BaseAttributeValue for values.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

[NeedToExportSqlite]
public class RefEquip : CatConfigDataBase<RefEquip> , IDirectSQLiteData
{
    [PrimaryKey]
    public int ItemID;
    /// <summary>
    /// 装备类型
    /// </summary>
    public string TypeName;
    /// <summary>
    /// 装备栏位
    /// </summary>
    public int Slot;
    /// <summary>
    /// 随从职业要求ID
    /// </summary>
    public int ClassRequirement;
    /// <summary>
    /// 属性类型
    /// </summary>
	public List<ActorPropertyType> BaseAttributeType;
    /// <summary>
    /// 属性数值
    /// </summary>
    public List<int> BaseAttributeValue;

    /// <summary>
    /// 特殊属性类型
    /// </summary>
    public List<ActorPropertyType> SpecialAttributeType;
    /// <summary>
    /// 特殊属性数值
    /// </summary>
    public List<float> SpecialAttributeValue;
    /// <summary>
    /// 套装ID
    /// </summary>
    public int SuitID;

	public RefEquip()
	{

    }
    public static RefEquip GetRefData(int _id)
    {
        RefEquip equipData = null;
        equipData = CatConfigDataBase<RefEquip>.GetDataByKey(_id);
        if (equipData == null)
        {
            CatDebugger.LogError(string.Format("RefEquip doesn't exist key : {0}", _id));
            // A missing item is logged and replaced by a new default instance whose lists are
            // null.
            equipData = new RefEquip();
        }
        return equipData;
    }
    public string GetBasePropertyName(int _index)
    {
        // An index at or past the list length logs an error and returns an empty string.
        if (BaseAttributeType.Count <= _index)
        {
            CatDebugger.LogError("属性数量没有这么多,请填写小于" + BaseAttributeType.Count);
            return string.Empty;
        }

        RefProperties _refData = RefProperties.GetRefData((int)BaseAttributeType[_index]);
	    if(_refData == null)
	    {
            CatDebugger.LogError("这条buff属性名字没有配置 key : " + BaseAttributeType[_index]);
            return string.Empty;
        }

        // The Name from RefProperties is passed through GameMessage.GetLang to get the displayed
        // text.
        return GameMessage.GetLang(_refData.Name);
    }
    /// <summary>
    /// 随机属性类型
    /// </summary>
    /// <param name="_index"></param>
    /// <returns></returns>
    public ActorPropertyType GetRandomPropertyName(int _index)
    {
        // _index is a RefEquipRandAttr row id, not a position in this item's lists.
        RefEquipRandAttr _refData = RefEquipRandAttr.GetRefData(_index);
        if (_refData == null)
        {
            CatDebugger.LogError("该随机属性属性没有配置 key : " + _index);
            return ActorPropertyType.None;
        }

        return _refData.attribute;
    }
    /// <summary>
    /// 随机属性是否是百分比加成
    /// </summary>
    /// <param name="_index"></param>
    /// <returns></returns>
    public bool IsRandomPropertyPencent(int _index)
    {
        RefEquipRandAttr _refData = RefEquipRandAttr.GetRefData(_index);
        if (_refData == null)
        {
            CatDebugger.LogError("该随机属性属性没有配置 key : " + _index);
            return false;
        }
        // isPencent is stored as an int, and only the value 1 means percent.
        return _refData.isPencent == 1 ? true : false;
    }


    public float GetBasePropertyValue(int _index, int _level, int _refineLv = 0, int _starLv = 0, int _starPhase = 0, int _glyphs = 0)
    {

        if (BaseAttributeValue.Count <= _index)
        {
            CatDebugger.LogError("属性数量没有这么多,请填写小于" + BaseAttributeValue.Count);
            return 0;
        }

        // Worked example: base 100 with enhancement coefficient 500 gives 100 + 500/10000*100 =
        // 105. A refine coefficient of 0.2 adds 20, making 125. A star coefficient of 0.1 adds
        // 0.1*105 = 10.5, and a glyph baseFix of 0.05 adds 5, ending at 140.5.
        float _baseValue = BaseAttributeValue[_index];
        float _upBaseValue = 0;

        RefUniformItem _refuniData = RefUniformItem.GetRefdata(ItemID);
        // 强化加成
        if (_level > 0)
        {
            RefEquUp _refData = RefEquUp.GetEquUpInfo(_refuniData.Quality, _level);
            _baseValue += _refData.UpgradeCoefficient / 10000 * BaseAttributeValue[_index];
            // _upBaseValue keeps the value after enhancement only, before the refine and star
            // bonuses, for use in the star step below.
            _upBaseValue = _baseValue;
        }
        // 精炼等级加成
        if (_refineLv > 0)
        {
            RefEqurefine _eqRefData = RefEqurefine.GetRefData(_refuniData.Quality,Slot, _refineLv);
			_baseValue += BaseAttributeValue[_index] * _eqRefData.baseAttrCoefficient[_index];
        }
        // 升星加成
        if (_starLv > 0)
        {
            RefEquipUpgrade _equipUpgradeData = RefEquipUpgrade.GetRefData(_starLv, _starPhase);
            // The star bonus scales the enhanced value, or the raw base value when the item has no
            // enhancement level.
            _upBaseValue = _level <= 0 ? BaseAttributeValue[_index] : _upBaseValue;
            _baseValue += _equipUpgradeData.Coefficient * _upBaseValue;
        }
        // 宝石解锁属性加成
        if (_glyphs > 0) 
        {
            RefGlyphsUnlock _glyData = RefGlyphsUnlock.GetRefData (_refuniData.Quality, _glyphs);
            // Like the refine step, the glyph bonus multiplies the raw base value, so bonuses do
            // not compound on each other.
            _baseValue += BaseAttributeValue[_index] * _glyData.baseFix;
        }

        return _baseValue;
    }

    public float GetUnlockGlyBasePropertyValue(int _index, int _glyphs = 0)
    {

        if (BaseAttributeValue.Count <= _index)
        {
            CatDebugger.LogError("属性数量没有这么多,请填写小于" + BaseAttributeValue.Count);
            return 0;
        }

        float _baseValue = 0;
        // 宝石解锁属性加成
        if (_glyphs > 0) 
        {
            RefUniformItem _refuniData = RefUniformItem.GetRefdata(ItemID);
            RefGlyphsUnlock _glyData = RefGlyphsUnlock.GetRefData (_refuniData.Quality, _glyphs);
            // Returns only the glyph bonus part, without the base value. It is 0 when _glyphs is 0
            // or less.
            _baseValue = BaseAttributeValue[_index] * _glyData.baseFix;
        }

        return _baseValue;
    }

    /// <summary>
    /// 频言匣的机甲属性加成
    /// </summary>
    public float GetPyxBasePropertyValue(int _index,int _level,int _breakLv)
    {
        if (BaseAttributeValue.Count <= _index)
        {
            CatDebugger.LogError("属性数量没有这么多,请填写小于" + BaseAttributeValue.Count);
            return 0;
        }
        float _baseValue = BaseAttributeValue[_index];

        if (_level > 0)
        {
            RefUniformItem _refuniData = RefUniformItem.GetRefdata(ItemID);
            RefPyxUp _refData = RefPyxUp.GetRefData(_refuniData.Quality, _level);
            // Coefficient is in units of 1/10000: base 200 with 1500 gives 200 + 0.15*200 = 230.
            _baseValue += _refData.Coefficient / 10000f * BaseAttributeValue[_index];
        }

        return _baseValue;
    }

    public void OnGetValue(IntPtr stmt)
    {
        ItemID = SQLite3.ColumnInt(stmt, 0);
        TypeName = SQLite3.ColumnString(stmt, 1);
        Slot = SQLite3.ColumnInt(stmt, 2);
        ClassRequirement = SQLite3.ColumnInt(stmt, 3);
        // Type lists are parsed as ActorPropertyType through the generic helper, and value columns
        // use the int and float helpers. Columns 4 to 7 are read in order.
        String2List<ActorPropertyType> (ref BaseAttributeType, SQLite3.ColumnString(stmt, 4),typeof(ActorPropertyType));
		String2IntList(ref BaseAttributeValue,SQLite3.ColumnString(stmt, 5));
		String2List<ActorPropertyType> (ref SpecialAttributeType, SQLite3.ColumnString(stmt, 6),typeof(ActorPropertyType));
		String2FloatList(ref SpecialAttributeValue,SQLite3.ColumnString(stmt, 7));
        SuitID = SQLite3.ColumnInt(stmt, 8);

    }

}
