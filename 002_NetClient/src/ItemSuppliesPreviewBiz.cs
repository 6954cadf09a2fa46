/*
 * Keeps a sorted list of preview item ids and hands it out in groups of five for a paged preview.
 * totalGroup gives the page count, and TryGetGroup returns one page and records it as the current
 * group.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemSuppliesPreviewBiz : CatBizBase
{

    #region Fields

    protected List<int> itemList;
    private int m_CurrentGroup;
    readonly int countPerRow = 5;
    #endregion


    #region Custom Get,Set
    /// <summary>
    /// Example: null gives 0 groups. An empty list gives Clamp(-1)=0, 0/5+1 = 1 group. Five items
    /// give 4/5+1 = 1 group, and six give 5/5+1 = 2.
    /// </summary>
    public int totalGroup { get { return itemList != null ? (Mathf.Clamp(itemList.Count - 1, 0, int.MaxValue) / countPerRow + 1) : 0; } }

    public int currentGroup
    {
        get
        {
            return m_CurrentGroup;
        }

        protected set
        {
            m_CurrentGroup = value;
        }
    }
    #endregion


    #region Public Methods

    /// <summary>
    /// Keeps the caller's list itself, not a copy, so the in-place sort also reorders the list the
    /// caller holds.
    /// </summary>
    public ItemSuppliesPreviewBiz(List<int> _itemList)
    {
        currentGroup = 0;
        itemList = _itemList;

        Sort(ref itemList);
    }

    /// <summary>
    /// Returns a copy, so callers cannot change the stored order.
    /// </summary>
    public List<int> GetAllItem()
    {
        if (itemList == null)
        {
            return new List<int>();
        }
        return new List<int>(itemList);
    }

    public bool TryGetGroup(int _group, out List<int> _itemList)
    {
        _itemList = null;

        if (_group < 0 || _group >= totalGroup)
        {
            return false;
        }

        currentGroup = _group;
        _itemList = new List<int>();
        // The count is clamped for the last page. With 12 items, group 2 starts at 10 and takes
        // min(5, 2) = 2 ids. With an empty list, group 0 is valid and yields an empty page.
        _itemList.AddRange(itemList.GetRange(_group * countPerRow, Mathf.Clamp(countPerRow, 0, itemList.Count - _group * countPerRow)));

        return true;
    }

    #endregion Public Methods

    #region Protect Methods

    /// <summary>
    /// Sorts in place by the order field of each id's RefMaterialsPreview entry, lowest first.
    /// </summary>
    protected void Sort(ref List<int> _items)
    {
        if (_items != null)
        {
            _items.Sort((a, b) =>
            {
                var refa = RefMaterialsPreview.GetRefData(a);
                var refb = RefMaterialsPreview.GetRefData(b);
                return refa.order >= refb.order ? 1 : -1;
            });
        }
    }

    #endregion
}
