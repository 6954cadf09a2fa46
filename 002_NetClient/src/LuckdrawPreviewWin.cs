/*
 * Adds gold and diamond toggles to the inherited item preview window so it can switch between two
 * preview lists. AddSubscribe casts windowBiz to LuckDrawPreviewBiz and sets the toggles from its
 * previewType. Listeners are attached in OnAfterOpen and all removed in OnPreClose, so reopening
 * does not stack them.
 */
using UnityEngine;
using UnityEngine.UI;

public class LuckdrawPreviewWin : ItemSuppliesPreviewWin
{
    private Toggle togGold;
    private Toggle togDiamond;
    private LuckDrawPreviewBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        togGold = this.GetChildControl<Toggle>("Go_ToggleGroup/Toggle1");
        togDiamond = this.GetChildControl<Toggle>("Go_ToggleGroup/Toggle2");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as LuckDrawPreviewBiz;
        InitWindowInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        togGold.onValueChanged.AddListener(TogGold_OnValueChange);
        togDiamond.onValueChanged.AddListener(TogDiamond_OnValueChange);
    }

    protected override void OnPreClose()
    {
        togGold.onValueChanged.RemoveAllListeners();
        togDiamond.onValueChanged.RemoveAllListeners();
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    void TogGold_OnValueChange(bool _value)
    {
        // False is ignored, so the toggle being switched off does nothing and each switch calls
        // SwitchPreviewContent and ShowItems once.
        if (_value)
        {
            biz.SwitchPreviewContent(LuckDrawPreviewBiz.PreviewType.Gold);
            ShowItems();
        }
    }

    void TogDiamond_OnValueChange(bool _value)
    {
        if (_value)
        {
            biz.SwitchPreviewContent(LuckDrawPreviewBiz.PreviewType.Diamond);
            ShowItems();
        }
    }

    void InitWindowInfo()
    {
        // If previewType is neither Gold nor Diamond, both toggles end up off.
        togDiamond.isOn = biz.previewType == LuckDrawPreviewBiz.PreviewType.Diamond;
        togGold.isOn = biz.previewType == LuckDrawPreviewBiz.PreviewType.Gold;
    }
}
