/*
 * Infinite scroll list of valuables built from the RefValuables table. RefreshList rebuilds the
 * whole item list with unlock states and splits it into three ordered windows: items scrolled past
 * (pre), items on the pooled rows (current), and items still ahead (rear). GetNextItem and
 * GetLastItem shift one item between these windows as rows recycle, and they keep the upable and
 * downable flags in step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ValuablesScorllRect : InfiniteScrollRect {
    private List<int> valuablesKey;  

    private List<ValuablesItem> valuablesItem = new List<ValuablesItem>();

    private List<ValuablesItem> prevaluablesItem = new List<ValuablesItem>();
    private List<ValuablesItem> currentvaluablesItem = new List<ValuablesItem>();
    private List<ValuablesItem> rearvaluablesItem = new List<ValuablesItem>();

    override protected void Start() {
        base.Start();
        content.gameObject.SetActive(true);
    }

    /// <summary>
    /// Each state depends on the previous entry's owned count. Unowned items are NotUnlock unless
    /// the previous entry was owned (or this is the first entry), in which case they are
    /// ReadyToUnlock. For example, owned counts 2, 0, 0 give Unlock, ReadyToUnlock, NotUnlock.
    /// </summary>
    void InitItem() {
        valuablesItem.Clear();
        var valuablesTroop = RefValuables.GetEnumerator();
        int index = 1;

        while (valuablesTroop.MoveNext()) {
            int haveNum = Singleton<ItemManager>.Instance.GetItemNum(valuablesTroop.Current.ID);
            ValuablesItemType type = haveNum < 1 ? ValuablesItemType.NotUnlock : ValuablesItemType.Unlock;
            if(index >= 1 && haveNum == 0) {
                type = ValuablesItemType.ReadyToUnlock;
            }
            ValuablesItem item = new ValuablesItem(valuablesTroop.Current, type);
            valuablesItem.Add(item);
            // The owned count is carried forward, and the next entry tests it with index >= 1.
            index = haveNum;
        }
    }

    public void RefreshList()
    {
        InitItem();

        ArrangePositionFromTop();

        prevaluablesItem.Clear();
        currentvaluablesItem.Clear();
        // The number of visible items is capped by the number of pooled rows; for example, 5 rows
        // and 12 items put 5 in current and 7 in rear.
        int _newInfiniteItemCount = Mathf.Min(infiniteItemList.Count, valuablesItem.Count);
        currentvaluablesItem.AddRange(valuablesItem.GetRange(0, _newInfiniteItemCount));
        rearvaluablesItem.Clear();
        if (valuablesItem.Count > infiniteItemList.Count) {
            rearvaluablesItem.AddRange(valuablesItem.GetRange(infiniteItemList.Count, valuablesItem.Count - infiniteItemList.Count));
        }

        // upable means more items wait below; downable means items have scrolled off the top.
        // Right after a refresh downable is always false.
        upable = rearvaluablesItem.Count > 0;
        downable = prevaluablesItem.Count > 0;

        // Reads the first pooled row's height, so at least one pooled row must exist.
        float _itemHeight = infiniteItemList[0].GetComponent<RectTransform>().sizeDelta.y;
        contentMinY = content.localPosition.y;
        // The scroll range is the total content height minus the viewport, floored at 0. For
        // example, 12 items of 100 in a 500-high view give a range of 700, and 3 items give 0.
        contentMaxY = contentMinY + Mathf.Clamp(_itemHeight * valuablesItem.Count - mRectTransform.rect.height, 0, float.MaxValue);
        
        for (int i = 0; i < infiniteItemList.Count; i++) {
            var _item = infiniteItemList[i] as ValuablesInfiniteItem;
            if (i < valuablesItem.Count) {
                _item.gameObject.SetActive(true);
                _item.InitInfo(valuablesItem[i]);
            } else {
                _item.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Moves the head of rear to the end of current, and the head of current to the end of pre. It
    /// returns that item, or a default one with null Data when rear is empty.
    /// </summary>
    public ValuablesItem GetNextItem() {
        var _itemValue = new ValuablesItem();
        if (rearvaluablesItem.Count > 0) {
            _itemValue = rearvaluablesItem[0];
            rearvaluablesItem.RemoveAt(0);
            currentvaluablesItem.Add(_itemValue);
            prevaluablesItem.Add(currentvaluablesItem[0]);
            currentvaluablesItem.RemoveAt(0);
        }
        upable = rearvaluablesItem.Count > 0;
        downable = prevaluablesItem.Count > 0;

        return _itemValue;
    }

    /// <summary>
    /// Mirror of GetNextItem: the tail of pre goes to the front of current, and the tail of current
    /// goes to the front of rear. It also returns a default item when pre is empty.
    /// </summary>
    public ValuablesItem GetLastItem() {
        var _itemValue = new ValuablesItem();
        if (prevaluablesItem.Count > 0) {
            _itemValue = prevaluablesItem[prevaluablesItem.Count - 1];
            prevaluablesItem.RemoveAt(prevaluablesItem.Count - 1);
            currentvaluablesItem.Insert(0, _itemValue);
            rearvaluablesItem.Insert(0, currentvaluablesItem[currentvaluablesItem.Count - 1]);
            currentvaluablesItem.RemoveAt(currentvaluablesItem.Count - 1);
        }
        upable = rearvaluablesItem.Count > 0;
        downable = prevaluablesItem.Count > 0;

        return _itemValue;
    }
}
