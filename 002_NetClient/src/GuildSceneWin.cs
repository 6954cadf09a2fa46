/*
 * Drives the heads-up layer of the guild scene. It covers a collapsible navigation panel of nine
 * function buttons with red-point badges, the hero head icon, a chat strip that hides itself, a
 * mail badge, and an open button that lights up near a building. AddSubscribe feeds model streams
 * into badge refreshes. OnAfterOpen and OnPreClose register and remove click listeners, message
 * handlers and the stage joystick as a pair. A function click records the building id, opens its
 * window and sends the hero running to the building. Proximity messages set or clear
 * currentClosestBuildingId, which the open button reads.
 */
using UnityEngine;
using System.Collections;
using System;
using UniRx;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 军团待见面板
/// </summary>
public class GuildSceneWin : UIBaseWindow, IEscapeClickHandler
{

    #region 组件
    private Button btnOpenUI;                              //打开功能界面按钮
    private Image imgMaskOpenUI;                           //打开UI按钮的光圈
    private Image imgMaskOpenUI1;
    private Text txtOpenUI;                                //打开UI按钮的文字                    
    private Button btnNavigation;                          //导航按钮
    private Image imgNavigationArrow;                      //导航按钮的箭头图片
    /// <summary>
    /// False means collapsed. It is reset on close so the next open starts collapsed, matching the
    /// position OnPreOpen sets.
    /// </summary>
    private bool isOpenNavigation;                         //导航面板是否打开
    private Button btnHeroIcon;                            //主角头像按钮
    private Image imgHeroIcon;                             //主角头像
    private Button btnChat;                                //聊天按钮
    private Button btnLeave;                               //「离开」按钮
    #endregion

    #region  数据
    /// <summary>
    /// Position in this list decides the building: index i is Btn_Function_0{i+1} and maps to
    /// config id 1000 + i.
    /// </summary>
    private List<Button> btnFunctions = new List<Button>(); //功能区域的按钮
    public GuildSceneWinBiz m_Biz;
    #endregion
    private Image hallRedPoint;                            //「军团大厅」红点
    private Image helpRedPoint;                            //「求助」红点
    private Image prayRedPoint;
    private Image chestRedPoint;                           //「宝箱」
    private Image warRedPoint;                             //「入侵」
    private Image unfoldRedPoint;                          //「展开」按钮红点
    private GuildModel guildModel;                         //军团持久化数据
    private Button buttonMail;
    private Image mailRedPoint;
    private RectTransform rectNavigation;
    /// <summary>
    /// The expanded position, captured in OnInitGUI. The collapsed position is this minus the panel
    /// height.
    /// </summary>
    private Vector3 navigationOriginalPos = Vector3.zero;
    private RectTransform goChatMaskNew;
    private GameObject goWorldChatListNew;
    private NewChatWinListShow goChatLayout;            //聊天展示界面
    private GameObject upArrows;
    private GameObject downArrows;
    private Button btnExtend; //聊天拓展条
    /// <summary>
    /// Seconds the chat strip stays visible after the latest message before HideChatInfo hides it.
    /// </summary>
    private float chatShowTime;      //聊天显示的时间
    /// <summary>
    /// -1 means no building is in reach. Function clicks and proximity messages set it,
    /// OnLeaveBuilding clears it, and BtnOpenUI_Click reads it.
    /// </summary>
    private int currentClosestBuildingId = -1; //最近玩家的建筑ID
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnOpenUI = UGUITool.GetChildControl<Button>(gameObject, "Btn_OpenUI");
        imgMaskOpenUI = UGUITool.GetChildControl<Image>(btnOpenUI.gameObject, "Img_Adorn");//打开功能界面按钮的光圈
        imgMaskOpenUI1 = UGUITool.GetChildControl<Image>(btnOpenUI.gameObject, "Img_Chat");//打开功能界面按钮的光圈
        txtOpenUI = UGUITool.GetChildControl<Text>(btnOpenUI.gameObject, "Text");          //打开功能界面按钮的文字

