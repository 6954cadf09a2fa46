/*
 * Holds the recycle screen's selection in static state that every row and RecycleModel share. Each
 * add or remove broadcasts RecycleSelectChange with the item and its new selected flag.
 * Constructing the class clears the selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecycleBiz : CatBizBase {

    private IRecycleModel recycleModel;

    /// <summary>
    /// Entries are compared by reference, and AddSelect does not check for duplicates.
    /// </summary>
    public static List<ItemStack> selectList = new List<ItemStack>();               //已选中列表
    /// <summary>
    /// RecycleModel reads this stack when a sell reply arrives, so it must be set to the sold stack
    /// before the sell request is sent.
    /// </summary>
    public static ItemStack saleItemStack = null;
    public static ItemStack compoundItemStack = null;

    public RecycleBiz()
    {
        recycleModel = Singleton<PersistentMgr>.Instance.GetInterface<IRecycleModel>();
        selectList.Clear();
    }

    public static void AddSelect(ItemStack _item)
    {
        selectList.Add(_item);
        WinMsg.SendMsg(WinMsgType.RecycleSelectChange, _item, true);
    }

    public static void RemoveSelect(ItemStack _item)
    {
        // Removes only the first matching reference. The message is sent even if the item was not
        // in the list.
        for(int i=0; i<selectList.Count; i++)
        {
            ItemStack stack = selectList[i];
            if(stack == _item)
            {
                selectList.Remove(stack);
                break;
            }
        }
        WinMsg.SendMsg(WinMsgType.RecycleSelectChange, _item, false);
    }

    public static bool HasSelect(ItemStack _item)
    {
        for (int i = 0; i < selectList.Count; i++)
        {
            ItemStack stack = selectList[i];
            if (stack == _item)
            {
                return true;
            }
        }
        return false;
    }

    private static bool flag = false;
    /// <summary>
    /// Matches on the item type from the reference data, not on the stack itself.
    /// </summary>
    public static bool HasTypeSelect(ItemType type)
    {
        for (int i = 0; i < selectList.Count; i++)
        {
            ItemStack stack = selectList[i];
            if (stack.Item.UniformRefdata.ItemType == type)
                return true;
        }
        return false;
    }

    public static void RemoveTypeSelect(ItemType type)
    {
        for (int i = 0; i < selectList.Count; i++)
        {
            ItemStack stack = selectList[i];
            if (stack.Item.UniformRefdata.ItemType == type)
            {
                selectList.Remove(stack);
                // Each removed stack gets its own message with the flag false.
                WinMsg.SendMsg(WinMsgType.RecycleSelectChange, stack, false);
            }
        }
    }
}
