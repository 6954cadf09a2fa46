/*
 * Base item wrapper that holds an item's uniform config and reads how many of it the player owns.
 * After either constructor UniformRefdata is non-null, falling back to an empty RefUniformItem
 * when the id has no row.
 */
using UnityEngine;

public class Item
{
    public RefUniformItem UniformRefdata;

    public Item(int _id)
    {
        UniformRefdata = RefUniformItem.GetRefdata(_id);
        if (UniformRefdata == null)
        {
            UniformRefdata = new RefUniformItem();
        }
    }

    public Item()
    {
        UniformRefdata = new RefUniformItem();
    }

    /// <summary>
    /// Gold and crystal come from CurrencyMgr; energy and vigour dans come from OtherItemDict by
    /// ItemID, with 0 when absent. Any other type logs an error and returns 0.
    /// </summary>
    public int GetItemNum()
    {
        int count = 0;
        RefUniformItem refUniformData = this.UniformRefdata;
        if (refUniformData.ItemType == ItemType.Gold)
        {
            count = Singleton<CurrencyMgr>.Instance.GoldCount.Value;
        }
        else if (refUniformData.ItemType == ItemType.Crystal)
        {
            count = Singleton<CurrencyMgr>.Instance.CrystalCount.Value;
        }
        else if (refUniformData.ItemType == ItemType.EnergyDan)
        {
            ItemStack itemStack;
            if (Singleton<ItemManager>.Instance.OtherItemDict.TryGetValue(refUniformData.ItemID, out itemStack))
            {
                count = itemStack.Count.Value;
            }
            else
            {
                count = 0;
            }
        }
        else if (refUniformData.ItemType == ItemType.VigourDan)
        {
            ItemStack itemStack;
            if (Singleton<ItemManager>.Instance.OtherItemDict.TryGetValue(refUniformData.ItemID, out itemStack))
            {
                count = itemStack.Count.Value;
            }
            else
            {
                count = 0;
            }
        }
        else
        {
            CatDebugger.LogError("暂不支持的购买类型");
        }
        return count;
    }

    /// <summary>
    /// Per-item gain read from config; EnergyDanItem divides by it and treats zero or less as an
    /// error.
    /// </summary>
    public int GetAddResNumPer()
    {
        return UniformRefdata.gainValue;
    }
}
