/*
 * Activation dialog for the selected spirit weapon: it binds its controls once, follows the
 * manager's current selection, and fills the chip and jewel cost labels from that weapon's
 * activation costs. The activate listener is attached on open and removed on close.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UniRx;

/// <summary>
/// FileName:UISpiritWeaponActionWin.cs
/// Features:Out the Spirit Weapon Activation
/// </summary>
public class SpiritWeaponActionWin : UIBaseWindow
{
    #region Field

    #region Attribute Defined
    private Text txtChipNum;    //Chip
    private Text txtJewelNum;   //Jewel
    private Button btnActivate;
    private Image imgChip;
    #endregion

    #endregion

    #region Common Method
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnActivate = UGUITool.GetChildControl<Button>(gameObject, "Btn_Activate");
        imgChip = UGUITool.GetChildControl<Image>(gameObject, "Go_Chip/Img_Chip");
        txtChipNum = UGUITool.GetChildControl<Text>(gameObject, "Go_Chip/Txt_ChipNum");
        txtJewelNum = UGUITool.GetChildControl<Text>(gameObject, "Go_Jewel/Txt_JewelNum");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Paired with RemoveAllListeners in OnPreClose so reopening does not stack handlers.
        btnActivate.onClick.AddListener(On_BtnActivate);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        subscribe.Add(
            Singleton<SpiritWeaponsMgr>.Instance.CurrentSpiritWeapons.Subscribe(
                x => { OnShowInfo(x); }));
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnActivate.onClick.RemoveAllListeners();
    }

    #endregion
    #region Custom Method
    private void OnShowInfo(ClientSpiritWeapons _Info)
    {
        if (_Info == null)
            return;

        // Entry 0 of ActivateCostValue is the chip cost, shown after a fixed 0 as the owned
        // amount.
        txtChipNum.text = string.Format("0/{0}", _Info.RefCraftEssence.ActivateCostValue[0]);
        // Entry 1 is the jewel cost, shown after the current diamond count; 120 diamonds and a
        // cost of 50 give 120/50.
        txtJewelNum.text = string.Format("{0}/{1}", Singleton<CurrencyMgr>.Instance.DiamondCount, _Info.RefCraftEssence.ActivateCostValue[1]);

    }
    private void On_BtnActivate()
    {

    }
    #endregion

}
