/*
 * Looks up the content, name, owned-count and icon controls of an item info window for the
 * building shop when its GUI is initialized. The lifecycle overrides only call the base class.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildShopItemInfoWin : UIBaseWindow {
    
    private Text txtContent;
    private Text txtName;
    private Text txtOwnNum;
    private Image imgItemIcon;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        // Paths are relative to the window root; Img_ItemIcon sits under Img_Item.
        txtContent = UGUITool.GetChildControl<Text>(gameObject, "Txt_Content");
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Txt_Name");
        txtOwnNum = UGUITool.GetChildControl<Text>(gameObject, "Txt_OwnNum");
        imgItemIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_Item/Img_ItemIcon");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
    }
}
