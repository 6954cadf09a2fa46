/*
 * Holds the player's current picks for two combine flows, a list of equipment and nine material
 * slots, and sends them to ItemManager. UI code fills the picks through the select and cancel
 * methods and checks them with the count and cost queries. It then calls CompoundEquip or
 * CompoundMaterials. On a successful reply the matching picks are cleared and the caller's
 * callback runs with true. The public events hold no logic of their own and are raised from the
 * matching Event methods at the end of the class.
 */
using System;
using System.Collections.Generic;

public class CombineBiz : CatBizBase
{
    public event Combine SelectSetEquip;
    public event Combine CancelSetEquip;
    public event Combine RefeshAll;
    public event Combine RefeshMaterialsAll;
    public List<HeroEquip> CurEquipList;
    public List<ItemStack> CurMaterials;
    /// <summary>
    /// Set by the UI; GetChooseNum reads it to decide how much of a stack one pick takes.
    /// </summary>
    public ChooseNumType chooseNumType;

    /// <summary>
    /// Each field holds the caller's callback for the latest request of its kind, so a second
    /// request sent before the reply replaces the first callback.
    /// </summary>
    private System.Action<bool> compoundEquipCallBack;
    private System.Action<bool> compoundMaterialsCallBack;

    public CombineBiz()
    {
        CurEquipList = new List<HeroEquip>();
        // Nine fixed slots, addressed by a material item's index. Clearing sets entries to null
        // rather than removing them, so the count stays at nine and the indexes stay valid.
        CurMaterials = new List<ItemStack>() { null,null,null,null,null,null,null,null,null };
    }

    /// <summary>
    /// For a stack of 23, ChooseOne gives 1, ChooseTen gives 10 and ChooseAll gives 23. For a stack
    /// of 7, ChooseTen gives 7. Any other mode value leaves 0.
    /// </summary>
    public int GetChooseNum(ItemStack _item)
    {
        var chooseNum = 0;
        switch (chooseNumType)
        {
            case ChooseNumType.ChooseOne:
                chooseNum = 1;
                break;
            case ChooseNumType.ChooseTen:
                chooseNum = _item.Count.Value < 10 ? _item.Count.Value : 10; 
                break;
            case ChooseNumType.ChooseAll:
                chooseNum = _item.Count.Value;
                break;
        }
        return chooseNum;
    }

    public void CleanCurMaterials()
    {
        for (int i = 0; i < CurMaterials.Count; i++)
        {
            CurMaterials[i] = null;
        }
    }

    /// <summary>
    /// Sums item counts over filled slots, while GetMaterialsCount below counts the filled slots
    /// themselves; slots holding 4 and 6 give 10 here and 2 there.
    /// </summary>
    public int MaterialsItemCount()
    {
        int count = 0;
        for (int i = 0; i < CurMaterials.Count; i++)
        {
            if (CurMaterials[i] != null)
            {
                count+=CurMaterials[i].Count.Value;
            }
        }
        return count;
    }
    public int GetMaterialsCount()
    {
        int count = 0;
        for (int i = 0; i < CurMaterials.Count; i++)
        {
            if (CurMaterials[i] != null)
            {
                count+=1;
            }
        }
        return count;
    }
    
    
    /// <summary>
    /// The smelt cost comes from the quality of the first picked equipment only, and the result is
    /// false when nothing is picked.
    /// </summary>
    public bool IsCostEnough()
    {
        if (CurEquipList.Count==0)
        {
            return false;
        }
        if (Singleton<CurrencyMgr>.Instance.GoldCount.Value<RefEquipSmeltSet.GetRefData(CurEquipList[0].Item.UniformRefdata.Quality).cost)
        {
            return false;
        }
        return true;
    }

    public void CompoundEquip(System.Action<bool> _callBack)
    {
        compoundEquipCallBack = _callBack;
        // The private handler is passed instead of the caller's callback, so the picked list is
        // cleared before the caller hears of success.
        Singleton<ItemManager>.Instance.CompoundEquip(CurEquipList, CompoundEquipCallBack);
    }

