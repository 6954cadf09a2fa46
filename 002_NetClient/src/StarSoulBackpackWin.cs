/*
 * Shows the star-soul backpack, switching between a list of all sets and an item list filtered by
 * either a selected set or a selected body slot. The StarSoulBiz holds the shared state: the
 * filter mode, the selected set and the selected position. Its events trigger redraws: position
 * and set changes, equip, unequip and upgrade. Each Show method turns on its own panels and turns
 * off the others, then refreshes the matching scroll list. Six nested PositionButton helpers drive
 * and mirror the selected position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StarSoulBackpackWin : UIBaseWindow, IEscapeClickHandler
{
    private Toggle togSet;                                                      // 套装选项卡
    private Toggle togPosition;                                                 // 部位选项卡
    private GameObject goPositionButtons;                                       // 部位选择按钮
    private GameObject goSetDescription;                                        // 套装描述
    private Text txtSetDescription;                                             // 套装描述文本
    private StarSoulSetScrollRect setScrollRect;                                // 星魂套装列表
    private StarSoulGroupScrollRect itemScrollRect;                             // 星魂道具列表

    private StarSoulBiz biz;
    /// <summary>
    /// One helper per body slot, Btn_1 to Btn_6 under the position panel; they get the 1-based
    /// positions 1 to 6.
    /// </summary>
    private PositionButton[] positionButtonSet = new PositionButton[6];

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        togSet = gameObject.GetChildControl<Toggle>("Go_StarSoulBackpack/Go_ToggleList/Tog_Type");
        togPosition = gameObject.GetChildControl<Toggle>("Go_StarSoulBackpack/Go_ToggleList/Tog_Position");
        goPositionButtons = transform.Find("Go_StarSoulBackpack/Go_StarSoulPosition").gameObject;
        for(int i=0;i<positionButtonSet.Length;++i)
        {
            positionButtonSet[i] = new PositionButton();
            positionButtonSet[i].BindController(goPositionButtons.transform.Find(StringUtil.StringBuild("Btn_", i + 1)).gameObject);
        }
        goSetDescription = transform.Find("Go_StarSoulBackpack/Go_SetDescription").gameObject;
        txtSetDescription = gameObject.GetChildControl<Text>("Go_StarSoulBackpack/Go_SetDescription/Txt_Description");
        setScrollRect = gameObject.GetChildControl<StarSoulSetScrollRect>("Go_StarSoulBackpack/Go_SetScrollRect");
        itemScrollRect = gameObject.GetChildControl<StarSoulGroupScrollRect>("Go_StarSoulBackpack/Go_ItemScrollRect");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The biz is taken and the default Set view drawn here; the listeners and position buttons
        // that also use biz are set up later, in OnAfterOpen.
        biz = this.windowBiz as StarSoulBiz;
        InitWindowInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        togSet.onValueChanged.AddListener(TogSet_OnClick);
        togPosition.onValueChanged.AddListener(TogPosition_OnClick);
        // Each += here is matched by a -= in OnPreClose, so reopening does not add a second
        // handler.
        biz.selectedStarSoulSlotEevent += OnSelectedPositionChange;
        biz.selectedStarSoulSetEvent += OnSelectedSetChange;
        biz.putonStarSoulEvent += OnPutonOrPutoffStarSoul;
        biz.putoffStarSoulEvent += OnPutonOrPutoffStarSoul;
        biz.upgradeStarSoulEvent += OnUpgradeStarSoul;
        for(int i=0;i<positionButtonSet.Length;++i)
        {
            positionButtonSet[i].Init(biz, i + 1);
        }
    }

    protected override void OnPreClose()
    {
        togSet.onValueChanged.RemoveAllListeners();
        togPosition.onValueChanged.RemoveAllListeners();
        biz.selectedStarSoulSlotEevent -= OnSelectedPositionChange;
        biz.selectedStarSoulSetEvent -= OnSelectedSetChange;
        biz.putonStarSoulEvent -= OnPutonOrPutoffStarSoul;
        biz.putoffStarSoulEvent -= OnPutonOrPutoffStarSoul;
        biz.upgradeStarSoulEvent -= OnUpgradeStarSoul;
        // Dispose detaches each button's own biz subscription and click listeners before the base
        // close runs.
        for (int i = 0; i < positionButtonSet.Length; ++i)
        {
            positionButtonSet[i].Dispose();
        }
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    void BtnBack_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
    }

    /// <summary>
    /// 点击套装选项卡
    /// </summary>
    /// <param name="_value"></param>
    void TogSet_OnClick(bool _value)
    {
        // Toggle callbacks also fire with false for the tab being switched off; only the tab
        // turning on acts.
        if (_value == false)
            return;
        biz.filetrateType = StarSoulBiz.FiltrateType.Set;
        // Set 0 is the state that shows the full set list rather than one set's items.
        biz.currentSelectedSet = 0;
        ShowStarSoulSet();

    }

    /// <summary>
    /// 点击部位选项卡
    /// </summary>
    /// <param name="_value"></param>
    void TogPosition_OnClick(bool _value)
    {
        if (_value == false)
            return;
        biz.filetrateType = StarSoulBiz.FiltrateType.Position;
        // Switching to the Position tab always starts at position 1, then draws that position's
        // items.
        biz.SelectStarSoulPosition(1);
        ShowStarSoulItemGroupByPosition();
    }

    /// <summary>
    /// 初始化界面信息
    /// </summary>
    void InitWindowInfo()
    {
        // Resets the tab, the selected set and the mode directly, then draws the set list.
        togSet.isOn = true;
        this.biz.currentSelectedSet = 0;
        this.biz.filetrateType = StarSoulBiz.FiltrateType.Set;
        ShowStarSoulSet();
    }

    /// <summary>
    /// 当选择星魂部位发生了变化
    /// </summary>
    /// <param name="_index"></param>
    void OnSelectedPositionChange(int _index)
    {
        // Redraws using whichever filter is active, so in Set mode a position change refreshes the
        // set's items instead.
        switch(biz.filetrateType)
        {
            case StarSoulBiz.FiltrateType.Position:
                ShowStarSoulItemGroupByPosition();
                break;
            case StarSoulBiz.FiltrateType.Set:
                ShowStarSoulItemGroupBySet();
                break;
        }
    }

    /// <summary>
    /// 当选择套装id发生了变化
    /// </summary>
    /// <param name="_setId"></param>
    void OnSelectedSetChange(int _setId)
    {
        // Set changes are ignored outside Set mode.
        if (biz.filetrateType != StarSoulBiz.FiltrateType.Set)
            return;
        ShowStarSoulItemGroupBySet();
    }

    /// <summary>
    /// 根据当前选择的部位，刷新星魂道具列表
    /// </summary>
    void ShowStarSoulItemGroupByPosition()
    {
        List<int> _instanceIds = null;
        // Views change only when the biz returns a list for the position; otherwise the screen is
        // left as it was.
        if (biz.TryGetStarSoulSetByPosition(biz.currentSelectedPosition, out _instanceIds))
        {
            // The set list is cleared with HideContent before being deactivated, and only if it is
            // currently showing.
            if (setScrollRect.gameObject.activeInHierarchy)
            {
                setScrollRect.HideContent();
                setScrollRect.gameObject.SetActive(false);
            }
            goPositionButtons.SetActive(true);
            goSetDescription.SetActive(false);
            itemScrollRect.gameObject.SetActive(true);
            itemScrollRect.RefreshContent(biz, _instanceIds);
        }
    }

    /// <summary>
    /// 根据当前选择的套装，刷新星魂道具列表
    /// </summary>
    void ShowStarSoulItemGroupBySet()
    {
        List<int> _instanceIds = null;
        if (biz.TryGetStarSoulSetBySet(biz.currentSelectedSet, out _instanceIds))
        {
            if (setScrollRect.gameObject.activeInHierarchy)
            {
                setScrollRect.HideContent();
                setScrollRect.gameObject.SetActive(false);
            }
            goPositionButtons.SetActive(false);
            goSetDescription.SetActive(true);
            // The description shows the localized SuitName of the selected set's skill data.
            var refData = RefStarSoulSkill.GetRefData(biz.currentSelectedSet);
            txtSetDescription.text = GameMessage.GetLang(refData.SuitName);
            itemScrollRect.gameObject.SetActive(true);
            itemScrollRect.RefreshContent(biz, _instanceIds);
        }
    }

    /// <summary>
    /// 显示星魂套装列表
    /// </summary>
    void ShowStarSoulSet()
    {
        List<int> _allSet = RefStarSoulSkill.GetAllStarSoulSet();
        // Mirror of the item views: the item list is cleared and hidden, and both the position
        // panel and the description are hidden.
        if (itemScrollRect.gameObject.activeInHierarchy)
        {
            itemScrollRect.HideContent();
            itemScrollRect.gameObject.SetActive(false);
        }
        goPositionButtons.SetActive(false);
        goSetDescription.SetActive(false);
        setScrollRect.gameObject.SetActive(true);
        setScrollRect.RefreshContent(biz,_allSet);
    }

    void OnPutonOrPutoffStarSoul(int _instanceId)
    {
        // Equip changes only redraw when the item list is visible; the set-list view is not
        // refreshed here.
        if (itemScrollRect.gameObject.activeInHierarchy)
        {
            switch (biz.filetrateType)
            {
                case StarSoulBiz.FiltrateType.Position:
                    ShowStarSoulItemGroupByPosition();
                    break;
                case StarSoulBiz.FiltrateType.Set:
                    ShowStarSoulItemGroupBySet();
                    break;
            }
        }
    }

    void OnUpgradeStarSoul(int _instanceId)
    {
        // Upgrades use the same visibility check and mode switch as equip changes.
        if (itemScrollRect.gameObject.activeInHierarchy)
        {
            switch (biz.filetrateType)
            {
                case StarSoulBiz.FiltrateType.Position:
                    ShowStarSoulItemGroupByPosition();
                    break;
                case StarSoulBiz.FiltrateType.Set:
                    ShowStarSoulItemGroupBySet();
                    break;
            }
        }
    }

    public bool OnEscapeClick()
    {
        // Escape only closes the window when it is fully opened, and true is returned so the key
        // is treated as handled.
        if (windowState == WindowState.Opened)
        {
            BtnBack_OnClick();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Wraps one position button: BindController caches its Button and Checkmark image once, Init
    /// attaches it to a biz with its position, and Dispose detaches it.
    /// </summary>
    class PositionButton
    {
        GameObject parent;
        int index;
        Button button;
        Image checkMask;
        StarSoulBiz biz;
        public void BindController(GameObject _parent)
        {
            parent = _parent;
            button = parent.GetComponent<Button>();
            checkMask = parent.GetChildControl<Image>("Checkmark");
        }
        public void Init(StarSoulBiz _biz,int _index)
        {
            biz = _biz;
            index = _index;
            // Removing before adding keeps a single subscription even if Init runs twice without
            // Dispose.
            biz.selectedStarSoulSlotEevent -= OnSelectedPositionChange;
            biz.selectedStarSoulSlotEevent += OnSelectedPositionChange;
            button.onClick.AddListener(OnPositionButtonClick);
        }
        public void Dispose()
        {
            biz.selectedStarSoulSlotEevent -= OnSelectedPositionChange;
            button.onClick.RemoveAllListeners();
        }
        void OnSelectedPositionChange(int _index)
        {
            // Each button compares the selected position with its own, so only the matching
            // button's checkmark is shown.
            checkMask.gameObject.SetActive(index == _index);
        }
        void OnPositionButtonClick()
        {
            // Clicking only asks the biz to select this position; the checkmarks and lists update
            // through the biz's selection event.
            biz.SelectStarSoulPosition(index);
        }
    }
}
