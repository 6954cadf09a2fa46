using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// One row of the backpack grid: up to four item cells (the ItemSlotCtrl children, in order) for
/// one ItemStackGroup. A cell follows its stack's count and selects its stack when clicked; the
/// row that holds the selected stack carries the list's selection mark and shows the stack in the
/// backpack's item panel (equipment in BackpackEquipToolTipWin, other items in
/// CommonItemToolTipWin, whose use and sell buttons act on it). A null group leaves the row empty.
/// </summary>
public class BackpackInfiniteItem : InfiniteItem
{
    private ItemSlotCtrl[] cells;
    private readonly List<IDisposable> subscribe = new List<IDisposable>();
    private BackpackScrollRect.ItemStackGroup group;
    private bool listening;

    protected override void Awake()
    {
        base.Awake();
        Bind();
    }

    private void Bind()
    {
        if (cells == null)
        {
            cells = GetComponentsInChildren<ItemSlotCtrl>(true);
        }
        if (!listening)
        {
            Singleton<BackpackManager>.Instance.ItemSelectedEvent += OnItemSelected;
            listening = true;
        }
    }

    public void Init(BackpackScrollRect.ItemStackGroup _group)
    {
        Bind();
        UGUITool.DisposeSubscribeList(subscribe);
        HideSelectedTip();
        group = _group;
        List<ItemStack> stacks = _group != null ? _group.itemStackList : null;
        for (int i = 0; i < cells.Length; i++)
        {
            ItemSlotCtrl cell = cells[i];
            if (stacks != null && i < stacks.Count)
            {
                ItemStack stack = stacks[i];
                cell.gameObject.SetActive(true);
                // The backpack shows the selected item in its own panel, so cells have no tooltip.
                subscribe.Add(stack.Count.Subscribe(count => cell.Init(stack.Item.UniformRefdata.ItemID, count).ShowToolTip(false)));
                cell.ItemEvent = reward => Singleton<BackpackManager>.Instance.SelectedItemStack = stack;
            }
            else
            {
                cell.ItemEvent = null;
                cell.gameObject.SetActive(false);
            }
        }
        OnItemSelected(Singleton<BackpackManager>.Instance.SelectedItemStack);
    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        Init(((BackpackScrollRect)scrollRect).GetNext());
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        Init(((BackpackScrollRect)scrollRect).GetLast());
    }

    /// <summary>
    /// Lets go of the stacks and stops following the selection.
    /// </summary>
    public void Dispose()
    {
        UGUITool.DisposeSubscribeList(subscribe);
        group = null;
        if (listening)
        {
            Singleton<BackpackManager>.Instance.ItemSelectedEvent -= OnItemSelected;
            listening = false;
        }
    }

    protected override void OnDestroy()
    {
        Dispose();
        base.OnDestroy();
    }

    /// <summary>
    /// The selection mark leaves with the stacks this row showed.
    /// </summary>
    private void HideSelectedTip()
    {
        BackpackScrollRect list = scrollRect as BackpackScrollRect;
        if (list != null && list.SelectedTip != null && list.SelectedTip.parent != null && list.SelectedTip.parent.IsChildOf(transform))
        {
            list.SelectedTip.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Puts the list's selection mark on this row's cell of the selected stack.
    /// </summary>
    private void OnItemSelected(ItemStack _stack)
    {
        BackpackScrollRect list = scrollRect as BackpackScrollRect;
        if (list == null || list.SelectedTip == null || group == null || group.itemStackList == null || cells == null)
        {
            return;
        }
        int index = group.itemStackList.IndexOf(_stack);
        if (index < 0 || index >= cells.Length)
        {
            HideSelectedTip();
        }
        else
        {
            UGUITool.SwitchParent(cells[index].transform, list.SelectedTip);
            list.SelectedTip.gameObject.SetActive(true);
            ShowItemPanel(_stack);
        }
    }

    /// <summary>
    /// The panel beside the grid shows the selected stack: the equipment panel reads
    /// ItemManager.CurShowEquip, the item panel ItemManager.CurCommonItem.
    /// </summary>
    private static void ShowItemPanel(ItemStack _stack)
    {
        HeroEquip equip = _stack as HeroEquip;
        if (equip != null)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("CommonItemToolTipWin", false);
            Singleton<ItemManager>.Instance.CurShowEquip.Value = equip;
            Singleton<UIWindowController>.Instance.OpenWindow("BackpackEquipToolTipWin");
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow("BackpackEquipToolTipWin", false);
            Singleton<ItemManager>.Instance.DoShowAnConmmonItem(_stack);
            Singleton<UIWindowController>.Instance.OpenWindow("CommonItemToolTipWin");
        }
    }
}
