/*
 * Builds the backpack item lists the UI shows and tracks its red-dot flags, all from the
 * dictionaries held by the ItemManager singleton. GetItemListByCategory records the requested
 * category and gathers stacks from one or more dictionaries. It then drops entries not flagged
 * ShowInBag and sorts the rest, with EquipItemSort for Equip and CommonItemSort otherwise.
 * CompoundMaterialFiltration and EquipFiltration build narrower lists for the synthesis and
 * enhancement screens. The constructor subscribes OnItemChange to ItemManager's stack-change
 * event, which recomputes the equipment and other-category red dots and then the overall one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using NetClient;

/// <summary>
///  背包管理器
/// </summary>
public class BackpackManager : Singleton<BackpackManager>
{
    /// <summary>
    /// Raised with no arguments whenever any of the three red-dot flags changes value, so one item
    /// change can raise it twice: once for a category flag and once for the overall flag.
    /// </summary>
    public event Action BackpackRedpointEvent;

    /// <summary>
    /// Backpack tabs; None is 0 and the rest follow as 1 to 5. GetItemListByCategory returns null
    /// for None.
    /// </summary>
    public enum Category
    {
        None=0,
        All,
        Equip,
        Rune,
        Heroes,
        Other,
    }

    /// <summary>
    /// Backing field for SelectedItemStack; starts null.
    /// </summary>
    private ItemStack selectedItemStack;
    /// <summary>
    /// Overall backpack red dot, kept equal to the OR of the two category flags by
    /// CheckBackpackRedpoint.
    /// </summary>
    private bool m_Redpoint = false;
    /// <summary>
    /// Set by OnItemChange when some equipment shard stack has enough pieces to compound.
    /// </summary>
    private bool m_CategoryEquipRedpoint = false;
    /// <summary>
    /// Set by OnItemChange when a gift bag or select gift bag stack with a positive count is held.
    /// </summary>
    private bool m_CategoryOhterRedpoint = false;

    public BackpackManager() 
    {
        // Red dots only follow item changes from the point this singleton is constructed; earlier
        // changes are picked up at the next matching change.
        Singleton<ItemManager>.Instance.ItemStackChangeEvent += OnItemChange;
    }

    #region 变量存取

    public event Action<ItemStack> ItemSelectedEvent;
    public event Action<Category> CategoryRefreshEvent;

    /// <summary>
    /// Last category passed to GetItemListByCategory, including the indirect call from
    /// CompoundMaterialFiltration; None until the first call.
    /// </summary>
    public Category CurCategory { get; private set; }

    public ItemStack SelectedItemStack
    {
        get { return selectedItemStack; }
        // Raises ItemSelectedEvent only when the new value differs, so reassigning the same stack
        // is silent while clearing to null notifies listeners with null.
        set
        {
            if(selectedItemStack != value)
            {
                selectedItemStack = value;
                if(ItemSelectedEvent != null)
                {
                    ItemSelectedEvent(selectedItemStack);
                }
            }
        }
    }

    public bool redpoint
    {
        get { return m_Redpoint; }
        // Private setter: only CheckBackpackRedpoint changes it, and the event fires only on an
        // actual change.
        private set
        {
            if(m_Redpoint!=value)
            {
                m_Redpoint = value;

                if (BackpackRedpointEvent != null)
                {
                    BackpackRedpointEvent();
                }
            }
        }
    }

    public bool categoryEquipRedpoint
    {
        get { return m_CategoryEquipRedpoint; }
        private set
        {
            if (m_CategoryEquipRedpoint != value)
            {
                m_CategoryEquipRedpoint = value;

                if (BackpackRedpointEvent != null)
                {
                    BackpackRedpointEvent();
                }
            }
        }
    }

    public bool categoryOhterRedpoint
    {
        get { return m_CategoryOhterRedpoint; }
        private set
        {
            if (m_CategoryOhterRedpoint != value)
            {
                m_CategoryOhterRedpoint = value;

                if (BackpackRedpointEvent != null)
                {
                    BackpackRedpointEvent();
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Re-broadcasts CurCategory so listeners can rebuild the current tab; before any
    /// GetItemListByCategory call it sends None.
    /// </summary>
    public void RefreshCurCategory()
    {
        if (CategoryRefreshEvent != null)
        {
            CategoryRefreshEvent(CurCategory);
        }
    }
    /// <summary>
    /// 获取所有装备
    /// </summary>
    /// <returns></returns>
    public List<ItemStack> GetALLEquipBack()
    {
        // Reads only the equipment dictionary. Shards are excluded, and unlike
        // GetItemListByCategory the entries are neither filtered by ShowInBag nor sorted.
        // CurCategory is left unchanged.
        List<ItemStack> itemList = new List<ItemStack>();
        itemList.AddRange(ItemStackDictToList(Singleton<ItemManager>.Instance.EquipBackpackDict));

        return itemList;
    }

    /// <summary>
    /// 按筛选条件返回item
    /// </summary>
    public List<ItemStack> GetItemListByCategory(Category _curCategory)
    {
        // Stored before the list is built, so RefreshCurCategory later re-sends this tab even when
        // the result is null.
        CurCategory = _curCategory;

        List<ItemStack> itemList = new List<ItemStack>();
        switch (CurCategory)
        {
            //返回所有 不排Other
            case Category.All:
                // All concatenates equipment, equipment shards, runes and the whole other-item
                // dictionary, including the CardShard stacks that the Other and Heroes tabs split
                // between them.
                itemList.AddRange(ItemStackDictToList(Singleton<ItemManager>.Instance.EquipBackpackDict));
                itemList.AddRange(ItemStackDictToList(Singleton<ItemManager>.Instance.EquipShardDict));
                itemList.AddRange(ItemStackDictToList(Singleton<ItemManager>.Instance.RuneDict));
                itemList.AddRange(ItemStackDictToList(Singleton<ItemManager>.Instance.OtherItemDict));
                break;
            case Category.Equip:
                itemList.AddRange(ItemStackDictToList(Singleton<ItemManager>.Instance.EquipBackpackDict));
                itemList.AddRange(ItemStackDictToList(Singleton<ItemManager>.Instance.EquipShardDict));
                break;
            case Category.Rune:
                itemList.AddRange(ItemStackDictToList(Singleton<ItemManager>.Instance.RuneDict));
                break;
            case Category.Other:
                // Other and Heroes both read OtherItemDict and partition it on ItemType.CardShard:
                // Heroes keeps the CardShard stacks and Other keeps the rest.
                itemList.AddRange(FilterUnHeroShard(ItemStackDictToList(Singleton<ItemManager>.Instance.OtherItemDict)));
                break;
            case Category.Heroes:
                itemList.AddRange(FilterHeroShard(ItemStackDictToList(Singleton<ItemManager>.Instance.OtherItemDict)));
                break;
            default:
                // None or any unlisted value yields null rather than an empty list, so callers
                // must null-check.
                itemList = null;
                break;
        }
        if(itemList != null)
        {
            // Filtering runs before sorting so hidden stacks never reach the comparers; both sorts
            // work in place, and their return values are ignored.
            FilterShowItem(itemList);

            if(CurCategory == Category.Equip)
            {
                EquipItemSort(itemList);
            }
            else
            {
                CommonItemSort(itemList);
            }
        }

        return itemList;
    }
    /// <summary>
    /// 对item排序
    /// </summary>
    /// <param name="_itemList"></param>
    /// <returns></returns>
    private List<ItemStack> CommonItemSort(List<ItemStack> _itemList)
    {
        if(_itemList != null)
        {
            // Order: lower RefGoodPriority.Order for the item type first, then useable before not,
            // putable before not, higher Quality first, higher ItemID first. Example: two stacks
            // with equal Order, both useable and putable, with Quality 3 and 4, put the Quality 4
            // stack first.
            _itemList.Sort((ItemStack a, ItemStack b) =>
            {
                RefGoodPriority itemSortA = RefGoodPriority.GetRefData((int)a.Item.UniformRefdata.ItemType);

                // If A's item type has no priority row, the comparer logs and returns -1 at once,
                // before B is looked up, so A sorts ahead; a missing row for B alone returns 1.
                if (itemSortA == null)
                {
                    CatDebugger.Log(string.Format("物品类型 {0} 的排序Id 没有配置,请找<color=yellow> Morgan </color> 配置! ", a.Item.UniformRefdata.ItemType));
                    return -1;
                }
                RefGoodPriority itemSortB = RefGoodPriority.GetRefData((int)b.Item.UniformRefdata.ItemType);


                if (itemSortB == null)
                {
                    CatDebugger.Log(string.Format("物品类型 {0} 的排序Id 没有配置,请找<color=yellow> Morgan </color> 配置! ", b.Item.UniformRefdata.ItemType));
                    return 1;
                }

                if (itemSortA.Order < itemSortB.Order)
                {
                    return -1;
                }
                else if (itemSortA.Order > itemSortB.Order)
                {
                    return 1;
                }

                if (a.Item.UniformRefdata.Useable && !b.Item.UniformRefdata.Useable)
                {
                    return -1;
                }
                else if (!a.Item.UniformRefdata.Useable && b.Item.UniformRefdata.Useable)
                {
                    return 1;
                }

                if (a.Item.UniformRefdata.Putable && !b.Item.UniformRefdata.Putable)
                {
                    return -1;
                }
                else if (!a.Item.UniformRefdata.Putable && b.Item.UniformRefdata.Putable)
                {
                    return 1;
                }

                if (a.Item.UniformRefdata.Quality > b.Item.UniformRefdata.Quality)
                {
                    return -1;
                }
                else if (a.Item.UniformRefdata.Quality < b.Item.UniformRefdata.Quality)
                {
                    return 1;
                }

                if (a.Item.UniformRefdata.ItemID > b.Item.UniformRefdata.ItemID)
                {
                    return -1;
                }
                else if (a.Item.UniformRefdata.ItemID < b.Item.UniformRefdata.ItemID)
                {
                    return 1;
                }
                return 0;
            });
        }
        return _itemList;
    }

    private List<ItemStack> EquipItemSort(List<ItemStack> _itemList)
    {
        // These captured locals are shared by every comparer call, but each call reassigns them
        // from its own pair before reading them.
        bool aCanCompound = false;
        bool bCanCompound = false;
        HeroEquip equipA = null;
        HeroEquip equipB = null;

        if(_itemList != null)
        {
            // Order: a stack that can be compounded comes first, meaning an EquipShard whose count
            // reaches RefEquipShard.ShardCount. Otherwise non-shards precede shards. Two
            // non-shards compare by higher ItemType, higher EnchantLvl, higher RefineLv, lower
            // StarLv, then higher ItemID. Two shards compare by ItemType, then higher ItemID.
            _itemList.Sort((ItemStack a, ItemStack b) =>
            {
                //优先级： 可合成碎片 > 普通装备 > 普通 >没有合成碎片
                //碎片品质 > 类型 -> ID
                //装备品质 > 类型 > 强化等级 > ID

                //A碎片多过合成材料数量
                if (a.Item.UniformRefdata.ItemType == ItemType.EquipShard)
                {
                    // Example: 10 pieces against a ShardCount of 10 can compound, 9 cannot. The
                    // lookup by ItemID expects a RefEquipShard row to exist.
                    aCanCompound = a.Count.Value >= RefEquipShard.GetRefdata(a.Item.UniformRefdata.ItemID).ShardCount;
                }
                else
                {
                    aCanCompound = false;
                }
                //B碎片多过合成材料数量
                if (b.Item.UniformRefdata.ItemType == ItemType.EquipShard)
                {
                    bCanCompound = b.Count.Value >= RefEquipShard.GetRefdata(b.Item.UniformRefdata.ItemID).ShardCount;
                }
                else
                {
                    bCanCompound = false;
                }
                //可合成优先
                if (aCanCompound && !bCanCompound)
                {
                    return -1;
                }
                else if (!aCanCompound  && bCanCompound)
                {
                    return 1;
                }
                ///碎片优先级低
                if (a.Item.UniformRefdata.ItemType != ItemType.EquipShard && b.Item.UniformRefdata.ItemType == ItemType.EquipShard)
                {
                    return -1;
                }
                else if (a.Item.UniformRefdata.ItemType == ItemType.EquipShard && b.Item.UniformRefdata.ItemType != ItemType.EquipShard)
                {
                    return 1;
                }
                //装备情况
                else if (a.Item.UniformRefdata.ItemType != ItemType.EquipShard && b.Item.UniformRefdata.ItemType != ItemType.EquipShard)
                {
                    // In the Equip tab, non-shard entries come from EquipBackpackDict, whose
                    // values are HeroEquip, so they are cast to reach the enchant, refine and star
                    // levels.
                    equipA = a as HeroEquip;
                    equipB = b as HeroEquip;

                    //物品类型比较
                    if (equipA.Item.UniformRefdata.ItemType > equipB.Item.UniformRefdata.ItemType)
                    {
                        return -1;
                    }
                    else if (equipA.Item.UniformRefdata.ItemType < equipB.Item.UniformRefdata.ItemType)
                    {
                        return 1;
                    }
                    //强化等级比较
                    if (equipA.EnchantLvl.Value > equipB.EnchantLvl.Value)
                    {
                        return -1;
                    }
                    else if (equipA.EnchantLvl.Value < equipB.EnchantLvl.Value)
                    {
                        return 1;
                    }
                    //精炼等级比较
                    if (equipA.RefineLv.Value > equipB.RefineLv.Value)
                    {
                        return -1;
                    }
                    else if (equipA.RefineLv.Value < equipB.RefineLv.Value)
                    {
                        return 1;
                    }
                    //星级比较
                    if (equipA.StarLv.Value < equipB.StarLv.Value)
                    {
                        return -1;
                    }
                    else if (equipA.StarLv.Value > equipB.StarLv.Value)
                    {
                        return 1;
                    }

                    //ID比较
                    if (a.Item.UniformRefdata.ItemID > b.Item.UniformRefdata.ItemID)
                    {
                        return -1;
                    }
                    else if (a.Item.UniformRefdata.ItemID < b.Item.UniformRefdata.ItemID)
                    {
                        return 1;
                    }
                    return 0;
                }
                //碎片情况
                else if (a.Item.UniformRefdata.ItemType == ItemType.EquipShard && b.Item.UniformRefdata.ItemType == ItemType.EquipShard)
                {
                    //物品类型比较
                    if (a.Item.UniformRefdata.ItemType > b.Item.UniformRefdata.ItemType)
                    {
                        return -1;
                    }
                    else if (a.Item.UniformRefdata.ItemType < b.Item.UniformRefdata.ItemType)
                    {
                        return 1;
                    }
                    //ID比较
                    if (a.Item.UniformRefdata.ItemID > b.Item.UniformRefdata.ItemID)
                    {
                        return -1;
                    }
                    else if (a.Item.UniformRefdata.ItemID < b.Item.UniformRefdata.ItemID)
                    {
                        return 1;
                    }
                    return 0;
                }
                else
                {
                    return 0;
                }
            });
        }
        return _itemList;
    }


    /// <summary>
    /// Copies non-null values in the dictionary's enumeration order; that order only matters until
    /// the caller sorts.
    /// </summary>
    private List<ItemStack> ItemStackDictToList(Dictionary<int, ItemStack> _itemDict)
    {
        List<ItemStack> itemList = new List<ItemStack>();
        foreach (ItemStack value in _itemDict.Values)
        {
            if (value == null)
            {
                continue;
            }
            itemList.Add(value);
        }
        return itemList;
    }

    /// <summary>
    /// Overload for HeroEquip dictionaries such as EquipBackpackDict; each HeroEquip is stored as
    /// an ItemStack.
    /// </summary>
    public List<ItemStack> ItemStackDictToList(Dictionary<int, HeroEquip> _heroEquipDict)
    {
        List<ItemStack> itemList = new List<ItemStack>();
        foreach (HeroEquip value in _heroEquipDict.Values)
        {
            if (value == null)
            {
                continue;
            }
            itemList.Add(value);
        }
        return itemList;
    }

    /// <summary>
    /// 返回英雄碎片
    /// </summary>
    /// <param name="_itemStackList"></param>
    /// <returns></returns>
    private List<ItemStack> FilterHeroShard(List<ItemStack> _itemStackList)
    {
        // Returns a new list holding only the CardShard stacks; the input list is not modified.
        List<ItemStack> itemList = new List<ItemStack>();
        for(int i = 0; i < _itemStackList.Count; i++)
        {
            if (_itemStackList[i].Item.UniformRefdata.ItemType == ItemType.CardShard)
            {
                itemList.Add(_itemStackList[i]);
            }
        }
        return itemList;
    }

    /// <summary>
    /// 返回非英雄碎片物品
    /// </summary>
    /// <returns></returns>
    private List<ItemStack> FilterUnHeroShard(List<ItemStack> _itemStackList)
    {
        // Complement of FilterHeroShard: keeps every stack that is not CardShard, in a new list.
        List<ItemStack> itemList = new List<ItemStack>();
        for (int i = 0; i < _itemStackList.Count; i++)
        {
            if (_itemStackList[i].Item.UniformRefdata.ItemType != ItemType.CardShard)
            {
                itemList.Add(_itemStackList[i]);
            }
        }
        return itemList;
    }

    /// <summary>
    /// 过滤显示的物品
    /// </summary>
    private void FilterShowItem(List<ItemStack> _item)
    {
        if(_item == null)
        {
            return;
        }

        // Walks from the end so removing an entry never shifts the indices still to be visited.
        for (int i = _item.Count - 1; i >= 0; i--)
        {
            if (!_item[i].Item.UniformRefdata.ShowInBag)
            {
                _item.Remove(_item[i]);
            }
        }
    }


    /// <summary>
    /// 过滤出合成材料
    /// </summary>
    public List<ItemStack> CompoundMaterialFiltration()
    {
        // Goes through GetItemListByCategory, so the candidates are already ShowInBag,
        // non-CardShard and sorted. As a side effect, CurCategory becomes Other.
        List<ItemStack> backpack = GetItemListByCategory(BackpackManager.Category.Other);

        for (int i = backpack.Count - 1; i >= 0; i--)
        {
            RefMaterialsSynthesis refData = RefMaterialsSynthesis.GetRefData(backpack[i].Item.UniformRefdata.ItemID);
            // Drops stacks that have no synthesis row or a disabled one, which ensures
            // CompoundMaterialSort below finds a row for every entry.
            if (refData == null || !refData.Enable)
            {
                backpack.Remove(backpack[i]);
            }
        }
        backpack.Sort(CompoundMaterialSort);
        return backpack;
    }

    /// <summary>
    /// Order: enabled before disabled, lower Quality first, lower synthesis Type first, then larger
    /// Count first. Both items need a RefMaterialsSynthesis row, since the lookups are
    /// dereferenced. Example: two enabled stacks of equal quality and type with counts 5 and 12 put
    /// the 12 stack first.
    /// </summary>
    public int CompoundMaterialSort(ItemStack a, ItemStack b)
    {
        RefMaterialsSynthesis aMatrialData = RefMaterialsSynthesis.GetRefData(a.Item.UniformRefdata.ItemID);
        RefMaterialsSynthesis bMatrialData = RefMaterialsSynthesis.GetRefData(b.Item.UniformRefdata.ItemID);

        if (!aMatrialData.Enable && bMatrialData.Enable)
            return 1;
        if (aMatrialData.Enable && !bMatrialData.Enable)
            return -1;

        if (a.Item.UniformRefdata.Quality < b.Item.UniformRefdata.Quality)
            return -1;
        if (a.Item.UniformRefdata.Quality > b.Item.UniformRefdata.Quality)
            return 1;

        if (aMatrialData.Type > bMatrialData.Type)
            return 1;
        if (aMatrialData.Type < bMatrialData.Type)
            return -1;

        if (a.Count.Value < b.Count.Value)
            return 1;
        if (a.Count.Value > b.Count.Value)
            return -1;


        return 0;
    }

    /// <summary>
    /// 强化界面筛选装备
    /// </summary>
    /// <returns></returns>
    List<int> EquipBackpackDictKeys = new List<int>();
    /// <summary>
    /// Builds the enhancement screen's list from EquipBackpackDict. The keys are copied into the
    /// reused EquipBackpackDictKeys list, which is cleared first, and each value is looked up by
    /// key. A stack is kept only when it is non-null, its refEquipData.Slot is at most 3 and its
    /// Quality is not 5; the result is sorted by EquipSort.
    /// </summary>
    public List<ItemStack> EquipFiltration()
    {
        List<ItemStack> equipList = new List<ItemStack>();

        HeroEquip equip = null;
        EquipBackpackDictKeys.Clear();
        foreach(var equipId in Singleton<ItemManager>.Instance.EquipBackpackDict.Keys)
        {
            EquipBackpackDictKeys.Add(equipId);
        }
        for (int i = 0; i < EquipBackpackDictKeys.Count; i++)
        {
            equip = Singleton<ItemManager>.Instance.EquipBackpackDict[EquipBackpackDictKeys[i]];
            if (equip != null && equip.refEquipData.Slot <= 3 && equip.Item.UniformRefdata.Quality != 5)
            {
                equipList.Add(equip);
            }
        }

        equipList.Sort(EquipSort);

        return equipList;
    }

    /// <summary>
    /// Ascending Quality, then ascending EnchantLvl, then ascending ItemID. Both arguments must be
    /// HeroEquip, because they are cast to read EnchantLvl.
    /// </summary>
    public int EquipSort(ItemStack a, ItemStack b)
    {
        if (a.Item.UniformRefdata.Quality < b.Item.UniformRefdata.Quality)
            return -1;
        if (a.Item.UniformRefdata.Quality > b.Item.UniformRefdata.Quality)
            return 1;

        if ((a as HeroEquip).EnchantLvl.Value < (b as HeroEquip).EnchantLvl.Value)
            return -1;
        if ((a as HeroEquip).EnchantLvl.Value > (b as HeroEquip).EnchantLvl.Value)
            return 1;

        if (a.Item.UniformRefdata.ItemID < b.Item.UniformRefdata.ItemID)
            return -1;
        if (a.Item.UniformRefdata.ItemID > b.Item.UniformRefdata.ItemID)
            return 1;
        return 0;
    }



    /// <summary>
    /// Only EquipShard and the two gift-bag types trigger a recount; any other type leaves the red
    /// dots as they were. Each recount scans the whole relevant dictionary rather than just the
    /// changed stack, so it reflects current totals.
    /// </summary>
    private void OnItemChange(ItemStack _itemStack)
    {
        //装备碎片红点逻辑
        ItemStack data = null;
        switch (_itemStack.Item.UniformRefdata.ItemType)
        {
            case ItemType.EquipShard:
                bool IsCanRedpoint = false;
                
                foreach (int dataStackId in  Singleton<ItemManager>.Instance.EquipShardDict.Keys)
                {
                    // The first stack whose count reaches its RefEquipShard.ShardCount ends the
                    // scan and lights the equipment red dot. The config is looked up by dictionary
                    // key.
                    data = Singleton<ItemManager>.Instance.EquipShardDict[dataStackId];
                    //检测是否满足合成条件
                    if (data.Count.Value >= RefEquipShard.GetRefdata(dataStackId).ShardCount)
                    {
                        //满足 结束该循环
                        IsCanRedpoint = true;
                        break;
                    }
                }
                // Set before CheckBackpackRedpoint so the overall flag is computed from the
                // updated category flag.
                categoryEquipRedpoint = IsCanRedpoint;
                CheckBackpackRedpoint();
                break;
            case ItemType.GiftBag:
            case ItemType.SelectGiftBag:
                bool IsHaveGift = false;

                // Lights the other-category red dot when any gift bag or select gift bag stack in
                // OtherItemDict has a positive count.
                foreach (int dataStackId in Singleton<ItemManager>.Instance.OtherItemDict.Keys)
                {
                    data = Singleton<ItemManager>.Instance.OtherItemDict[dataStackId];
                    //检測條件
                    if (data.Count.Value > 0)
                    {
                        ItemType itemType = data.Item.UniformRefdata.ItemType;
                        if (itemType == ItemType.GiftBag || itemType ==  ItemType.SelectGiftBag) //禮包類型
                        {
                            IsHaveGift = true;
                            break;
                        }
                    }
                }
                categoryOhterRedpoint = IsHaveGift;
                CheckBackpackRedpoint();
                break;

        }
    }

    private void CheckBackpackRedpoint()
    {
        // Example: equipment dot true and other dot false make the overall dot true; it clears
        // only once both category dots are false.
        redpoint = categoryEquipRedpoint || categoryOhterRedpoint;
    }
}
