/*
 * Maps an item id to the matching Item subclass: EnergyDan gets EnergyDanItem, VigourDan gets
 * VigorDanItem, and every other type gets a plain Item.
 */
using UnityEngine;

/// <summary>
/// 物品工厂
/// </summary>
public static class ItemFactory
{
    public static Item CreateItem(int itemId)
    {
        Item item = null;
        RefUniformItem data = RefUniformItem.GetRefdata(itemId);

        // An id with no config yields null, unlike the Item constructor, which falls back to empty
        // config.
        if (data == null)
        {
            return item;
        }

        switch (data.ItemType)
        {
            case ItemType.EnergyDan:
                {
                    item = new EnergyDanItem(itemId);
                }
                break;
            case ItemType.VigourDan:
                {
                    item = new VigorDanItem(itemId);
                }
                break;
            default:
                {
                    item = new Item(itemId);
                }
                break;
        }
        return item;
    }
}
