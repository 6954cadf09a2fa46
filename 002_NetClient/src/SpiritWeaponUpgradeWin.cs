/*
 * Upgrade dialog for a spirit weapon that, as shown, only binds its controls: name, chip and gold
 * labels under the expend-info group, plus an experience slider and chip image under the window
 * root. Its lifecycle hooks just defer to UIBaseWindow.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// FileName:UISpiritWeaponUpgradeWin.cs
/// Features:Out the Spirit Weapon Upgrade
/// </summary>
public class SpiritWeaponUpgradeWin : UIBaseWindow
{
    #region Field

    #region Attribute Defined
    private GameObject goSWExpendInfo;  //Spirit Weapons Expend Info
    private GameObject goSWAttributeInfo;   //Spirit Weapons Attribute Info
    private Text txtSWName;     //Spirit Weapons Name
    private Text txtChipNum;    //Chip
    private Text txtGlodNum;    //Gold
    private Slider sliderExperience;    //Experience
    private Image imgChip;
    private Button btnUpgrade;
    #endregion

    #endregion

    #region Common Method
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goSWExpendInfo = transform.Find("Go_SWExpendInfo").gameObject;
        goSWAttributeInfo = transform.Find("Go_SWAttributeInfo").gameObject;
        // These three paths resolve relative to Go_SWExpendInfo, so that node must be found first.
        txtSWName = UGUITool.GetChildControl<Text>(goSWExpendInfo, "Txt_SWName");
        txtChipNum = UGUITool.GetChildControl<Text>(goSWExpendInfo, "Img_Chip/Txt_ChipNum");
        txtGlodNum = UGUITool.GetChildControl<Text>(goSWExpendInfo, "Img_Glod/Txt_GlodNum");
        // Unlike the labels above, the slider and chip image are looked up from the window root.
        sliderExperience = UGUITool.GetChildControl<Slider>(gameObject, "Slider_Experience");
        imgChip = UGUITool.GetChildControl<Image>(gameObject, "Img_Chip");
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
    }
    protected override void OnPreClose()
    {
        base.OnPreClose();
    }
    #endregion

}
