/*
 * Holds the equipment filter for the smithy view and produces the filtered, sorted equipment list.
 * Six public flags choose between equipped and backpack items and pick which of four qualities to
 * keep. All flags start true, and the setters only store them. FiltrateHeroEquip reads the flags
 * when called and builds a new list from the item manager each time, so nothing is cached between
 * calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class SmithyBiz : CatBizBase
{
    #region property

    private BuildingData m_BData;
    public BuildingData Data
    {
        get { return m_BData; }
        private set { m_BData = value; }
    }

    #endregion

    public bool IsSelectEquiped = true;                   //是否选择已装备的
    public bool IsSelectUnEquiped = true;                 //是否选择未装备的
    public bool IsSelectGreen = true;                     //是否选择绿装
    public bool IsSelectBlue = true;                      //是否选择蓝装
    public bool IsSelectPurple = true;                    //是否选择紫装
    public bool IsSelectOrange = true;                    //是否选择橙装
    /// <summary>
    /// The constructor overwrites this initializer with _equip, so the field is null unless an
    /// equip is passed.
    /// </summary>
    public HeroEquip SelectedHeroEquip = new HeroEquip(); //已筛选装备列表

    /// <summary>
    /// 构造方法
    /// </summary>
    /// <param name="_data"> 建筑数据 </param>
    /// <param name="_equip"> 强化的装备 </param>
    public SmithyBiz(BuildingData _data, HeroEquip _equip = null)
    {
        Data = _data;
        SelectedHeroEquip = _equip;
    }

    /// <summary>
    /// 设置筛选已装备的选项
    /// </summary>
    /// <param name="_value"></param>
    public void SetSelectEquiped(bool _value)
    {
        // Only stores the flag; the list changes on the next FiltrateHeroEquip call, as with the
        // other setters.
        IsSelectEquiped = _value;
    }

    /// <summary>
    /// 设置筛选未装备的选项
    /// </summary>
    /// <param name="_value"></param>
    public void SetSelectUnEquiped(bool _value)
    {
        IsSelectUnEquiped = _value;
    }

    /// <summary>
    /// 设置筛选绿装的选项
    /// </summary>
    /// <param name="_value"></param>
    public void SetSelectGreen(bool _value)
    {
        IsSelectGreen = _value;
    }

    /// <summary>
    /// 设置筛选蓝装的选项
    /// </summary>
    /// <param name="_value"></param>
    public void SetSelectBlue(bool _value)
    {
        IsSelectBlue = _value;
    }

    /// <summary>
    /// 设置筛选紫装的选项
    /// </summary>
    /// <param name="_value"></param>
    public void SetSelectPurple(bool _value)
    {
        IsSelectPurple = _value;
    }

    /// <summary>
    /// 设置筛选橙装的选项
    /// </summary>
    /// <param name="_value"></param>
    public void SetSelectOrange(bool _value)
    {
        IsSelectOrange = _value;
    }

    /// <summary>
    /// 根据筛选项筛选装备
    /// </summary>
    /// <returns></returns>
    public List<HeroEquip> FiltrateHeroEquip()
    {
        List<HeroEquip> _heroEquips = new List<HeroEquip>();
        // Equipped items come from HeroEquipDict and unequipped ones from EquipBackpackDict; with
        // both flags false the result is empty.
        if (IsSelectEquiped)
        {
            _heroEquips.AddRange(Singleton<ItemManager>.Instance.HeroEquipDict.Values);
        }
        if (IsSelectUnEquiped)
        {
            _heroEquips.AddRange(Singleton<ItemManager>.Instance.EquipBackpackDict.Values);
        }

        List<HeroEquip> _heroEquiplst=new List<HeroEquip>();
        QualityType heroquality = QualityType.Green;
        HeroEquip _heroEquip = null;
        // An item is kept only if its quality is green, blue, purple or orange and that quality's
        // flag is on; any other quality value is never kept.
        for (int i = 0; i < _heroEquips.Count; i++)
        {
            _heroEquip = _heroEquips[i];
            heroquality = (QualityType)_heroEquip.Item.UniformRefdata.Quality;
            if (heroquality == QualityType.Green&&IsSelectGreen)
            {
                _heroEquiplst.Add(_heroEquip);
            }
            else if (heroquality == QualityType.Blue && IsSelectBlue)
            {
                _heroEquiplst.Add(_heroEquip);
            }
            else if (heroquality == QualityType.Purple && IsSelectPurple)
            {
                _heroEquiplst.Add(_heroEquip);
            }
            else if (heroquality == QualityType.Orange && IsSelectOrange)
            {
                _heroEquiplst.Add(_heroEquip);
            }
        }

        // Sorts ascending by quality, then star level, then enchant level, then equipped before
        // unequipped, then item id, and returns 0 only when all five match. Example: two purple
        // items with star levels 3 and 2 put the star 2 item first. List.Sort is not stable, so
        // items equal on all five keys may come out in any order.
        _heroEquiplst.Sort((x, y) =>
        {
            if (x.Item.UniformRefdata.Quality < y.Item.UniformRefdata.Quality)
            {
                return -1;
            }
            else if (x.Item.UniformRefdata.Quality > y.Item.UniformRefdata.Quality)
            {
                return 1;
            }
            else if (x.StarLv.Value < y.StarLv.Value)
            {
                return -1;
            }
            else if (x.StarLv.Value > y.StarLv.Value)
            {
                return 1;
            }
            else if (x.EnchantLvl.Value < y.EnchantLvl.Value)
            {
                return -1;
            }
            else if (x.EnchantLvl.Value > y.EnchantLvl.Value)
            {
                return 1;
            }
            else if (x.IsEquiped && !y.IsEquiped)
            {
                return -1;
            }
            else if (!x.IsEquiped && y.IsEquiped)
            {
                return 1;
            }
            else if (x.Item.UniformRefdata.ItemID < y.Item.UniformRefdata.ItemID)
            {
                return -1;
            }
            else if (x.Item.UniformRefdata.ItemID > y.Item.UniformRefdata.ItemID)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        });

        return _heroEquiplst;
    }
}
