/*
 * Shows a snapshot of vigor, energy, gold and diamonds, and closes through its button or Escape.
 * AddSubscribe reads the values once, and nothing here updates them while the window stays open.
 * The close listener is added in OnAfterOpen and removed in OnPreClose.
 */
using UnityEngine;
using UniRx;
using UnityEngine.UI;

/// <summary>
/// Remark:资源信息拿出的详细信息界面
/// </summary>
public class ResourceDetailsWin : UIBaseWindow, IEscapeClickHandler {
    #region 成员变量

    private Text txtVigor;
    private Text txtEnergy;
    private Text txtGold;
    private Text txtDiamond;
    private Button btnCloseDetails;

    #endregion

    protected override void OnInitGUI() {
        base.OnInitGUI();
        txtVigor = gameObject.GetChildControl<Text>("Go_ResourcesDetails/Go_ResourcesList/Go_Vigor/Txt_Num");
        txtEnergy = gameObject.GetChildControl<Text>("Go_ResourcesDetails/Go_ResourcesList/Go_Energy/Txt_Num");
        txtGold = gameObject.GetChildControl<Text>("Go_ResourcesDetails/Go_ResourcesList/Go_Gold/Txt_Num");
        txtDiamond = gameObject.GetChildControl<Text>("Go_ResourcesDetails/Go_ResourcesList/Go_Diamond/Txt_Num");
        btnCloseDetails = gameObject.GetChildControl<Button>("Go_ResourcesDetails/Btn_Close");
    }

    protected override void OnPreOpen() {
        base.OnPreOpen();
    }


    protected override void AddSubscribe() {
        base.AddSubscribe();
        // The caps come from the RefPlayerExp row for the current team level. Vigor and energy
        // read as current/max, such as 40/120, while gold and diamonds show the bare amount.
        RefPlayerExp item = RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value);
        txtVigor.text = StringUtil.StringBuild(Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Vigour), "/", item.VigourMax);
        txtEnergy.text = StringUtil.StringBuild(Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Energy), "/" ,item.energyMax);
        txtGold.text = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold).ToString();
        txtDiamond.text = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond).ToString();
    }

    protected override void OnAfterOpen() {
        base.OnAfterOpen();
        btnCloseDetails.onClick.AddListener(BtnCloseDetails_OnClick);
    }

    protected override void OnPreClose() {
        // Clearing the listeners here matters because OnAfterOpen adds a handler on every open;
        // without this, reopening would stack duplicate close handlers.
        btnCloseDetails.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    protected override void OnAfterClose() {
        base.OnAfterClose();
    }

    /// <summary>
    /// 点击关闭界面
    /// </summary>
    private void BtnCloseDetails_OnClick() {
        //关闭界面
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
    }


    /// <summary>
    /// 按下Esc按键时调用
    /// </summary>
    public bool OnEscapeClick() {
        // Only an opened window consumes Escape and closes; in any other state it returns false.
        if (this.windowState == WindowState.Opened) {
            BtnCloseDetails_OnClick();
            return true;
        }
        return false;
    }
}
