/*
 * Shows a secretary reminder whose text comes from biz.secretaryRemindEvent. The Go button runs
 * the event, marks it over and closes the window. The biz reference and texts are set in
 * AddSubscribe. The Go listener is added in OnAfterOpen and removed in OnPreClose, so clicks are
 * only handled while the window is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class SecretaryRemindWin : UIBaseWindow, IEscapeClickHandler
{
    private Text txtPlayerName;
    private Text txtDescription;

    private Button btnGo;

    private SecretaryRemindBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        txtPlayerName = this.GetChildControl<Text>("Go_SecretaryRemind/Go_Info/Go_TopName/Txt_Name");
        txtDescription = this.GetChildControl<Text>("Go_SecretaryRemind/Go_Info/Go_Content/Txt_Info");

        btnGo = this.GetChildControl<Button>("Go_SecretaryRemind/Btn_Go");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as SecretaryRemindBiz;
        InitWindowInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnGo.onClick.AddListener(BtnGoto_OnClick);
    }

    protected override void OnPreClose()
    {
        btnGo.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    #region Button Event

    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
    }

    private void BtnGoto_OnClick()
    {
        // Runs the event before marking it over, then closes the window using this class's name as
        // the window key.
        biz.GotosecretaryRemindEvent(biz.secretaryRemindEvent);
        biz.SetsecretaryRemindEventOver(biz.secretaryRemindEvent);
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
    }

    #endregion

    #region Def Function

    private void InitWindowInfo()
    {
        // The event value is cast to int to find its RefSecretaryRemind row, whose des key gives
        // the localized description. The title inserts the team name into a localized format.
        RefSecretaryRemind refData = RefSecretaryRemind.GetRefData((int)biz.secretaryRemindEvent);
        txtPlayerName.text = GameMessage.GetLang("Win_SecretaryRemind_01",Singleton<CharacterMgr>.Instance.TeamName.Value);
        txtDescription.text = GameMessage.GetLang(refData.des);

    }

    #endregion

    /// <summary>
    /// Escape closes the window only when it is in the Opened state and then returns true to report
    /// the key handled. In any other state it returns false.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }
}
