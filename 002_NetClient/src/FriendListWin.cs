/*
 * Runs the friends screen, which has five tabs: friends, applications, black list, search and
 * invite missions. All data and the current tab live in a FriendListBiz held in biz. A toggle
 * handler sets biz.FunctionType and asks biz for that tab's data. biz then raises change events
 * that RefreshFriendList and SetControllerState turn into visible panels, buttons and empty-state
 * text. biz is assigned in AddSubscribe, and RegEvent and every handler dereference it, so
 * AddSubscribe must run before the window opens. Its event hooks are removed again in OnPreClose.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class FriendListWin : UIBaseWindow, IEscapeClickHandler
{
    private UnityEngine.UI.Button btnBack;
    private UnityEngine.UI.Button btnEdit;
    private UnityEngine.UI.Button btnOneKeyDonate;
    private UnityEngine.UI.Button btnOneKeyGain;
    private UnityEngine.UI.Button btnComplete;
    private UnityEngine.UI.Button btnRefuse;
    private UnityEngine.UI.Button btnRefresh;
    private ImageEffect imgEffectOnekeyDonate;
    private ImageEffect imgEffectOnekeyGain;
    private Text txtNum;
    private GameObject goUnCollectedEnergy;
    private Text txtUnCollectedEnergy;
    private ToggleGroup toggleGroup;
    private Toggle togFriend;
    private Toggle togApplication;
    private Toggle togBlack;
    private Toggle togSearech;
    private Toggle togFriendInvate;
    private Image imgApplicationNotice;
    private Image imgFriendNotice;
    private Image imgFriendInviteNotice;
    private GameObject goFriendPanel;
    private FriendScrollRect friendScrollRect;

    private GameObject goSearch;
    private Button btnSearch;
    private InputField input;

    private GameObject goNull;
    private Text txtNull;

    private GameObject goFriendItem;

    private GameObject goRequest;
    private GameObject goEdit;

    private GameObject goQuestList;
    private Button btnInvitee;
    private Button btnInvite;
    private Button btnCode;
    private SimpleInfiniteScrollRect scrollrect;

    private FriendListBiz biz;

    /// <summary>
    /// Scroll offset of the friend list, captured on every RefreshFriendList so
    /// SetScrollRectContent can put the content back where it was after biz asks for it.
    /// </summary>
    Vector3 originalPos = Vector3.zero;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnBack = UGUITool.GetChildControl<Button>(gameObject, "Go_Back/Btn_Back");

        goEdit = this.transform.Find("Go_Edit").gameObject;
        btnEdit = UGUITool.GetChildControl<Button>(goEdit, "BtnEdit");
        btnOneKeyDonate = UGUITool.GetChildControl<Button>(goEdit, "BtnOneKeyDonate");
        btnOneKeyGain = UGUITool.GetChildControl<Button>(goEdit, "BtnOneKeyGain");
        btnComplete = UGUITool.GetChildControl<Button>(goEdit, "BtnComplete");
        btnRefuse = UGUITool.GetChildControl<Button>(goEdit, "BtnConfuse");
        btnRefresh = UGUITool.GetChildControl<Button>(goEdit, "BtnRefresh");
        imgEffectOnekeyDonate = UGUITool.GetChildControl<ImageEffect>(goEdit, "BtnOneKeyDonate");
        imgEffectOnekeyGain = UGUITool.GetChildControl<ImageEffect>(goEdit, "BtnOneKeyGain");
        txtNum = UGUITool.GetChildControl<Text>(goEdit, "Txt_TimeNum");

        goUnCollectedEnergy = this.transform.Find("Go_Edit/Go_Energy").gameObject;
        txtUnCollectedEnergy = UGUITool.GetChildControl<Text>(goEdit, "Go_Energy/Txt_Num");

        GameObject goToggleGroup = this.transform.Find("Go_ToggleList/Go_ScrollRect/Go_ToggleGroup").gameObject;
        toggleGroup = goToggleGroup.GetComponent<ToggleGroup>();
        togFriend = UGUITool.GetChildControl<Toggle>(goToggleGroup, StringUtil.StringBuild("Toggle", 1));
        imgFriendNotice = UGUITool.GetChildControl<Image>(togFriend.gameObject, "Img_Notice");
        togApplication = UGUITool.GetChildControl<Toggle>(goToggleGroup, StringUtil.StringBuild("Toggle", 2));
        imgApplicationNotice = UGUITool.GetChildControl<Image>(togApplication.gameObject, "Img_Notice");
        togBlack = UGUITool.GetChildControl<Toggle>(goToggleGroup, StringUtil.StringBuild("Toggle", 3));
        togSearech = UGUITool.GetChildControl<Toggle>(goToggleGroup, StringUtil.StringBuild("Toggle", 4));
        togFriendInvate = UGUITool.GetChildControl<Toggle>(goToggleGroup, StringUtil.StringBuild("Toggle", 5));
        imgFriendInviteNotice = UGUITool.GetChildControl<Image>(togFriendInvate.gameObject, "Img_Notice");

        goFriendPanel = this.transform.Find("Go_FriendItem/Go_FriendPanel").gameObject;
        friendScrollRect = UnityEngine.UnityEngineExtends.GetChildControl<FriendScrollRect>(goFriendPanel, "Go_FriendList");

        goSearch = goFriendPanel.transform.Find("Go_Search").gameObject;
        btnSearch = UGUITool.GetChildControl<Button>(goSearch, "Go_SearchPlayerName/Btn_Search");
        input = UGUITool.GetChildControl<InputField>(goSearch, "Go_SearchPlayerName/Input_Field");

        goNull = this.transform.Find("Go_FriendItem/Go_Null").gameObject;
        txtNull = UGUITool.GetChildControl<Text>(goNull, "Txt_NullText");
        // Starts with the list content hidden; RefreshContent fills it once a tab's data is known.
        friendScrollRect.HideContent();

        goFriendItem = this.transform.Find("Go_FriendItem").gameObject;

        goRequest = this.transform.Find("Go_Request").gameObject;

        goQuestList = goRequest.transform.Find("Go_List/Go_Mask/Go_QuestList").gameObject;
        scrollrect = UGUITool.GetChildControl<SimpleInfiniteScrollRect>(goRequest, "Go_List/Go_Mask");
        btnInvitee = UGUITool.GetChildControl<Button>(goRequest, "Go_Operate/Btn_Invited");
        btnInvite = UGUITool.GetChildControl<Button>(goRequest, "Go_Operate/Btn_Invite");
        btnCode = UGUITool.GetChildControl<Button>(goRequest, "Go_Operate/Btn_Code");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }


    //=====================================================================
    //=== EVENT
    //=====================================================================
    #region Event

    protected override void OnAfterOpen()
    {
        // Button and toggle listeners are attached only once the window is open, and the current
        // tab is drawn once before biz events are hooked, so the first frame already shows
        // whatever data biz holds.
        base.OnAfterOpen();

        btnBack.onClick.AddListener(this.BtnBack_OnClick);
        btnEdit.onClick.AddListener(this.BtnEdit_OnClick);
        btnComplete.onClick.AddListener(this.BtnEditComplete_OnClick);
        btnRefuse.onClick.AddListener(this.BtnRefuse_OnClick);
        btnRefresh.onClick.AddListener(BtnRefresh_OnClick);
        btnSearch.onClick.AddListener(BtnSearch_OnClick);
        btnOneKeyDonate.onClick.AddListener(BtnOneKeyDonate_OnClick);
        btnOneKeyGain.onClick.AddListener(BtnOneKeyGain_OnClick);
        btnInvitee.onClick.AddListener(BtnInvitee_OnClick);
        btnInvite.onClick.AddListener(BtnInvite_OnClick);
        btnCode.onClick.AddListener(BtnCode_OnClick);

        togFriend.onValueChanged.AddListener(this.OnTogFriend_OnValueChange);
        togApplication.onValueChanged.AddListener(this.OnTogApplication_OnValueChange);
        togBlack.onValueChanged.AddListener(this.OnTogBlack_OnValueChange);
        togSearech.onValueChanged.AddListener(OnTogSearch_OnValueChange);
        togFriendInvate.onValueChanged.AddListener(OnTogFriendInvate_OnValueChange);
        RefreshFriendList();
        RegEvent();
    }

    protected override void OnPreClose()
    {
        // Detaches in the reverse order of OnAfterOpen. RemoveAllListeners strips every runtime
        // listener on these controls, not only the ones this window added.
        UnRegEvent();

        btnBack.onClick.RemoveAllListeners();
        btnEdit.onClick.RemoveAllListeners();
        btnComplete.onClick.RemoveAllListeners();
        btnRefuse.onClick.RemoveAllListeners();
        btnRefresh.onClick.RemoveAllListeners();
        btnSearch.onClick.RemoveAllListeners();
        btnOneKeyDonate.onClick.RemoveAllListeners();
        btnOneKeyGain.onClick.RemoveAllListeners();
        btnInvitee.onClick.RemoveAllListeners();
        btnInvite.onClick.RemoveAllListeners();
        btnCode.onClick.RemoveAllListeners();

        togFriend.onValueChanged.RemoveAllListeners();
        togApplication.onValueChanged.RemoveAllListeners();
        togBlack.onValueChanged.RemoveAllListeners();
        togSearech.onValueChanged.RemoveAllListeners();
        togFriendInvate.onValueChanged.RemoveAllListeners();

        friendScrollRect.HideContent();

        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        // Lets biz drop its own subscriptions after the window has fully closed; OnPreClose only
        // unhooks the window from biz.
        biz.UnRegEvent();

        base.OnAfterClose();
    }

    protected override void AddSubscribe()
    {
        // Takes the window's biz as FriendListBiz; a different biz type leaves biz null and every
        // later handler would fail.
        base.AddSubscribe();

        biz = windowBiz as FriendListBiz;

        // Each FriendModel red-point stream pushes a bool that shows or hides the notice dot on
        // one tab. The subscriptions go into subscribe so the base window can dispose them with
        // the window.
        subscribe.Add(Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>().AddRequestRedPoint.Subscribe((x) =>
        {
            this.RefreshApplicationRedPoint(x);
        }));

        subscribe.Add(Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>().RecvEnergyRedPoint.Subscribe((x) =>
        {
            this.RefreshFriendRedPoint(x);
        }));

        subscribe.Add(Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>().RecvInviteRedPoint.Subscribe((x) =>
        {
            this.RefreshInviteRedPoint(x);
        }));

        // Runs last because it needs biz and the notice images already in place.
        InitWindowInfo();
    }

    private void RefreshApplicationRedPoint(bool _vale)
    {
        imgApplicationNotice.gameObject.SetActive(_vale);
    }

    private void RefreshFriendRedPoint(bool _vale)
    {
        imgFriendNotice.gameObject.SetActive(_vale);
    }

    private void RefreshInviteRedPoint(bool _vale)
    {
        imgFriendInviteNotice.gameObject.SetActive(_vale);
    }

    void RegEvent()
    {
        // The four list events all redraw through RefreshFriendList, which picks what to show from
        // biz.FunctionType, so one handler covers every tab.
        biz.FriendListChangeEvent += RefreshFriendList;
        biz.ApplicationListChangeEvent += RefreshFriendList;
        biz.BlackListChangeEvent += RefreshFriendList;
        biz.SearchListChangeEvent += RefreshFriendList;
        biz.FunctionChangeEvent += OnFunctionTypeChange;
        biz.EditStateEvent += OnEditStateChange;
        biz.DonateEnergyOkEvent += OnDonateEnergyOkEvent;
        biz.GainEnergyOkEvent += OnGainEnergyOkEvent;
        biz.FriendListToChatEvent += FriendListToChat;

        biz.FriendListSetPosEvent +=SetScrollRectContent;
    }

    void UnRegEvent()
    {
        biz.FriendListChangeEvent -= RefreshFriendList;
        biz.ApplicationListChangeEvent -= RefreshFriendList;
        biz.BlackListChangeEvent -= RefreshFriendList;
        biz.SearchListChangeEvent -= RefreshFriendList;
        biz.FunctionChangeEvent -= OnFunctionTypeChange;
        biz.EditStateEvent -= OnEditStateChange;
        biz.DonateEnergyOkEvent -= OnDonateEnergyOkEvent;
        biz.GainEnergyOkEvent -= OnGainEnergyOkEvent;
        biz.FriendListToChatEvent -= FriendListToChat;

        biz.FriendListSetPosEvent -= SetScrollRectContent;

    }

    void SetScrollRectContent()
    {
        // Restores the offset saved by the last RefreshFriendList, then tells the scroll view to
        // recheck its top border so rows at the restored position get bound.
        friendScrollRect.content.localPosition = originalPos;
        friendScrollRect.RefreshProcessCrossTopBorder();
    }
    /// <summary>
    /// 友好列表界面显示所有的可交互好基本信息
    /// </summary>
    void RefreshFriendList()
    {
        // Saved before RefreshContent rebuilds the rows, so the pre-refresh position can be
        // restored later.
        originalPos = friendScrollRect.content.localPosition;

        if (biz.FunctionType == FriendFunctionType.SearchFriend)
        {
            goSearch.SetActive(true);
        }
        else
        {
            goSearch.SetActive(false);
        }

        // The FriendInvite tab has no case here, so its list and empty placeholder are left as
        // they were; that tab is drawn by QueryFriendInvateMissionListCallBack instead.
        switch (biz.FunctionType)
        {
            case FriendFunctionType.ViewFriend:
                // The placeholder shows when the list is null or empty, and the tip text is
                // swapped in only then. The friend tab renders biz.SortFriendList() rather than
                // the raw list.
                goNull.SetActive(biz.FriendList == null || biz.FriendList.Count < 1);
                if (biz.FriendList == null || biz.FriendList.Count < 1)
                {
                    txtNull.text = GameMessage.GetLang("FriendEmptyTips_1");
                }
                friendScrollRect.RefreshContent(biz, biz.SortFriendList(), false);
                break;
            case FriendFunctionType.ViewApplication:
                goNull.SetActive(biz.ApplicationList == null || biz.ApplicationList.Count < 1);
                if (biz.ApplicationList == null || biz.ApplicationList.Count < 1)
                {
                    txtNull.text = GameMessage.GetLang("FriendEmptyTips_2");
                }
                friendScrollRect.RefreshContent(biz, biz.ApplicationList, false);
                break;
            case FriendFunctionType.ViewBlack:
                goNull.SetActive(biz.BlackList == null || biz.BlackList.Count < 1);
                if (biz.BlackList == null || biz.BlackList.Count < 1)
                {
                    txtNull.text = GameMessage.GetLang("FriendEmptyTips_3");
                }
                friendScrollRect.RefreshContent(biz, biz.BlackList, false);
                break;
            case FriendFunctionType.SearchFriend:
                // Search never shows the empty placeholder, even with no results. It forces the
                // list root visible and is the only tab that passes true to RefreshContent.
                goNull.SetActive(false);
                goFriendItem.gameObject.SetActive(true);
                friendScrollRect.RefreshContent(biz, biz.SearchList, true);
                break;
        }

        // Runs for every tab, so the friend counter always reads count over limit, for example 12
        // friends with a limit of 50 shows 12/50.
        txtNum.text = StringUtil.StringBuild(biz.FriendCount, "/", biz.FriendCountLimit);
    }

    private void OnTogFriend_OnValueChange(bool _value)
    {
        // A ToggleGroup reports false for the tab being left and true for the one being entered,
        // so only the true call switches the tab. Each switch also clears the search box.
        if (_value)
        {
            biz.FunctionType = FriendFunctionType.ViewFriend;
            // The callback passed here is empty, so nothing is redrawn on completion; any redraw
            // must come through the biz events wired in RegEvent.
            biz.QueryFriendList(QueryRecommendListCallBack);
            input.text = string.Empty;
        }
    }

    private void OnTogApplication_OnValueChange(bool _value)
    {
        if (_value)
        {
            biz.FunctionType = FriendFunctionType.ViewApplication;
            biz.QueryApplyList(QueryApplyListCallBack);
            input.text = string.Empty;
        }
    }

    private void OnTogBlack_OnValueChange(bool _value)
    {
        if (_value)
        {
            biz.FunctionType = FriendFunctionType.ViewBlack;
            biz.QueryBlackList(QueryBlackListCallBack);
            input.text = string.Empty;
        }
    }

    private void OnTogSearch_OnValueChange(bool _value)
    {
        if (_value)
        {
            biz.FunctionType = FriendFunctionType.SearchFriend;
            biz.QueryRecommendList(QueryRecommendListCallBack);
            input.text = string.Empty;
        }
    }

    private void OnTogFriendInvate_OnValueChange(bool _value)
    {
        if (_value)
        {
            biz.FunctionType = FriendFunctionType.FriendInvite;
            biz.QueryFriendInvateMissionListCallBack(QueryFriendInvateMissionListCallBack);
            input.text = string.Empty;
        }
    }

    private void FriendListToChat()
    {
        // Reaching chat from a friend row uses the same exit as the back button: this window
        // closes and the resource and main windows open.
        BtnBack_OnClick();
    }

    private void BtnBack_OnClick()
    {
        // Closes this window by its runtime type name, then reopens the resource bar and main
        // screen.
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin", null, null);
        Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
    }

    //开启编辑状态
    private void BtnEdit_OnClick()
    {
        // Edit and Complete are mutually exclusive, so each press hides itself and shows the
        // other.
        biz.Editing = true;
        btnEdit.gameObject.SetActive(false);
        btnComplete.gameObject.SetActive(true);
    }

    //编辑完成
    private void BtnEditComplete_OnClick()
    {
        biz.Editing = false;
        btnEdit.gameObject.SetActive(true);
        btnComplete.gameObject.SetActive(false);
    }

    private void BtnOneKeyDonate_OnClick()
    {
        biz.OneKeyDonate(OneKeyDonateCallBack);
    }

    private void BtnOneKeyGain_OnClick()
    {
        biz.OneKeyGain(OneKeyGainCallBack);
    }

    private void BtnInvitee_OnClick()
    {
        biz.OpenFriendInviteeListWin();
    }

    private void BtnInvite_OnClick()
    {
        biz.OpenFriendInviteCodeWin(false);
    }

    private void BtnCode_OnClick()
    {
        biz.OpenFriendInviteCodeWin(true);
    }
    //一键忽略
    private void BtnRefuse_OnClick()
    {
        biz.OneKeyReject(OneKeyRejectCallBack);
    }

    //一键接受
    private void BtnOneKeyAccept_OnClick()
    {
        biz.OneKeyAccept(OneKeyAcceptCallBack);
    }

    //刷新界面
    private void BtnRefresh_OnClick()
    {
        // Only re-requests the recommend list; the button is visible only on the search tab, per
        // SetControllerState.
        biz.QueryRecommendList(QueryRecommendListCallBack);
    }

    //搜索玩家姓名
    private void BtnSearch_OnClick()
    {
        // Entering your own team name shows a tip and skips the request. string.Equals compares
        // case-sensitively, so "Alpha" against an own name of "alpha" still goes to
        // QueryUserByName.
        string teamName = input.text;
        if (teamName.Equals(Singleton<CharacterMgr>.Instance.TeamName.Value))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("AddMyselfTips"), 200f, 1f);
            return;
        }
        biz.QueryUserByName(teamName, QueryUserCallBack);
    }

    #endregion

    //=====================================================================
    //=== 请求回调
    //=====================================================================

    #region Request CallBack
    private void QueryUserCallBack(bool _isOk)
    {
    }
    private void QueryFriendListCallBack(bool _isOk)
    {
    }
    private void QueryApplyListCallBack(bool _isOk)
    {
        // On success, rechecks whether the reject-all button should show for the fresh application
        // list.
        if (_isOk)
        {
            RefreshOneKeyApplicationState();
        }
    }
    private void QueryRecommendListCallBack(bool _isOk)
    {
    }
    private void QueryBlackListCallBack(bool _isOk)
    {
    }
    private void QueryFriendInvateMissionListCallBack(bool _isOk)
    {

        // goQuestList holds a fixed pool of pre-placed rows. Each one gets a FriendInviteItemCtrl
        // bound to mission index i, and rows beyond the mission count are hidden. For example, 3
        // missions and 5 child rows show rows 0 to 2 and hide rows 3 and 4. A failed query leaves
        // the rows untouched.
        if (_isOk)
        {
            int _count = biz.FriendInvateMissionList.Count;
            for (int i = 0; i < goQuestList.transform.childCount; i++)
            {
                GameObject go = goQuestList.transform.GetChild(i).gameObject;

                FriendInviteItemCtrl item = UGUITool.AddMissingComponent<FriendInviteItemCtrl>(go);

                if (i >= _count)
                {
                    go.SetActive(false);
                    continue;
                }
                go.SetActive(true);
                item.InitCtrl(biz, i);
            }
            // Hands the total count to the infinite scroll, which recycles the pooled rows and
            // calls back with a new index as rows cross the top or bottom edge.
            scrollrect.Init(_count,CrossBottomCallBack,CrossTopCallBack);
        }
    }

    private void CrossBottomCallBack(int _index, RectTransform _rectTransform)
    {
        // A recycled row is rebound to the mission index it now stands for; AddMissingComponent
        // adds the controller only if the row lacks one.
        FriendInviteItemCtrl _ctrl = UGUITool.AddMissingComponent<FriendInviteItemCtrl>(_rectTransform);
        _ctrl.InitCtrl(biz, _index);
    }

    private void CrossTopCallBack(int _index, RectTransform _rectTransform)
    {
        // Same rebinding as CrossBottomCallBack, for rows wrapping past the top edge.
        FriendInviteItemCtrl _ctrl = UGUITool.AddMissingComponent<FriendInviteItemCtrl>(_rectTransform);
        _ctrl.InitCtrl(biz, _index);
    }

    private void OneKeyAcceptCallBack(bool _isOk)
    {
        // Accepting or rejecting applications changes whether any remain, so the reject-all button
        // visibility is recomputed after each success.
        if (_isOk)
        {
            RefreshOneKeyApplicationState();
        }
    }
    private void OneKeyRejectCallBack(bool _isOk)
    {
        if (_isOk)
        {
            RefreshOneKeyApplicationState();
        }
    }
    private void OneKeyDonateCallBack(bool _isOk)
    {
        // On success, shows the localized tip and redraws the list so per-friend donate state
        // updates. Failure shows a fixed untranslated text and changes nothing.
        if (_isOk)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("OnekeySendEnergyOk"), 200f, 1f);
            RefreshFriendList();
        }
        else
        {
            GameMessage.TipsMessage("Send energy opng!", 200f, 1f);
        }
    }
    private void OneKeyGainCallBack(bool _isOk, int _energy)
    {
        if (_isOk)
        {
            // The gained amount is passed into the localized format, and the list is redrawn only
            // on success.
            GameMessage.TipsMessage(GameMessage.GetLang("OnekeyReceiveEnergyOk", _energy), 200f, 1f);
            RefreshFriendList();
        }
        else
        {
            GameMessage.TipsMessage("Receive energy opng!", 200f, 1f);
        }
    }


    #endregion

    //=====================================================================
    //=== 监听界面状态改变
    //=====================================================================

    #region state

    private void OnEditStateChange()
    {
        // Editing and tab changes share SetControllerState, so the visible buttons always follow
        // the current pair of tab and editing flag.
        SetControllerState(biz.FunctionType, biz.Editing);

    }
    /// <summary>
    /// 好友领取精力
    /// </summary>
    private void OnGainEnergyOkEvent()
    {
        // The gain button is grayed when biz reports nothing left to collect and ungrayed
        // otherwise. The counter then shows gained over limit, for example 30/100.
        if (biz.HaveUnGainEnergy())
        {
            imgEffectOnekeyGain.EndGray();
        }
        else
        {
            imgEffectOnekeyGain.BeginGray();
        }

        txtUnCollectedEnergy.text = StringUtil.StringBuild(biz.gainedEnergyCount, "/", biz.GainEnergyLimit);
    }
    /// <summary>
    /// 友好赠送精力
    /// </summary>
    private void OnDonateEnergyOkEvent()
    {
        // The donate button is grayed when no friend can receive energy.
        if (biz.HaveCanDonateFriend())
        {
            imgEffectOnekeyDonate.EndGray();
        }
        else
        {
            imgEffectOnekeyDonate.BeginGray();
        }
    }

    #endregion
    private void OnFunctionTypeChange()
    {
        SetControllerState(biz.FunctionType, biz.Editing);
    }

    void InitWindowInfo()
    {
        // Exactly one toggle is set on, the one matching the tab stored in biz. If the toggle
        // listeners are not attached yet, this fires no handler, which is why the matching query
        // is issued explicitly below.
        togFriend.isOn = biz.FunctionType == FriendFunctionType.ViewFriend;
        togApplication.isOn = biz.FunctionType == FriendFunctionType.ViewApplication;
        togBlack.isOn = biz.FunctionType == FriendFunctionType.ViewBlack;
        togSearech.isOn = biz.FunctionType == FriendFunctionType.SearchFriend;
        togFriendInvate.isOn = biz.FunctionType == FriendFunctionType.FriendInvite;

        //好友界面数据刷新
        txtUnCollectedEnergy.text = StringUtil.StringBuild(biz.gainedEnergyCount, "/", biz.GainEnergyLimit);

        SetControllerState(biz.FunctionType, biz.Editing);
        switch (biz.FunctionType)
        {
            case FriendFunctionType.ViewFriend:
                biz.QueryFriendList(QueryFriendListCallBack);
                break;
            case FriendFunctionType.ViewApplication:
                biz.QueryApplyList(QueryApplyListCallBack);
                break;
            case FriendFunctionType.ViewBlack:
                biz.QueryBlackList(QueryBlackListCallBack);
                break;
            case FriendFunctionType.SearchFriend:
                biz.QueryRecommendList(QueryRecommendListCallBack);
                break;
            case FriendFunctionType.FriendInvite:
                biz.QueryFriendInvateMissionListCallBack(QueryFriendInvateMissionListCallBack);
                break;
        }
    }

    private void SetControllerState(FriendFunctionType _type, bool _editing)
    {
        // Every tab except invites uses the edit bar and friend list and hides the request panel;
        // the invite tab shows only the request panel. When switching to invites, the buttons
        // inside goEdit keep their last state and are simply hidden with their parent.
        if (_type != FriendFunctionType.FriendInvite)
        {
            goEdit.SetActive(true);
            goFriendItem.SetActive(true);
            goRequest.SetActive(false);
            // Edit, Complete, donate-all and gain-all appear only on the friend tab. While
            // editing, only Complete shows: on ViewFriend with editing true, Edit, donate and gain
            // are hidden and Complete is visible.
            btnEdit.gameObject.SetActive(_type == FriendFunctionType.ViewFriend && !_editing);
            btnComplete.gameObject.SetActive(_type == FriendFunctionType.ViewFriend && _editing);

            btnOneKeyDonate.gameObject.SetActive(_type == FriendFunctionType.ViewFriend && !_editing);
            btnOneKeyGain.gameObject.SetActive(_type == FriendFunctionType.ViewFriend && !_editing);

            // Gray states are recomputed on every state change, even on tabs where these buttons
            // are hidden, so they are correct when the friend tab reappears.
            if (biz.HaveCanDonateFriend())
            {
                imgEffectOnekeyDonate.EndGray();
            }
            else
            {
                imgEffectOnekeyDonate.BeginGray();
            }
            if (biz.HaveUnGainEnergy())
            {
                imgEffectOnekeyGain.EndGray();
            }
            else
            {
                imgEffectOnekeyGain.BeginGray();
            }

            RefreshOneKeyApplicationState();
            // Refresh appears only on the search tab and the uncollected-energy panel only on the
            // friend tab.
            btnRefresh.gameObject.SetActive(_type == FriendFunctionType.SearchFriend);
            goUnCollectedEnergy.SetActive(_type == FriendFunctionType.ViewFriend);
        }
        else
        {
            goEdit.SetActive(false);
            goFriendItem.SetActive(false);
            goRequest.SetActive(true);
        }
    }
    /// <summary>
    /// 刷新请求接口是否有待处理的申请
    /// </summary>
    private void RefreshOneKeyApplicationState()
    {
        // Reject-all shows only on the applications tab with a non-null, non-empty list; any other
        // tab hides it.
        bool _state = biz.FunctionType == FriendFunctionType.ViewApplication && biz.ApplicationList != null && biz.ApplicationList.Count > 0;
        btnRefuse.gameObject.SetActive(_state);
    }

    #region ESC
    public bool OnEscapeClick()
    {
        // Escape is consumed, returning true and leaving like the back button, only while the
        // window is fully opened; in any other window state it returns false and is not handled.
        if (windowState == WindowState.Opened)
        {
            this.BtnBack_OnClick();
            return true;
        }
        return false;
    }
    #endregion


}