    public void CompoundMaterials(List<ItemStack> _materialList, System.Action<bool> _callBack)
    {
        // Only whole groups of five are submitted. The remainder is taken off the slots, starting
        // from the last slot, and handed back to the stack in _materialList with the same ItemID.
        // With 13 items where the last two filled slots hold 4 and then 2, the remainder is 3. The
        // last slot gives 2 and is emptied, the one before it drops from 4 to 3, and 2 and then 1
        // are added back.
        var currentNum = this.MaterialsItemCount() % 5;
        for (int i = this.CurMaterials.Count - 1; i >= 0; i--)
        {
            if (CurMaterials[i] != null && currentNum != 0)
            {
                var itemId = CurMaterials[i].Item.UniformRefdata.ItemID;
                var neededBefore = currentNum;
                if (CurMaterials[i].Count.Value > currentNum)
                {
                    CurMaterials[i].Count.Value -= currentNum;
                    currentNum = 0;
                }
                else
                {
                    currentNum -= CurMaterials[i].Count.Value;
                    CurMaterials[i] = null;
                }
                // Only the first entry with the same ItemID is credited; if none matches, the
                // removed amount is added nowhere.
                for (int j = 0; j < _materialList.Count; j++)
                {
                    if (_materialList[j].Item.UniformRefdata.ItemID == itemId)
                    {
                        // neededBefore − currentNum is how many were taken from this slot: all 3 if the
                        // slot had more, or the whole slot count if it emptied.
                        _materialList[j].Count.Value += neededBefore - currentNum;
                        break;
                    }
                }
            }
        }

        compoundMaterialsCallBack = _callBack;
        Singleton<ItemManager>.Instance.CompoundMaterials(CurMaterials,CompoundMaterialsCallBack);
    }

    /// <summary>
    /// On failure the slots are kept and the caller's callback is not invoked; on success the
    /// callback always gets true.
    /// </summary>
    private void CompoundMaterialsCallBack(bool _isOK)
    {
        if (_isOK)
        {
            CleanCurMaterials();
            if (compoundMaterialsCallBack!=null)
            {
                compoundMaterialsCallBack(true);
            }
        }
    }

    private void CompoundEquipCallBack(bool _isOK)
    {
        if (_isOK)
        {
            CurEquipList.Clear();
            if (compoundEquipCallBack!=null)
            {
                compoundEquipCallBack(true);
            }
        }
    }

    public void SelectAdd(HeroEquip _item)
    {
        if (CurEquipList.Contains(_item))
        {
            return;
        }
        else
        {
            CurEquipList.Add(_item);
        }
    }

    public void SelectMaterialsAdd(Go_MaterialItem _item)
    {
        // _item.index must be in the range 0 to 8, and a slot that is already filled is
        // overwritten.
        CurMaterials[_item.index] = _item.Euqip.Value;
    }

    public void CancelSelect(HeroEquip _item)
    {
        if (CurEquipList.Contains(_item))
        {
            CurEquipList.Remove(_item);
        }
    }

    public void CancelMaterialsSelect(Go_MaterialItem _item)
    {
        CurMaterials[_item.index] = null;
    }

    public bool IsInSelect(HeroEquip _item)
    {
        return CurEquipList.Contains(_item);
    }

    /// <summary>
    /// Matches by ItemID, so a different stack of the same item also counts as selected.
    /// </summary>
    public bool IsInMaterialsSelect(ItemStack _item)
    {
        for (int i = 0; i < CurMaterials.Count; i++)
        {
            if (CurMaterials[i]!=null&&CurMaterials[i].Item.UniformRefdata.ItemID == _item.Item.UniformRefdata.ItemID)
            {
                return true;
            }
        }
        return false;
    }

    public void RefeshAllEvent()
    {
        if (RefeshAll!=null)
        {
            // The delegate takes an ItemStack, and full refreshes pass null for it.
            RefeshAll(null);
        }
    }

    public void RefeshMaterialsAllEvent()
    {
        if (RefeshMaterialsAll!=null)
        {
            RefeshMaterialsAll(null);
        }
    }

    public void SelectSetEquipEvent(ItemStack _item)
    {
        if (SelectSetEquip!=null)
        {
            SelectSetEquip(_item);
        }
    }

    public void CancelSetEquipEvent(ItemStack _item)
    {
        if (CancelSetEquip!=null)
        {
            CancelSetEquip(_item);
        }
    }

    public delegate void Combine(ItemStack _item);
}
