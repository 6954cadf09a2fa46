/*
 * Login-flow window that finds its enter, server-select and return buttons, adds their handlers on
 * open and clears all their listeners before closing. The return button goes back to the login
 * window, and server select only shows a not-available tip. The static EnterGame closes this
 * window and starts the main stage.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnterGameWin : UIBaseWindow
{
    #region Componets
    Text txtCurServerInfo;
    Button btnEnterGame;
    Button btnServerSelect;
    Button btnReturn;
    Transform lightBackground;

    #endregion

    #region Override
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnServerSelect = UGUITool.GetChildControl<Button>(gameObject, "Go_SelectServer/Btn_ServerSelect");
        txtCurServerInfo = UGUITool.GetChildControl<Text>(gameObject, "Go_SelectServer/Btn_ServerSelect/Txt_Server");
        btnReturn = UGUITool.GetChildControl<Button>(gameObject, "Btn_Return");
        btnEnterGame = UGUITool.GetChildControl<Button>(gameObject, "Btn_EnterGame");

    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnEnterGame.onClick.AddListener(BtnEnterGame_OnClick);
        btnServerSelect.onClick.AddListener(BtnServerSeclect_OnClick);
        btnReturn.onClick.AddListener(BtnReturn_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        // RemoveAllListeners also drops any listener added elsewhere to these buttons, not only
        // the ones from OnAfterOpen.
        btnEnterGame.onClick.RemoveAllListeners();
        btnServerSelect.onClick.RemoveAllListeners();
        btnReturn.onClick.RemoveAllListeners();

    }
    #endregion

    #region Event
    void BtnEnterGame_OnClick()
    {
        if (CheckClientVersion()) { return; }
        if (CheckWifi()) { return; }
    }

    void BtnReturn_OnClick()
    {
        // Closes by the GameObject's name instead of a fixed string, then opens the login window.
        Singleton<UIWindowController>.Instance.CloseWindow(gameObject.name, true);
        Singleton<UIWindowController>.Instance.OpenWindow("LoginWin");
    }

    void BtnServerSeclect_OnClick()
    {
        GameMessage.TipsMessage(RefLanguage.GetLanguage("ChangeServerNotAvailable").Content, 200, 1);
    }

    bool CheckWifi()
    {
        return true;
    }

    bool CheckClientVersion()
    {
        return true;
    }
    #endregion

    /// <summary>
    /// Being static, it needs no window reference; it closes this window by its literal key and
    /// then enters the main stage with false and null arguments.
    /// </summary>
    public static void EnterGame()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("EnterGameWin", true);
        SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(false, null);

    }

}
