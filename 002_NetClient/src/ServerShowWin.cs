/*
 * Shows the currently selected server on the login screen and offers two actions, opening the
 * server list and starting the game. The name and state icon are drawn from
 * LoginMgr.selectedServer when the window opens and again whenever LoginMgr raises
 * SetSelectedServerEvent. That event is subscribed in OnPreOpen and removed in OnPreClose. The
 * choose button refreshes the server list and opens ServerSelectedWin with a ServerSelectedBiz
 * built from LoginMgr's lists, while the start button branches on how the player last logged in.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// ServerShowWin
/// </summary>
public class ServerShowWin : UIBaseWindow {


    #region Variable

    
    /// <summary>
    /// 服务器名字
    /// </summary>
    Text txtServerName;
    /// <summary>
    /// 服务器状态
    /// </summary>
    Image imgServerStatus;

    /// <summary>
    /// 选区按钮
    /// </summary>
    Button btnServerChoose;
    /// <summary>
    /// 开始游戏按钮
    /// </summary>
    Button btnStartGame;

    #endregion

    protected override void  OnInitGUI () {
        base.OnInitGUI();
        
        btnServerChoose = UGUITool.GetChildControl<Button>(gameObject, "Go_ChooseServer/Btn_ChooseServer");
        txtServerName = UGUITool.GetChildControl<Text>(gameObject, "Go_ChooseServer/Go_ServerInfo/Txt_ServerName");
        imgServerStatus = UGUITool.GetChildControl<Image>(gameObject, "Go_ChooseServer/Go_ServerInfo/Img_Status");
        btnStartGame = gameObject.GetChildControl<Button>("Btn_StartGame");
    }

    protected override void  OnPreOpen () {
        base.OnPreOpen();
        // Drawn before subscribing so the current selection shows even if no event fires while the
        // window is open.
        DrawServerInfo ();
        Singleton<LoginMgr>.Instance.SetSelectedServerEvent += DrawServerInfo;
    }

    protected override void AddSubscribe () {
        base.AddSubscribe ();
    }
    protected override void  OnAfterOpen () {
        base.OnAfterOpen();
        //注册界面组件事件(按钮)
        btnStartGame.onClick.AddListener (BtnStartGame_OnClick);
        // Both listeners are removed in OnPreClose, so each opening leaves one handler per button.
        btnServerChoose.onClick.AddListener(BtnServerChoose_OnClick);
    }

    protected override void  OnPreClose () {
        Singleton<LoginMgr>.Instance.SetSelectedServerEvent -= DrawServerInfo;
        btnStartGame.onClick.RemoveAllListeners();
        btnServerChoose.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    void BtnServerChoose_OnClick() {
        // Until LoginMgr reports that server info has arrived, the list is not opened and a wait
        // tip is shown instead.
        if (Singleton<LoginMgr>.Instance.IsAlreadyGetServerInfo ()) {
            Singleton<LoginMgr>.Instance.RefreshServerList (() => {
                // The biz is built only once RefreshServerList calls back, so ServerSelectedWin
                // sees the refreshed lists; that window casts its biz to ServerSelectedBiz in
                // AddSubscribe.
                ServerSelectedBiz biz = new ServerSelectedBiz (Singleton<LoginMgr>.Instance.allServerList, Singleton<LoginMgr>.Instance.recommendServerList, Singleton<LoginMgr>.Instance.recentServerList, Singleton<LoginMgr>.Instance.recentRoleServer);
                Singleton<UIWindowController>.Instance.OpenWindow ("ServerSelectedWin", biz, null);
            });
        } else {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200f, 1f);
        }
    }

    void BtnStartGame_OnClick () {
        switch(Singleton<LoginMgr>.Instance.historyLoginType) {
            // With no remembered login type, a Local login platform closes this window and goes
            // back to LoginWin, and any other platform asks the third-party SDK to log in again.
            case LoginType.None:
                if (Singleton<ThirdPlatformConfig>.Instance.GetLoginPlatformName () == ThirdPlatformManager.LoginPlatformName.Local) {
                    Singleton<UIWindowController>.Instance.CloseWindow("ServerShowWin", true);
                    Singleton<UIWindowController>.Instance.OpenWindow ("LoginWin", null, null);        
                } else {
                    Singleton<ThirdPlatformManager>.Instance.processSDKReLogin (1);
                }

                break;
            // A remembered Formal or Tourist login starts again directly with that same type.
            case LoginType.Formal:
                Singleton<LoginMgr>.Instance.StartLogin (LoginType.Formal, null);
                break;
            case LoginType.Tourist:
                Singleton<LoginMgr>.Instance.StartLogin (LoginType.Tourist, null);
                break;
        }
    }

    /// <summary>
    /// 刷新显示的服务器信息
    /// </summary>
    void DrawServerInfo () {
        ServerStateData selectedServer = Singleton<LoginMgr>.Instance.selectedServer;
        // An empty id leaves the previous name and icon in place.
        if (string.IsNullOrEmpty (selectedServer.id)) {
            return;
        }
        txtServerName.text = selectedServer.na;
        ServerState state = (ServerState)selectedServer.lo;
        switch (state) {
            case ServerState.None:
                imgServerStatus.gameObject.SetActive (false);
                break;
            case ServerState.Maintain:
                imgServerStatus.gameObject.SetActive (true);
                RefIcon.SetSprite(imgServerStatus, "ServerState_Maintain");
                break;
            case ServerState.Hot:
                imgServerStatus.gameObject.SetActive (true);
                RefIcon.SetSprite(imgServerStatus, "ServerState_Hot");
                break;
            case ServerState.New:
                imgServerStatus.gameObject.SetActive (true);
                RefIcon.SetSprite(imgServerStatus, "ServerState_New");
                break;
            case ServerState.Other:
                imgServerStatus.gameObject.SetActive (true);
                RefIcon.SetSprite(imgServerStatus, "ServerState_Other");
                break;
        }
    }
}