        rectNavigation = transform.Find("Go_Navigation/Go_Mask") as RectTransform;
        btnNavigation = UGUITool.GetChildControl<Button>(gameObject, "Go_Navigation/Go_Mask/Btn_Unfold");//导航按钮
        imgNavigationArrow = UGUITool.GetChildControl<Image>(btnNavigation.gameObject, "Img_Arrow");//导航按钮的箭头图片
        btnHeroIcon = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroIcon/Button_HeadIcon");//主角头像按钮
        imgHeroIcon = UGUITool.GetChildControl<Image>(btnHeroIcon.gameObject, "Img_HeadIconMask/Image_HeadIcon");
        btnChat = UGUITool.GetChildControl<Button>(gameObject, "Button_Chat");//聊天按钮
        btnLeave = UGUITool.GetChildControl<Button>(gameObject, "Btn_Leave");//「离开」按钮
        btnFunctions.Clear();
        Button btn = null;
        // StringBuild appends i + 1 to "Btn_Function_0", giving Btn_Function_01 to
        // Btn_Function_09. The add order must stay ascending because OnFunctionButtonClicked turns
        // the index into a config id.
        for (int i = 0; i < 9; i++)
        {
            btn = UGUITool.GetChildControl<Button>(gameObject, StringUtil.StringBuild("Go_Navigation/Go_Mask/Grid/Btn_Function_0", i + 1));
            btnFunctions.Add(btn);
        }
        // Read before OnPreOpen moves the panel, so it holds the laid-out expanded position.
        navigationOriginalPos = rectNavigation.localPosition;
	    unfoldRedPoint = UGUITool.GetChildControl<Image>(rectNavigation.gameObject, "Btn_Unfold/Img_RedPoint");
	    hallRedPoint = UGUITool.GetChildControl<Image>(rectNavigation.gameObject, "Grid/Btn_Function_01/Img_RedPoint");
	    helpRedPoint = UGUITool.GetChildControl<Image>(rectNavigation.gameObject, "Grid/Btn_Function_02/Img_RedPoint");
	    prayRedPoint = UGUITool.GetChildControl<Image>(rectNavigation.gameObject, "Grid/Btn_Function_05/Img_RedPoint");
	    chestRedPoint = UGUITool.GetChildControl<Image>(rectNavigation.gameObject, "Grid/Btn_Function_08/Img_RedPoint");
		warRedPoint = UGUITool.GetChildControl<Image>(rectNavigation.gameObject, "Grid/Btn_Function_06/Img_RedPoint");
        buttonMail = UGUITool.GetChildControl<Button>(gameObject, "Button_Mail");
        mailRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Button_Mail/Img_RedPoint");
        btnExtend = UGUITool.GetChildControl<Button>(gameObject, "Go_ChatMask/Go_WorldChatListNew/Go_Extend/Btn_Extend");
        goChatMaskNew = UGUITool.GetChildControl<RectTransform>(gameObject, "Go_ChatMask");
        goWorldChatListNew = transform.Find("Go_ChatMask/Go_WorldChatListNew").gameObject;
        goChatLayout = UGUITool.GetChildControl<NewChatWinListShow>(gameObject, "Go_ChatMask/Go_WorldChatListNew/Go_ChatLayout");
        upArrows = btnExtend.transform.Find("Img_Btn1").gameObject;
        downArrows = btnExtend.transform.Find("Img_Btn").gameObject;
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Starts the panel collapsed, shifted down by its own height. For example, a height of 300
        // places it 300 units below the original.
        rectNavigation.localPosition = navigationOriginalPos + new Vector3(0, -rectNavigation.rect.height, 0);
        imgNavigationArrow.transform.eulerAngles = imgNavigationArrow.transform.eulerAngles.SetZ(90);
    }
    
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        m_Biz = windowBiz as GuildSceneWinBiz;
        chatShowTime = RefGeneral.GetFloatValue("ChatMainWinShowTime", 0);
        InitChatShow();
        guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();

		// Every badge handler below sets its own badge and then recomputes unfoldRedPoint from
		// GetAllFunctionRedPoint, so the unfold badge follows all functions together.
		subscribe.Add(guildModel.joinRequest.Subscribe(x => RefreshHallRedPoint(x)));//军团大厅红点
        subscribe.Add(guildModel.heroShardHelp.Subscribe(x => RefreshHelpRedPoint(x)));//求助红点
        // Both prayer streams feed one handler, which ignores the pushed value and reads
        // IsPrayRedPointShow, so a change in either one re-evaluates the combined state.
        subscribe.Add(guildModel.prayExistsBless.Subscribe(x => RefreshGuildPrayRedPoint(x)));
        subscribe.Add(guildModel.prayExistsBlessReward.Subscribe(x => RefreshGuildPrayRedPoint(x)));
        subscribe.Add(m_Biz.GetGuildCompetitionModel().fightStageChage.Subscribe(x => RefreshGuildWarRedPointUpdate(x)));//入侵
        // This subscription is added to subscribe, so it is released with the others.
        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamHeadIconId.Subscribe((int x) => OnHeroHeadIconChanged(x)));
        // The chest badge has no stream. It is set once here and then again on
        // GuildChestRedpointUpdateEvent, which OnAfterOpen hooks.
        OnGuildChestRedpointUpdate();
        // The mail badge starts from the newMail count. Afterwards the BuildingMailGet and
        // BuildingMailColsed messages switch it on and off.
        mailRedPoint.gameObject.SetActive(Singleton<CharacterMgr>.Instance.newMail > 0);
    }
    private void RefreshGuildWarRedPointUpdate(bool _isShow)
    {
        warRedPoint.gameObject.SetActive(_isShow);
        unfoldRedPoint.gameObject.SetActive(guildModel.GetAllFunctionRedPoint());
    }
    private void OnGuildChestRedpointUpdate()
    {
        chestRedPoint.gameObject.SetActive(m_Biz.guildChestRedpoint);
        unfoldRedPoint.gameObject.SetActive(guildModel.GetAllFunctionRedPoint());
    }

    private void RefreshGuildPrayRedPoint(bool _isShow)
    {
        prayRedPoint.gameObject.SetActive(guildModel.IsPrayRedPointShow());
        unfoldRedPoint.gameObject.SetActive(guildModel.GetAllFunctionRedPoint());
    }

    private void RefreshHelpRedPoint(bool _isShow)
    {
        helpRedPoint.gameObject.SetActive(_isShow);
        unfoldRedPoint.gameObject.SetActive(guildModel.GetAllFunctionRedPoint());
    }

    private void RefreshHallRedPoint(bool _isShow)
    {
        hallRedPoint.gameObject.SetActive(_isShow);
        unfoldRedPoint.gameObject.SetActive(guildModel.GetAllFunctionRedPoint());
    }
    /// <summary>
    /// 收到表白界面的消息 显示表白红点
    /// </summary>
    private void OnShowMail(params object[] _objs)
    {
        mailRedPoint.gameObject.SetActive(true);
    }
    /// <summary>
    /// 收到表白界面关闭的误会 隐藏表白的红点
    /// </summary>
    /// <param name="_objs"></param>
    private void ColseShowMail(params object[] _objs)
    {
        mailRedPoint.gameObject.SetActive(false);
    }
    private void OnHeroHeadIconChanged(int iconId) {
        RefActor refActor = RefActor.GetRefData(iconId);
        // An icon id with no actor data leaves the current sprite as it is.
        if (refActor == null) {
            return;
        }
        RefIcon.SetSprite(imgHeroIcon, refActor.HeadIcon);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        for (int i = 0; i < btnFunctions.Count; i++)
            btnFunctions[i].OnClickAsObservable2().Subscribe(OnFunctionButtonClicked);
        btnExtend.onClick.AddListener(BtnExtend_OnClick);
        buttonMail.onClick.AddListener(BtnMail_OnClick);
        btnChat.onClick.AddListener(BtnChat_OnClick);                   //聊天
        btnNavigation.onClick.AddListener(BtnNavigation_OnClick);       //导航
        btnHeroIcon.onClick.AddListener(BtnHeroHead_OnClick);           //头像
        btnOpenUI.onClick.AddListener(BtnOpenUI_Click);          //接近建筑时打开建筑简介
        btnLeave.onClick.AddListener(BtnLeave_OnClick);                 //离开军团
        m_Biz.GuildChestRedpointUpdateEvent += OnGuildChestRedpointUpdate;
        MsgSender.RegisterMsg(SendType.BuildingMailGet, OnShowMail);
        MsgSender.RegisterMsg(SendType.BuildingMailColsed, ColseShowMail);
        MsgSender.RegisterMsg(SendType.GuildSceneCloseToBuilding, OnCloseToBuilding);
        MsgSender.RegisterMsg(SendType.GuildSceneCloseToBuildingOpen, OnCloseToBuildingOpen);
        MsgSender.RegisterMsg(SendType.GuildSceneLeaveBuilding, OnLeaveBuilding);
        WinMsg.RegisterMsg(WinMsgType.ReceiveShowChat, ShowChatInfo);
		GuildStage guildStage = Singleton<StageMgr>.Instance.Stage as GuildStage;
		// The joystick is enabled only when the current stage is a GuildStage that has one.
		// OnPreClose disables it under the same condition.
		if (guildStage != null && guildStage._JoyStick != null)
        {
            guildStage._JoyStick.Enable();
		}
       
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        for (int i = 0; i < btnFunctions.Count; i++)
        {
            btnFunctions[i].onClick.RemoveAllListeners();
        }
        MsgSender.UnregisterMsg(SendType.BuildingMailColsed, ColseShowMail);
        MsgSender.UnregisterMsg(SendType.BuildingMailGet, OnShowMail);
        MsgSender.UnregisterMsg(SendType.GuildSceneCloseToBuilding, OnCloseToBuilding);
        MsgSender.UnregisterMsg(SendType.GuildSceneCloseToBuildingOpen, OnCloseToBuildingOpen);
        MsgSender.UnregisterMsg(SendType.GuildSceneLeaveBuilding, OnLeaveBuilding);
        WinMsg.UnregisterMsg(WinMsgType.ReceiveShowChat, ShowChatInfo);
        m_Biz.GuildChestRedpointUpdateEvent -= OnGuildChestRedpointUpdate;
        btnExtend.onClick.RemoveAllListeners();
        buttonMail.onClick.RemoveAllListeners();
        btnChat.onClick.RemoveAllListeners();
        btnOpenUI.onClick.RemoveAllListeners();
        btnNavigation.onClick.RemoveAllListeners();
        btnHeroIcon.onClick.RemoveAllListeners();
        btnLeave.onClick.RemoveAllListeners();
        isOpenNavigation = false;
		GuildStage guildStage = Singleton<StageMgr>.Instance.Stage as GuildStage;
		if (guildStage != null && guildStage._JoyStick != null)
		{
			guildStage._JoyStick.Disable();
		}
	}

    #region 点击事件
    /// <summary>
    /// 展开聊天事件
    /// </summary>
    private void BtnExtend_OnClick()
    {
        UGUITool.IgnoreRaycast(btnExtend.gameObject, 0.5f);
        // The active upArrows marks the UpChatShow layout, with the list at y 24 and the mask at
        // 671x108. A click then switches to the other layout, with the list at y 0 and the mask at
        // 671x160.
        if (upArrows.activeSelf)
        {
            //收回聊天 
            downArrows.SetActive(true);
            upArrows.SetActive(false);
            goWorldChatListNew.transform.localPosition = goWorldChatListNew.transform.localPosition.SetY(0);
            goChatMaskNew.sizeDelta = new Vector2(671, 160);
        }
        else {
            UpChatShow();
        }
    }

    private void UpChatShow()
    {
            //展开聊天 
        upArrows.SetActive(true);
        downArrows.SetActive(false);
        goWorldChatListNew.transform.localPosition = goWorldChatListNew.transform.localPosition.SetY(24);
        goChatMaskNew.sizeDelta = new Vector2(671, 108);
    }

    private void InitChatShow()
    {
        // Unity's string form of StopCoroutine stops only coroutines started by name, so it pairs
        // with StartCoroutine("HideChatInfo").
        StopCoroutine("HideChatInfo");
        UpChatShow();
        // The strip stays hidden until the first chat message arrives.
        goChatMaskNew.gameObject.SetActive(false);
    }

    IEnumerator HideChatInfo()
    {
        //等待显示时间后隐藏聊天框
        yield return new WaitForSeconds(chatShowTime);
        goChatMaskNew.gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示聊天框
    /// </summary>
    private void ShowChatInfo(params object[] _objs)
    {
        //显示最新聊天内容
        ChatData cd = _objs[0] as ChatData;
        // A hidden strip is reset to the UpChatShow layout before it is shown. A visible strip
        // keeps the layout the user chose.
        if (!goChatMaskNew.gameObject.activeSelf)
        {
            UpChatShow();
            goChatMaskNew.gameObject.SetActive(true);
        }
        string pre = StringUtil.GetChatPrefix(cd.chatType, cd.PlayerName);
        // Voice messages show a localized placeholder instead of their content.
        var contentText = cd.specialType != ChatSpecialType.Voice ? cd.ChatContent : GameMessage.GetLang("VoiceMsg");
        goChatLayout.AddContent(cd, StringUtil.StringBuild(pre, " :", contentText));
        //显示一段时间后隐藏聊天框
        StopCoroutine("HideChatInfo");
        StartCoroutine("HideChatInfo");
    }
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        isOpenNavigation = false;
    }

    /// <summary>
    /// ESC按键由UIManager发来的ESC内容处理
    /// </summary>
    public bool OnEscapeClick()
    {
        // When Opened, this asks to leave and returns false. In any other state it returns true.
        if (windowState == WindowState.Opened)
        {
            BtnLeave_OnClick();
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// 打开当前建筑UI
    /// </summary>
    void BtnOpenUI_Click()
    {
        // -1 means no building is in reach, so the click is ignored.
        if (currentClosestBuildingId == -1)
        {
            return;
        }
        m_Biz.OpenFunctionWin(currentClosestBuildingId);
    }
    /// <summary>
    /// 点击离开按钮
    /// </summary>
    private void BtnLeave_OnClick()
    {

        // The flag is read once, before the dialog opens, and the confirm delegate uses that
        // captured value.
        bool isInCompetition = m_Biz.isInCompetition();
        string tip = isInCompetition ? "GuildWarPrepareTip2" : "GuildLevelScene";
        GameMessage.ConfirmCancelBox(GameMessage.GetLang(tip), GameMessage.GetLang("Cancel"),
            GameMessage.GetLang("Confirm"), () => { }, delegate
         {
             if (isInCompetition)
             {
                 // During a competition the exit goes through a server query.
                 // QueryGuildFightPrepareExitCallBack enters the main stage only when that query
                 // succeeds.
                 m_Biz.QueryGuildFightPrepareExit(Singleton<CharacterMgr>.Instance.PlayerId.Value, QueryGuildFightPrepareExitCallBack);
             }
             else
             {
                 SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(false);
             }
         });
    }
    private void QueryGuildFightPrepareExitCallBack(bool _isOk)
    {
        if (_isOk)
        {
            SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(false);
        }
    }
    /// <summary>
    /// 复合导航按钮的点击操作
    /// </summary>
    private void BtnNavigation_OnClick()
    {
        // Flips the state, turns the arrow, and tweens the panel in local space over 0.7 s, either
        // to the original position or to the original minus the panel height.
        if (isOpenNavigation)
        {
            isOpenNavigation = false;
            imgNavigationArrow.transform.eulerAngles = imgNavigationArrow.transform.eulerAngles.SetZ(270);
            iTween.MoveTo(rectNavigation.gameObject, iTween.Hash("position",
                navigationOriginalPos + new Vector3(0, -rectNavigation.rect.height, 0), "time", 0.7f, "islocal", true));
        }
        else
        {
            isOpenNavigation = true;
            imgNavigationArrow.transform.eulerAngles = imgNavigationArrow.transform.eulerAngles.SetZ(90);
            iTween.MoveTo(rectNavigation.gameObject, iTween.Hash("position", navigationOriginalPos, "time", 0.7f, "islocal", true));
        }
    }
    /// <summary>
    /// 主角头像按钮点击操作
    /// </summary>
    private void BtnHeroHead_OnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("TeamIconChangeWin", null, null);
    }

    private void BtnChat_OnClick()
    {
        IChatData interfaceData = Singleton<PersistentMgr>.Instance.GetInterface<IChatData>();
        // The world chat window opens only after the read call reports success through
        // BtnChatOnClickCallBack.
        interfaceData.ChatReadWorldChannel(BtnChatOnClickCallBack);
    }
    private void BtnMail_OnClick()
    {
        //检查目前的mail列表有没有数据 
        IMailBoxEditor mailBoxEditor = Singleton<PersistentMgr>.Instance.GetInterface<IMailBoxEditor>();
        // The mail click only starts the mail data setup. This window opens nothing for mail.
        mailBoxEditor.InitMailBoxData();
    }
    /// <summary>
    /// 聊天按钮回调
    /// </summary>
    /// <param name="_isOk"></param>
    private void BtnChatOnClickCallBack(bool _isOk)
    {
        if (_isOk)
        {
            ChatWinBiz biz = new ChatWinBiz(true);
            Singleton<UIWindowController>.Instance.OpenWindow("WorldChatWin", biz, null);
        }
    }
    /// <summary>
    /// 点击功能界面按钮
    /// </summary>
    /// <param name="button"></param>
    private void OnFunctionButtonClicked(Button button)
    {
        int index = btnFunctions.IndexOf(button);
        // IndexOf gives -1 for a button outside the list, so the logged index is always -1.
        if (index == -1)
        {
            CatDebugger.LogError(string.Format("找不到指定的功能索引 : {0}", index));
            return;
        }
        // Index 0 gives 1000 and index 8 gives 1008. If the config is missing, the method logs and
        // leaves currentClosestBuildingId unchanged.
        int refDataId = index + 1000;
        RefGuildBuilding refData = RefGuildBuilding.GetRefData(refDataId);
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("找不到指定的功能索引的静态配置表 : {0}", refDataId));
            return;
        }
        // Set before opening so that BtnOpenUI_Click later reopens the same building.
        currentClosestBuildingId = refDataId;
        m_Biz.OpenFunctionWin(currentClosestBuildingId);
        Player player = Singleton<PlayerMgr>.Instance.GetMainHero();
        // Turns on pathfinding and run speed for the main hero before tracking, so the hero runs
        // to the building's stand position. The same id and position are also passed to the
        // business object.
        player.UsePathFinding = true;
        player.MoveSpeed = player.RunSpeed;
        player.NormalizeSpeed = player.RunSpeed;
        player.TrackingTargetPosition(refData.standPos);
        m_Biz.TracingPosition(refDataId, refData.standPos);
    }

    #endregion
    private void OnCloseToBuildingOpen(params object[] values)
    {
    }

    private void OnCloseToBuilding(params object[] values)
    {
        int buildingId = -1;
        // The payload is parsed through ToString, so "1003" and the integer 1003 both give id
        // 1003. A payload that is not an integer dims the button but leaves
        // currentClosestBuildingId unchanged.
        if (int.TryParse(values[0].ToString(), out buildingId))
        {
            currentClosestBuildingId = buildingId;
            btnOpenUI.interactable = true;
            imgMaskOpenUI.color = Constant.CatColorWhite;
            imgMaskOpenUI1.color = Constant.CatColorWhite;
        }
        else
        {
            imgMaskOpenUI.color = new Color(0.2f, 0.2f, 0.2f, 1);
            imgMaskOpenUI1.color = new Color(0.2f, 0.2f, 0.2f, 1);
            btnOpenUI.interactable = false;
        }
    }

    private void OnLeaveBuilding(params object[] values)
    {
        // Uses the same dark grey and disabled state as a failed parse in OnCloseToBuilding.
        // Resetting the id to -1 makes BtnOpenUI_Click ignore clicks until the next proximity
        // message.
        imgMaskOpenUI.color = new Color(0.2f,0.2f,0.2f,1);
        imgMaskOpenUI1.color = new Color(0.2f, 0.2f, 0.2f, 1);
        btnOpenUI.interactable = false;
        currentClosestBuildingId = -1;
    }
}
