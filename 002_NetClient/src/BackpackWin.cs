/*
 * Shows the player's backpack, filtered by one of five category toggles. When a toggle turns on,
 * it closes the item popups and calls RefreshContent. RefreshContent asks BackpackManager for that
 * category's items and either hands them to the scroll view or shows the empty placeholder. The
 * capacity label appears only for the All category. Toggle and back-button listeners and the
 * manager's refresh and red-point events are attached in OnAfterOpen and detached in OnPreClose,
 * so each add must stay paired with its removal. While the window is open, home camera input is
 * switched off, and closing switches it back on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BackpackWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary> 背包数据滑动控件 </summary>
    private BackpackScrollRect backpackScrollRect;

    /// <summary> 空背包 </summary>
    private GameObject goBackpackEmpty;

    private Button btnBack;

    /// <summary> 容量 </summary>
    private Text txtCapacity;

    /// <summary> 全部 </summary>
    private Toggle togAll;

    /// <summary> 装备 </summary>
    private Toggle togEquipment;

    /// <summary> 符文 </summary>
    private Toggle togRune;

    /// <summary> 其它 </summary>
    private Toggle togOther;

    /// <summary> 英雄 </summary>
    private Toggle togHeroes;

    // 装备类别的红点
    private Image imgEquipRedpoint;
    // 其他类别的红点
    private Image imgOtherRedpoint;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        backpackScrollRect =
            UnityEngineExtends.GetChildControl<BackpackScrollRect>(this, "Go_Grid/Go_ItemSlot");

        goBackpackEmpty = transform.Find("Go_BackpackEmpty").gameObject;

        btnBack = UnityEngineExtends.GetChildControl<Button>(this, "Go_Back/Btn_Back");

        txtCapacity = UnityEngineExtends.GetChildControl<Text>(this, "Go_Grid/Txt_Capacity");
        togAll = UnityEngineExtends.GetChildControl<Toggle>(this, "Go_Toggle/Go_ToggleGroup/Tog_All");
        togEquipment = UnityEngineExtends.GetChildControl<Toggle>(this, "Go_Toggle/Go_ToggleGroup/Tog_Items");
        togRune = UnityEngineExtends.GetChildControl<Toggle>(this, "Go_Toggle/Go_ToggleGroup/Tog_Runic");
        togOther = UnityEngineExtends.GetChildControl<Toggle>(this, "Go_Toggle/Go_ToggleGroup/Tog_Supplies");
        togHeroes = UnityEngineExtends.GetChildControl<Toggle>(this, "Go_Toggle/Go_ToggleGroup/Tog_HeroShard");

        imgEquipRedpoint =
            UnityEngineExtends.GetChildControl<Image>(this, "Go_Toggle/Go_ToggleGroup/Tog_Items/Img_RedPoint");
        imgOtherRedpoint =
            UnityEngineExtends.GetChildControl<Image>(this, "Go_Toggle/Go_ToggleGroup/Tog_Supplies/Img_RedPoint");

        // Content is hidden here at setup and again in OnAfterClose, so a reopened window does not
        // show the previous category's items before InitInfo refreshes it.
        backpackScrollRect.HideContent();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Stops the home camera from taking input while the backpack is open; OnPreClose turns it
        // back on.
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        InitInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        togAll.onValueChanged.AddListener(TogAll_OnValueChanged);
        togEquipment.onValueChanged.AddListener(TogEquipment_OnValueChanged);
        togRune.onValueChanged.AddListener(TogRune_OnValueChanged);
        togOther.onValueChanged.AddListener(TogOther_OnValueChanged);
        togHeroes.onValueChanged.AddListener(TogHeroes_OnValueChanged);
        btnBack.onClick.AddListener(BtnBack_OnClick);

        // RefreshContent is also the manager's category-refresh handler, so a data change redraws
        // whatever category the manager passes, which need not match the toggle that is currently
        // on.
        Singleton<BackpackManager>.Instance.CategoryRefreshEvent += RefreshContent;
        Singleton<BackpackManager>.Instance.BackpackRedpointEvent += OnRedpointChange;

    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        togAll.onValueChanged.RemoveAllListeners();
        togEquipment.onValueChanged.RemoveAllListeners();
        togRune.onValueChanged.RemoveAllListeners();
        togOther.onValueChanged.RemoveAllListeners();
        togHeroes.onValueChanged.RemoveAllListeners();
        btnBack.onClick.RemoveAllListeners();
        CloseAuxiliaryWindow();
        Singleton<BackpackManager>.Instance.CategoryRefreshEvent -= RefreshContent;
        Singleton<BackpackManager>.Instance.BackpackRedpointEvent -= OnRedpointChange;
        // The camera singleton is checked for validity here before use, whereas OnPreOpen goes
        // straight to Instance.
        if (SingletonMonoBehaviour<HomeCameraMgr>.IsValid())
        {
            SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;
        }
    }

    protected override void OnAfterClose()
    {
        backpackScrollRect.HideContent();
        base.OnAfterClose();
    }

    /// <summary> Toggle OnValueChanged </summary>
    private void TogAll_OnValueChanged(bool _value)
    {
        // onValueChanged also fires with false on the toggle being switched off; acting only on
        // true gives one refresh per switch, made by the newly selected toggle.
        if (_value)
        {
            CloseAuxiliaryWindow();
            RefreshContent(BackpackManager.Category.All);
        }
    }

    /// <summary> 【装备】 Toggle OnValueChanged </summary>
    private void TogEquipment_OnValueChanged(bool _value)
    {
        if (_value)
        {
            CloseAuxiliaryWindow();
            RefreshContent(BackpackManager.Category.Equip);
        }
    }

    /// <summary> 【符文】 Toggle OnValueChanged </summary>
    private void TogRune_OnValueChanged(bool _value)
    {
        if (_value)
        {
            CloseAuxiliaryWindow();
            RefreshContent(BackpackManager.Category.Rune);
        }
    }

    /// <summary> 【其它】 Toggle OnValueChanged </summary>
    private void TogOther_OnValueChanged(bool _value)
    {
        if (_value)
        {
            CloseAuxiliaryWindow();
            RefreshContent(BackpackManager.Category.Other);
        }
    }

    /// <summary> 【英雄】 Toggle OnValueChanged </summary>
    private void TogHeroes_OnValueChanged(bool _value)
    {
        if (_value)
        {
            CloseAuxiliaryWindow();
            RefreshContent(BackpackManager.Category.Heroes);
        }
    }

    /// <summary> Btn_Back.onClick </summary>
    private void BtnBack_OnClick()
    {
        // Returns to the main screen: this window closes by its class name, then the resource and
        // main windows are opened.
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
        Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
    }

    /// <summary> 根据分类刷新界面 </summary>
    private void RefreshContent(BackpackManager.Category _category)
    {
        List<ItemStack> itemList = Singleton<BackpackManager>.Instance.GetItemListByCategory(_category);

        // A null list and an empty list are handled the same way: the placeholder shows, the grid
        // hides, and three of the item popups are closed.
        if (itemList == null || itemList.Count == 0)
        {
            goBackpackEmpty.SetActive(true);
            backpackScrollRect.gameObject.SetActive(false);
            Singleton<UIWindowController>.Instance.CloseWindow("BackpackEquipToolTipWin");
            Singleton<UIWindowController>.Instance.CloseWindow("CommonItemToolTipWin");
            Singleton<UIWindowController>.Instance.CloseWindow("SelectGiftBagWin");
        }
        else
        {
            goBackpackEmpty.SetActive(false);
            backpackScrollRect.gameObject.SetActive(true);
            backpackScrollRect.RefreshContent(itemList);
        }

        // For example, 37 stacks with a limit of 200 shows "37/200". The count comes from
        // ItemManager for all stacks, not from the filtered list, and other categories hide the
        // label.
        if (_category == BackpackManager.Category.All)
        {
            txtCapacity.gameObject.SetActive(true);
            txtCapacity.text = Singleton<ItemManager>.Instance.GetItemStackCount() // 数据层会自动同步道具容量
                               + "/" + Singleton<GeneralDefine>.Instance.ItemStackLimit;
        }
        else
        {
            txtCapacity.gameObject.SetActive(false);
        }
    }

    /// <summary> 关闭辅助的界面（切换Toggle时） </summary>
    private void CloseAuxiliaryWindow()
    {
        // Closes five named secondary windows, which includes the three that RefreshContent closes
        // when a category is empty.
        Singleton<UIWindowController>.Instance.CloseWindow("BackpackEquipToolTipWin");
        Singleton<UIWindowController>.Instance.CloseWindow("EquipCompoundWin");
        Singleton<UIWindowController>.Instance.CloseWindow("CommonItemToolTipWin");
        Singleton<UIWindowController>.Instance.CloseWindow("BackPackItemSaleWin");
        Singleton<UIWindowController>.Instance.CloseWindow("SelectGiftBagWin");
    }

    // 接口回调函数 初始界面信息
    private void InitInfo()
    {
        //  始终显示全部标签
        togAll.isOn = true;
        // Setting isOn on a toggle that is already on does not raise onValueChanged, and the
        // toggle listeners are only attached in OnAfterOpen, so the All list is refreshed
        // explicitly here.
        RefreshContent(BackpackManager.Category.All);
        // Red points start from the manager's current flags; later changes arrive through
        // OnRedpointChange.
        imgEquipRedpoint.gameObject.SetActive(Singleton<BackpackManager>.Instance.categoryEquipRedpoint);
        imgOtherRedpoint.gameObject.SetActive(Singleton<BackpackManager>.Instance.categoryOhterRedpoint);

    }

    // 触发背包红点
    private void OnRedpointChange()
    {
        imgEquipRedpoint.gameObject.SetActive(Singleton<BackpackManager>.Instance.categoryEquipRedpoint);
        imgOtherRedpoint.gameObject.SetActive(Singleton<BackpackManager>.Instance.categoryOhterRedpoint);

    }

    //ESC退出
    public bool OnEscapeClick()
    {
        // Escape is consumed only while the window is fully open; in any other state false reports
        // the key as not handled.
        if (windowState == WindowState.Opened)
        {
            BtnBack_OnClick();
            return true;
        }
        return false;
    }

}
