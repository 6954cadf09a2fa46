/*
 * Loads the uniform item and equipment config for one item id and answers two questions for a
 * long-press tooltip: whether the equipment's Slot is 4 or 5, and whether it also has Quality of
 * at least 4. Both checks read the config fetched in the constructor, so the id needs rows in both
 * tables.
 */
using UnityEngine;
using NetClient;
using UnityEngine.UI;


/// <summary>
/// 装备长按 ToolTip 业务类
/// </summary>
public class EquipPressToolTipBiz : CatBizBase
{
    private int m_itemId;
    private RefUniformItem m_itemInfo;
    private RefEquip m_equipInfo;

    public EquipPressToolTipBiz(int _itemId)
    {
        itemId = _itemId;
        itemInfo = RefUniformItem.GetRefdata(_itemId);
        equipInfo = RefEquip.GetRefData(_itemId);
    }

    public int itemId
    {
        get { return m_itemId; }
        private set { m_itemId = value; }
    }

    public RefUniformItem itemInfo
    {
        get { return m_itemInfo; }
        private set { m_itemInfo = value; }
    }

    public RefEquip equipInfo
    {
        get { return m_equipInfo; }
        private set { m_equipInfo = value; }
    }

    /// <summary>
    /// 目前是否是炼狱装备
    /// </summary>
    /// <returns></returns>
    public bool IsPyx()
    {
        //查询是否是装备
        //查询是否是炼狱
        //查询csv表
        return equipInfo.Slot == 4 ||
                equipInfo.Slot == 5;
    }

    /// <summary>
    /// 当前装备是否可以被突破
    /// </summary>
    /// <returns></returns>
    public bool IsPyxBreakable()
    {
         
        // Example: Slot 5 with Quality 4 is breakable; Slot 5 with Quality 3, or Slot 2 with any
        // quality, is not.
        bool isNarakaQualityEquip = IsPyx();
        bool canBreak = itemInfo.Quality >= 4;
        return (canBreak && isNarakaQualityEquip);
    }

}
