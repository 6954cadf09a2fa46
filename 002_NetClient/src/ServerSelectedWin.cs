/*
 * Builds the server-selection window: a column of group toggles (recent-login, recommended, and
 * one per server group) and a fixed grid of ten server slots that lists whichever group is chosen.
 * AddSubscribe takes the ServerSelectedBiz handed to the window and runs InitWinInfo. InitWinInfo
 * shows or hides the two special toggles, creates or trims the per-group toggles, draws an initial
 * server list and turns on a default toggle. Toggle callbacks redraw the slots from the biz. The
 * current-selection header follows LoginMgr's SetSelectedServerEvent only between OnAfterOpen and
 * OnPreClose.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public partial class ServerSelectedWin : UIBaseWindow, IEscapeClickHandler {

    #region Variable
    GameObject goServerGroupTogList;
    ToggleGroup togGroup;
    ServerGroupTogCtrl recentRoleServerGroup;
    ServerGroupTogCtrl recommendServerGroup;
    /// <summary>
    /// Per-group toggles, reused across openings; entry i shows group ServerGroupCount - (i + 1),
    /// so the list runs from the last group down to group 0.
    /// </summary>
    List<ServerGroupTogCtrl> serverGroupTogList;

    GameObject goServerList;
    /// <summary>
    /// Ten reusable slot panels bound once in OnInitGUI; a group with more servers than this only
    /// shows its first ten.
    /// </summary>
    ServerStateShowPanel[] serverShowPanelArray;

    Text txtCurrentServerId;
    Text txtCurrentServerName;
    Image imgCurrentSeverState;

    #endregion
    /// <summary>
    /// Set in AddSubscribe from windowBiz; every data lookup in this window goes through it.
    /// </summary>
    ServerSelectedBiz biz;

    protected override void OnInitGUI () {
        base.OnInitGUI();
        serverGroupTogList = new List<ServerGroupTogCtrl>();

        goServerList = transform.Find("Go_ServerSelected/Go_ScrollRect/Go_ServerList").gameObject;
        // The count of 10 must match the children Go_ServerSelected_0 to Go_ServerSelected_9 under
        // Go_ServerList, since each is looked up by its index.
        serverShowPanelArray = new ServerStateShowPanel[10];
        for (int i = 0; i < 10; i++) {
            serverShowPanelArray[i] = new ServerStateShowPanel();
            serverShowPanelArray[i].BindController(goServerList.transform.Find(StringUtil.StringBuild("Go_ServerSelected_" , i)).gameObject);
        }

        goServerGroupTogList = transform.Find("Go_ServerSelected/Go_ServerClassification/Go_List").gameObject;
        togGroup = goServerGroupTogList.GetComponent<ToggleGroup>();

        recentRoleServerGroup = UGUITool.GetChildControl<ServerGroupTogCtrl>(goServerGroupTogList, "Tog_LastLogin");
        recommendServerGroup = UGUITool.GetChildControl<ServerGroupTogCtrl>(goServerGroupTogList, "Tog_Recommend");

        txtCurrentServerId = UGUITool.GetChildControl<Text>(gameObject, "Go_ServerSelected/Go_Current Selection/Go_ServerSelected/Txt_Server");
        txtCurrentServerName = UGUITool.GetChildControl<Text>(gameObject, "Go_ServerSelected/Go_Current Selection/Go_ServerSelected/Txt_Name");
        imgCurrentSeverState = UGUITool.GetChildControl<Image>(gameObject, "Go_ServerSelected/Go_Current Selection/Go_ServerSelected/Img_Status");
    }

    protected override void OnPreOpen () {
        base.OnPreOpen ();
    }

    protected override void AddSubscribe () {
        base.AddSubscribe ();
        // The cast expects the window to have been opened with a ServerSelectedBiz, as
        // ServerShowWin does; InitWinInfo reads biz, so the assignment must come first.
        biz = (ServerSelectedBiz)windowBiz;
        InitWinInfo();
    }

    protected override void OnAfterOpen () {
        base.OnAfterOpen ();

        // Subscribed here and removed in OnPreClose, so the header only follows selection changes
        // while the window is open and reopening adds no second handler.
        Singleton<LoginMgr>.Instance.SetSelectedServerEvent += RefreshCurrentServerInfo;
    }

    protected override void OnPreClose() {
        base.OnPreClose();

        Singleton<LoginMgr>.Instance.SetSelectedServerEvent -= RefreshCurrentServerInfo;
    }

    #region Private Method

    void InitWinInfo () {
        // An empty recent or recommended list hides its toggle and binds no callback, so that list
        // cannot be picked.
        if (biz.GetRecentLoginServer ().Length == 0) {
            recentRoleServerGroup.gameObject.SetActive (false);
        } else {
            recentRoleServerGroup.gameObject.SetActive(true);
            recentRoleServerGroup.SetToggleEvent (OnSelectedRecentServer);
        }
        if (biz.GetRecommendServer ().Length == 0) {
            recommendServerGroup.gameObject.SetActive (false);
        } else {
            recommendServerGroup.gameObject.SetActive(true);
            recommendServerGroup.SetToggleEvent (OnSelectedRecommendServer);
        }

        // The group toggles have to exist and be numbered before a default list is drawn or a
        // default toggle is switched on below.
        CreateServerGroupTogCtrl ();
        InitServerGroupTogCtrlState ();

        if (biz.HasRecomendServer()) {
            OnSelectedRecommendServer();
        } else {
            // Group ServerGroupCount - 1 is the group bound to serverGroupTogList[0], the same
            // toggle switched on below, so list and toggle agree; with 4 groups this draws group
            // 3.
            ServerStateData[] datas = biz.GetServerGroup(biz.ServerGroupCount - 1);
            DrawServerInfo(datas);
        }

        RefreshCurrentServerInfo ();

        if (biz.HasRecomendServer()) {
            recommendServerGroup.toggle.isOn = true;
        } else if (serverGroupTogList.Count > 0) {
            serverGroupTogList[0].toggle.isOn = true;
        }
    }

    void CreateServerGroupTogCtrl () {
        // Only the shortfall is instantiated; for example 2 existing toggles and 5 groups create
        // 3, while a surplus is left to InitServerGroupTogCtrlState.
        int needCreateCount = biz.ServerGroupCount - serverGroupTogList.Count;
        if (needCreateCount > 0) {
            GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Tog_ServerClassification", false, true);
            GameObject tempObj = null;
            ServerGroupTogCtrl tempCom = null;
            for (int i = 0; i < needCreateCount; i++) {
                tempObj = Object.Instantiate(prefab);
                tempCom = tempObj.GetComponent<ServerGroupTogCtrl>();
                serverGroupTogList.Add(tempCom);
                // SetParent keeps the world transform by default, so local position, rotation and
                // scale are reset to make the clone sit under the list as the prefab was authored.
                tempCom.transform.SetParent(goServerGroupTogList.transform);
                tempCom.transform.localPosition = Vector3.zero;
                tempCom.transform.localRotation = Quaternion.identity;
                tempCom.transform.localScale = Vector3.one;
            }
        }
    }

    void InitServerGroupTogCtrlState () {
        for (int i = 0; i < serverGroupTogList.Count; i++) {
            // Slots beyond the current group count are destroyed and then removed from the list,
            // so only indices below ServerGroupCount remain afterwards.
            if (i < biz.ServerGroupCount) {
                serverGroupTogList[i].gameObject.SetActive (i < biz.ServerGroupCount);
                serverGroupTogList[i].SetToggleGroup (togGroup);
                // Reverse numbering: with 3 groups, toggle 0 gets group 2, toggle 1 group 1 and
                // toggle 2 group 0; the title is built from the same index and the total server
                // count.
                serverGroupTogList[i].SetGroupIndex (biz.ServerGroupCount - (i + 1));
                serverGroupTogList[i].SetToggleEvent (OnSelectedServerGroup);
                string title = ServerSelectedBiz.MaskServerGroupTitle (biz.ServerGroupCount - (i + 1), biz.ServerCount);
                serverGroupTogList[i].SetTitle (title);
            } else {
                Object.Destroy(serverGroupTogList[i].gameObject);
            }
        }
        if (serverGroupTogList.Count > biz.ServerGroupCount) {
            serverGroupTogList.RemoveRange(biz.ServerGroupCount, serverGroupTogList.Count - biz.ServerGroupCount);
        }
    }

    void OnSelectedRecentServer () {
        ServerStateData[] datas = biz.GetRecentLoginServer ();
        DrawServerInfo (datas);
    }

    void OnSelectedRecommendServer () {
        ServerStateData[] datas = biz.GetRecommendServer ();
        DrawServerInfo (datas);
    }

    void OnSelectedServerGroup (int _groupIndex) {
        ServerStateData[] datas = biz.GetServerGroup (_groupIndex);
        DrawServerInfo (datas);
    }

    void DrawServerInfo (ServerStateData[] _serverArray) {
        string serialNumber = string.Empty;
        string name = string.Empty;
        ServerState serverState = ServerState.None;
        bool isRecommend = false;
        ServerStateShowPanel.SelectedState selectState = ServerStateShowPanel.SelectedState.Normal;
        // Slots beyond the array length are hidden, so a shorter list leaves no entries from the
        // previous list visible.
        for (int i = 0; i < serverShowPanelArray.Length; i++) {
            if (i < _serverArray.Length) {
                serverShowPanelArray[i].SetActive(true);
                serverShowPanelArray[i].Init(_serverArray[i].id, biz);
                // Each redraw rebinds the slot to the new server id before rebinding its click
                // handler, so a click selects the server now shown.
                serverShowPanelArray[i].SetClickEvent ();
                serialNumber = _serverArray[i].id;
                name = _serverArray[i].na;
                serverState = (ServerState)_serverArray[i].lo;
                isRecommend = biz.IsRecommend (serialNumber);
                // Every slot is drawn in the Normal state; no slot is highlighted as selected
                // here.
                serverShowPanelArray[i].DisplayServerInfo (serialNumber, name, serverState, isRecommend, selectState);                
            } else {
                serverShowPanelArray[i].SetActive(false);
            }
        }
    }

    void RefreshCurrentServerInfo () {
        ServerStateData selectedServer = Singleton<LoginMgr>.Instance.selectedServer;
        // With no server chosen yet, the header keeps whatever it showed before.
        if (string.IsNullOrEmpty (selectedServer.id)) {
            return;
        }

        txtCurrentServerName.text = selectedServer.na;
        ServerState state = (ServerState)selectedServer.lo;
        // State values outside the listed cases leave the icon as it was.
        switch (state) {
            case ServerState.None:
                imgCurrentSeverState.gameObject.SetActive (false);
                break;
            case ServerState.Maintain:
                imgCurrentSeverState.gameObject.SetActive (true);
                RefIcon.SetSprite(imgCurrentSeverState, "ServerState_Maintain");
                break;
            case ServerState.Hot:
                imgCurrentSeverState.gameObject.SetActive (true);
                RefIcon.SetSprite(imgCurrentSeverState, "ServerState_Hot");
                break;
            case ServerState.New:
                imgCurrentSeverState.gameObject.SetActive (true);
                RefIcon.SetSprite(imgCurrentSeverState, "ServerState_New");
                break;
            case ServerState.Other:
                imgCurrentSeverState.gameObject.SetActive (true);
                RefIcon.SetSprite(imgCurrentSeverState, "ServerState_Other");
                break;
        }
    }
    #endregion

    public bool OnEscapeClick() {
        // Returns true only when it closed an open window, telling the caller the escape press was
        // consumed.
        if (windowState == WindowState.Opened) {
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
            return true;
        }
        return false;
    }
}
