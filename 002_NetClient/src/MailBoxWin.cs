/*
 * Drives the mailbox window: a pooled, sorted list of mail rows plus a detail panel for the mail
 * held in MailBoxBiz.CurMail. AddSubscribe takes the biz from windowBiz, builds the rows from
 * GetAllMailData and subscribes to CurMail so that InitContentInfo shows each new current mail.
 * OnAfterOpen wires the buttons and the biz OpenMailEvent and GetRewareEvent, and OnPreClose
 * unwires the same set. One reward is claimed through IMailBoxGet and all rewards through the biz,
 * and Refreshlist then drops rows whose mail is gone. Update hides the contents of rows lying
 * outside a vertical band around the scroll position.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class MailBoxWin : UIBaseWindow, IEscapeClickHandler
{
    #region UI look obj
    //===================================
    GameObject goMailList;
    GameObject goGridMailList;
    Button btnCloseMailList;
    Button btnAuto;

    GameObject goMailDetails;
    GameObject goItemList;
    Button btnGetReceive;
    Button btnClosed;
    Text txtTitle;
    Text txtPlayerName;
    Text txtMailDetails;
    Text txtAddresser;

    GameObject goNull;

    /// <summary>
    /// 遮罩按钮
    /// </summary>
    private Button Btn_Mask;

    private Button activityBtn;
    private Button backpackBtn;
    private Button seeheroBtn;
    private Button taskBtn;
    //===================================

    /// <summary>
    /// 业务操作相关
    /// </summary>
    MailBoxBiz mailBiz;
    
    #endregion 

    #region look obj load

    /// <summary>
    /// Pool of row components reused across list builds; InitListInfo only grows it, and
    /// Refreshlist removes rows whose mail has left the biz data.
    /// </summary>
    List<Go_MailAbstract> mailAbstractList = new List<Go_MailAbstract>();
    /// <summary>
    /// True when the current stage is a MainStage; it decides whether the empty-mailbox panel with
    /// its guide buttons may show.
    /// </summary>
    bool isInCity = true;

    GridLayoutGroup grid;
    GameObject mailRowPrefab;

    /// <summary>
    /// Subscription to the shown award mail's IsGetObtain, kept so it can be disposed when another
    /// mail is shown or the window closes.
    /// </summary>
    IDisposable getposable;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goMailList = transform.Find("Go_MailList").gameObject;
        goGridMailList = goMailList.transform.Find("Go_Scroll/Go_GridMailList").gameObject;
        grid = goGridMailList.GetComponent<GridLayoutGroup>();
        btnCloseMailList = UGUITool.GetChildControl<Button>(goMailList, "Btn_CloseMailList");
        btnAuto = UGUITool.GetChildControl<Button>(goMailList, "Btn_Auto");

        goMailDetails = transform.Find("Go_MailDetails").gameObject;
        btnGetReceive = UGUITool.GetChildControl<Button>(goMailDetails, "Go_MailDetails/Btn_GetReceive");
        btnClosed = UGUITool.GetChildControl<Button>(goMailDetails, "Go_MailDetails/Btn_Closed");
        txtTitle = UGUITool.GetChildControl<Text>(goMailDetails, "Go_MailDetails/Go_Details/Txt_Title");
        txtPlayerName = UGUITool.GetChildControl<Text>(goMailDetails, "Go_MailDetails/Go_Details/Txt_PlayerName");
        txtMailDetails = UGUITool.GetChildControl<Text>(goMailDetails, "Go_MailDetails/Go_Details/Txt_MailDetails");
        txtAddresser = UGUITool.GetChildControl<Text>(goMailDetails, "Go_MailDetails/Go_Details/Txt_Addresser");
        goItemList = transform.Find("Go_MailDetails/Go_MailDetails/Go_Details/Go_ScrollRect/Go_ItemList").gameObject;

        goNull = transform.Find("Go_MailList/Go_Null").gameObject;
        Btn_Mask = UGUITool.GetChildControl<Button>(gameObject, "Go_MailDetails/Btn_Mask"); //mail details mask
        activityBtn = UGUITool.GetChildControl<Button>(this.gameObject, "Go_MailList/Go_Null/Go_BtnList/Btn_Guide0");
        backpackBtn = UGUITool.GetChildControl<Button>(this.gameObject, "Go_MailList/Go_Null/Go_BtnList/Btn_Guide1");
        seeheroBtn = UGUITool.GetChildControl<Button>(this.gameObject, "Go_MailList/Go_Null/Go_BtnList/Btn_Guide2");
        taskBtn = UGUITool.GetChildControl<Button>(this.gameObject, "Go_MailList/Go_Null/Go_BtnList/Btn_Guide3");
        rankpos = 344.5f;
    }
    #endregion

    #region UI Response Event
    //---
    public bool OnEscapeClick()
    {
        // The escape press is only consumed while the window is fully open; otherwise false is
        // returned and nothing is closed.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
            return true;
        }
        return false;
    }
    #endregion

    #region Windows logic function

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Home camera input is switched off while the mailbox is open and back on in OnPreClose;
        // IsValid guards scenes without that manager.
        if (SingletonMonoBehaviour<HomeCameraMgr>.IsValid())
        {
            SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
        }
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnCloseMailList.onClick.AddListener(On_BtnCloseMailList);
        btnGetReceive.onClick.AddListener(BtnGetReceive_OnClick);
        btnClosed.onClick.AddListener(On_BtnClosed);
        activityBtn.onClick.AddListener(ActivityBtn_OnClick);
        backpackBtn.onClick.AddListener(BackpackBtn_OnClick);
        seeheroBtn.onClick.AddListener(SeeheroBtn_OnClick);
        taskBtn.onClick.AddListener(TaskBtn_OnClick);
        btnAuto.onClick.AddListener(BtnAuto_OnClick);
        Btn_Mask.onClick.AddListener(BtnMask_OnClick);

        // These handlers are removed in OnPreClose; a C# event would otherwise gain another copy
        // of each handler on every reopen.
        mailBiz.OpenMailEvent += LookMail;
        mailBiz.GetRewareEvent += Refreshlist;
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        if (SingletonMonoBehaviour<HomeCameraMgr>.IsValid())
        {
            SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;
        }
        // RemoveAllListeners pairs with the AddListener calls in OnAfterOpen, so each reopen
        // starts with one listener per button.
        btnCloseMailList.onClick.RemoveAllListeners();
        btnGetReceive.onClick.RemoveAllListeners();
        btnClosed.onClick.RemoveAllListeners();
        activityBtn.onClick.RemoveAllListeners();
        backpackBtn.onClick.RemoveAllListeners();
        seeheroBtn.onClick.RemoveAllListeners();
        taskBtn.onClick.RemoveAllListeners();
        btnAuto.onClick.RemoveAllListeners();
        Btn_Mask.onClick.RemoveAllListeners();
        ResetWindow();

        mailBiz.OpenMailEvent -= LookMail;
        mailBiz.GetRewareEvent -= Refreshlist;

        // Ends the IsGetObtain subscription of the last shown award mail.
        if (getposable != null)
        {
            getposable.Dispose();
        }
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
        // isInCity must be set before InitListInfo, which reads it for the empty panel.
        isInCity = (stage != null);
        // SetWindowBiz has to come first because InitListInfo and the CurMail subscription both
        // use mailBiz.
        SetWindowBiz();
        InitListInfo(mailBiz.GetAllMailData());
        // Each new CurMail value goes to InitContentInfo, which returns early on null.
        subscribe.Add(mailBiz.CurMail.Subscribe(x => {
            InitContentInfo(x);
        }));
    }

    void GetChange(bool _isget)
    {
        // The receive button shows only while the attachment is still unclaimed.
        btnGetReceive.gameObject.SetActive(!_isget);
    }

    /// <summary>
    ///初始化 业务对象 
    /// </summary>
    protected void SetWindowBiz()
    {
        mailBiz = windowBiz as MailBoxBiz;
    }
    #endregion

    #region Customize Window Function

    /// <summary>
    /// reset window
    /// </summary>
    private void ResetWindow()
    {
        // Puts the list back at its origin and hides the detail panel and every pooled row; the
        // rows stay in the pool for the next build.
        goMailList.transform.localPosition = Vector3.zero;
        goMailDetails.SetActive(false);
        for (int i = 0; i < mailAbstractList.Count; i++)
        {
            mailAbstractList[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 初始化邮件列表
    /// </summary>
    /// <param name="_maillist"></param>
    private void InitListInfo(List<MailData> _maillist)
    {
        //无邮件
        if (_maillist == null || _maillist.Count == 0)
        {
            // With no mail, the guide panel shows only in the main stage, and the method returns
            // before the prefab is loaded or any row is touched.
            goNull.SetActive(isInCity);
            return;
        }
        goNull.SetActive(false);
        if (mailRowPrefab == null)
        {
            // The row prefab is loaded on the first non-empty build and kept for later growth.
            mailRowPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_MailAbstract_MailList", false, true);
        }

        SortList(_maillist);

        // The pool grows by the shortfall only: with 3 rows pooled and 5 mails, 2 rows are made;
        // with 5 pooled and 3 mails, none are made and rows 3 and 4 are hidden below.
        if (_maillist.Count > mailAbstractList.Count)
        {
            int missingRows = _maillist.Count - mailAbstractList.Count;
            for (int j = 0; j < missingRows; j++)
            {
                GameObject objMail = Instantiate(mailRowPrefab);
                Transform transMail = objMail.transform;
                objMail.transform.SetParent(goGridMailList.transform);
                Go_MailAbstract mailAbstract = UGUITool.AddMissingComponent<Go_MailAbstract>(objMail);

                // After reparenting, z is reset to 0 and scale to one while x and y are kept.
                transMail.localPosition = new Vector3(transMail.localPosition.x, transMail.localPosition.y, 0);
                transMail.localScale = Vector3.one;
                mailAbstractList.Add(mailAbstract);               
            }
        }

        for (int i = 0; i < mailAbstractList.Count; i++)
        {
            if (i < _maillist.Count)
            {
                mailAbstractList[i].gameObject.SetActive(true);
                mailAbstractList[i].InitInfo(_maillist[i], mailBiz);
            }
            else
            {
                mailAbstractList[i].gameObject.SetActive(false);
            }
        } 

        // The one-click claim button is shown only when the biz reports an award mail.
        btnAuto.gameObject.SetActive(mailBiz.IsHaveAwardMail());
    }
    /// <summary>
    /// 初始化邮件详细显示
    /// </summary>
    /// <param name="_data"></param>
    private void InitContentInfo(MailData _data)
    {
        // A null current mail leaves the detail panel as it is.
        if (_data == null)
            return;

        // The previous award subscription ends before a new one starts, so only the shown mail
        // drives the receive button.
        if (getposable != null)
        {
            getposable.Dispose();
        }

        goMailDetails.SetActive(true);
        //检验附件 是否已领取
        if (mailBiz.CurMail.Value != null && _data.mailitemType == MailitemType.Award)
        {
            // IsGetObtain feeds GetChange, so the receive button hides once the attachment is
            // claimed; the value is read from CurMail.Value rather than _data.
            getposable = mailBiz.CurMail.Value.IsGetObtain.Subscribe(_isget => GetChange(_isget));

            btnClosed.gameObject.SetActive(false);
            goItemList.gameObject.SetActive(true);

        }
        else
        {
            // Non-award mails have nothing to claim, so they get only the close button and no item
            // list.
            btnGetReceive.gameObject.SetActive(false);
            btnClosed.gameObject.SetActive(true);
            goItemList.gameObject.SetActive(false);
        }
        // Headline follows a "type,text" form: "0,Key" shows the localized Key, "1,Hello" shows
        // Hello, and a headline with no comma or a non-integer first segment is shown whole. Only
        // segment 1 is displayed.
        string[] titleArr = _data.Headline.Split(',');
        int titleType = 1;
        if (int.TryParse(titleArr[0], out titleType) && titleArr.Length >= 2)
        {
            if (titleType == 0)
            {
                txtTitle.text = GameMessage.GetLang(titleArr[1]);
            }
            else
            {
                txtTitle.text = titleArr[1];
            }
            
           
        }
        else
        {
            txtTitle.text = _data.Headline;
           
        }

        string[] detailArr = _data.Content.Split(',');
        int contentType = 1;
        // Content is handled the same way, but type 0 goes through MailMessageReader. A numeric
        // type other than 0 shows the text as is.
        if (int.TryParse(detailArr[0], out contentType) && detailArr.Length >= 2)
        {
            if (contentType == 0)
            {
                // Example: "0,CloudIronProduceContent,5" gives the localized
                // CloudIronProduceContent template formatted with level 5.
                txtMailDetails.text = MailMessageReader(detailArr);
            }
            else
            {
                txtMailDetails.text = detailArr[1];
            }
           
        }
        else
        {
            txtMailDetails.text = _data.Content;
        }
        //自己的名字
        txtPlayerName.text = Singleton<CharacterMgr>.Instance.TeamName.Value;
     

        string[] senderArr = _data.SenderName.Split(',');
        int senderType = 1;
        // SenderName uses the same "type,text" rule, and every branch prefixes the localized
        // MailFromText label and ": ".
        if (int.TryParse(senderArr[0], out senderType) && senderArr.Length >= 2)
        {
            string localizedSender = GameMessage.GetLang("MailFromText") + ": " + GameMessage.GetLang(senderArr[1]);
            string rawSender = GameMessage.GetLang("MailFromText") + ": " + senderArr[1];
            txtAddresser.text = senderType == 0 ? localizedSender : rawSender;
        }
        else
        {
            txtAddresser.text = GameMessage.GetLang("MailFromText") + ": " + _data.SenderName;
            
        }
        // Item slots are rebuilt from MainItem for every mail, award or not.
        InitItemList(_data);



    }

    void CleanItemList()
    {
        // Hides pooled slots without destroying them.
        for (int i = 0; i < mailItemList.Count; i++)
        {
            mailItemList[i].gameObject.SetActive(false);
        }
    }

    List<ItemSlotCtrl> mailItemList = new List<ItemSlotCtrl>();
    GameObject mailItemPrefab;

    void InitItemList(MailData _data)
    {
        // With no items, every slot is hidden and the method returns before the prefab is loaded.
        if (_data == null || _data.MainItem.Count == 0)
        {
            CleanItemList();
            return;
        }

        if (mailItemPrefab == null)
        {
            mailItemPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_MailDetailsItem_WinMailBox", false, true);
        }

        // Uses the same grow-only pooling as the mail rows: slots beyond MainItem.Count are
        // hidden, not destroyed.
        if (_data.MainItem.Count > mailItemList.Count)
        {
            int missingSlots = _data.MainItem.Count - mailItemList.Count;
            for (int j = 0; j < missingSlots; j++)
            {
                GameObject objMailItem = Instantiate(mailItemPrefab);
                Transform transMailItem = objMailItem.transform;
                objMailItem.transform.SetParent(goItemList.transform);                
                ItemSlotCtrl mailItem = UGUITool.AddMissingComponent<ItemSlotCtrl>(objMailItem);
              
                transMailItem.localPosition = new Vector3(transMailItem.localPosition.x, transMailItem.localPosition.y, 0);
                transMailItem.localScale = Vector3.one;
                mailItemList.Add(mailItem);
            }
        }

        for (int i = 0; i < mailItemList.Count; i++)
        {
            if (i < _data.MainItem.Count)
            {
                mailItemList[i].gameObject.SetActive(true);
                // Each visible slot shows one MainItem entry's ItemID and Quantity.
                mailItemList[i].Init(_data.MainItem[i].ItemID, _data.MainItem[i].Quantity);
            }
            else
            {
                mailItemList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Builds type-0 content text from the split parts: index 1 is a message key that chooses the
    /// case, and later indexes are its arguments. Parse failures log an error and return an empty
    /// string.
    /// </summary>
    string MailMessageReader(string[] _msgArr)
    {
        int _rankingName = 0;

        switch (_msgArr[1])
        {
            case "DuelistDailyContent":
                List<RefDuelistTitle> _allRefDuelistTitle = RefDuelistTitle.GetAllRefDuelistTitle();
                int _totlescore;
                if (!int.TryParse(_msgArr[2], out _totlescore))
                {
                    CatDebugger.LogError("积分数据异常",_msgArr[2]);
                    return string.Empty;
                }
                // Picks the first title whose Score is at least the total, and if none is, the
                // loop leaves the last index. With scores 100, 300 and 600, a total of 250 stops
                // at index 1 and a total of 700 falls through to index 2.
                for (var i = 0; i < _allRefDuelistTitle.Count; i++)
                {
                    _rankingName = i;
                    if (_totlescore <= _allRefDuelistTitle[i].Score)
                    {
                        return GameMessage.GetLang(_msgArr[1], GameMessage.GetLang(_allRefDuelistTitle[_rankingName].TitleName));
                    }
                }
                return GameMessage.GetLang(_msgArr[1], GameMessage.GetLang(_allRefDuelistTitle[_rankingName].TitleName));
           
            case "ArenaRankContent":
                
                int _passRank = 0;
                int _playerRank = 0;
                // Index 3 is the rank and index 2 selects the Grading_ key:
                // "0,ArenaRankContent,3,15" passes the localized Grading_3 and 15 as arguments.
                if (!int.TryParse(_msgArr[3], out _passRank))
                {
                    CatDebugger.LogError("排名数据异常", _msgArr[3]);
                    return string.Empty;
                }
                if (!int.TryParse(_msgArr[2], out _playerRank))
                {
                    CatDebugger.LogError("所在段位数据异常", _msgArr[2]);
                    return string.Empty;
                }
                return GameMessage.GetLang(_msgArr[1], GameMessage.GetLang("Grading_" + _playerRank.ToString()), _passRank);

            case "CloudIronProduceContent":
                int _level;
                if (!int.TryParse(_msgArr[2], out _level))
                {
                    CatDebugger.LogError("数据异常", _msgArr[2]);
                    return string.Empty;
                }
                return GameMessage.GetLang(_msgArr[1], _level);
            case "GuildAcceptMailContent":
                if (string.IsNullOrEmpty(_msgArr[2]))
                {
                    CatDebugger.LogError("数据异常", _msgArr[2]);
                    return string.Empty;
                }

                // Index 2 is placed into the localized template unchanged.
                return string.Format(GameMessage.GetLang(_msgArr[1]), _msgArr[2]);
            default:
                // For any other key with an argument, the localized template is formatted with
                // index 2, and the raw key is returned if that gives an empty string. With only a
                // key, the localized text is used unless it is empty. An empty key is returned as
                // it stands.
                if (!string.IsNullOrEmpty(_msgArr[1]) && _msgArr.Length > 2)
                {
                    string template = string.Format(GameMessage.GetLang(_msgArr[1]), _msgArr[2]);
                    if (string.IsNullOrEmpty(template))
                    {
                        return _msgArr[1];
                    }
                    return template;
                }
                else if (!string.IsNullOrEmpty(_msgArr[1]) && _msgArr.Length == 2)
                {
                    if (GameMessage.GetLang(_msgArr[1]) != string.Empty)
                    {
                        return GameMessage.GetLang(_msgArr[1]);
                    }
                    return _msgArr[1];
                }
                else
                {
                    return _msgArr[1];
                }
        }
    }

    private void DrawMailDetail()
    {   
    }
    #endregion

    #region Regularly refresh

    float pos;
    private float rankpos = 344.5f;

    protected override void Update()
    {
        // Row visibility is recomputed only after the grid has moved more than 100 from the last
        // recorded position, not on every frame; the recorded position is clamped between rankpos
        // and 6737.
        if (Mathf.Abs(goGridMailList.transform.localPosition.y - pos) > 100)
        {
            pos = Mathf.Clamp(goGridMailList.transform.localPosition.y, rankpos, 6737f);

            for (int i = 0; i < mailAbstractList.Count; i++)
            {
                // A row's goMail stays active while its y lies inside a band that shifts with the
                // grid's offset from rankpos. At grid y 344.5 the band runs from -1333 to 120; at
                // 844.5 it runs from -1833 to -380.
                if (mailAbstractList[i].transform.localPosition.y < 120 - (goGridMailList.transform.localPosition.y - rankpos)
                    && mailAbstractList[i].transform.localPosition.y > -1333 - (goGridMailList.transform.localPosition.y - rankpos))
                {
                    mailAbstractList[i].goMail.SetActive(true);
                }
                else
                {
                    mailAbstractList[i].goMail.SetActive(false);
                }
            }

        }

    }

    #endregion
    /// <summary>
    /// 一键领取回调方法
    /// </summary>
    /// <param name="_isOk"></param>
    private void GetAllAwardCallBack(bool _isOk)
    {
        // A failed claim does nothing; on success the batch's hero, equipment and item sets open
        // in AwardReceiveWin and the list is refreshed.
        if (_isOk)
        {
            NetClient.GainItemBatch itemBatch = mailBiz.GetGainItemBatch();

            AwardReceiveBiz _gainbiz = new AwardReceiveBiz(itemBatch._hero_set, itemBatch._equip_set, itemBatch._item_set);
            Singleton<UIWindowController>.Instance.OpenWindow(nameof(AwardReceiveWin), _gainbiz);
            Refreshlist();
        }
    }

    private void BtnMask_OnClick()
    {
        // Clicking the mask closes the detail panel.
        if (goMailDetails.activeSelf)
        {
            goMailDetails.SetActive(false);
        }
    }

    private void BtnAuto_OnClick()
    {
        // IgnoreRaycast with 0.5 is applied to the button before the request goes out.
        UGUITool.IgnoreRaycast(btnAuto.gameObject, 0.5f);
        mailBiz.GetAllAward(GetAllAwardCallBack);
    }


    #region 获取途径

    private void ActivityBtn_OnClick()
    {
        QuicklySkipProcessor.GotoAcitivityHall();
    }

    private void BackpackBtn_OnClick()
    {
        QuicklySkipProcessor.GotoBackpack();
    }

    private void SeeheroBtn_OnClick()
    {
        QuicklySkipProcessor.GotoHeroList();
    }

    private void TaskBtn_OnClick()
    {
        QuicklySkipProcessor.GotoMainLineQuest();
    }
    #endregion

    #region BtnEvent
    private void On_BtnCloseMailList()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(nameof(MailBoxWin));
    }
    #endregion

    #region MailData
    /// <summary>
    /// 排序
    /// </summary>
    /// <param name="_maillist"></param>
    void SortList(List<MailData> _maillist)
    {
        // Unread mails come first, and within the same read state a larger GetTime comes first:
        // unread 50, read 90 and unread 70 sort to unread 70, unread 50, read 90.
        _maillist.Sort((mail1, mail2) =>
        {
            if (mail1.IsRead.Value == false && mail2.IsRead.Value == true)
            {
                return -1;
            }
            else if ((mail1.IsRead.Value == false && mail2.IsRead.Value == false) ||
                (mail1.IsRead.Value == true && mail2.IsRead.Value == true))
            {
                if(mail1.GetTime > mail2.GetTime)
                {
                    return -1;
                }else if(mail1.GetTime < mail2.GetTime)
                {
                    return 1;
                }else
                {
                    return 0;
                }
            }
            else 
            {
                return 1;
            }
        });
    }

    private void On_BtnClosed()
    {
        goMailDetails.SetActive(false);
    }

    private void BtnGetReceive_OnClick()
    {
        UGUITool.IgnoreRaycast(btnGetReceive.gameObject, 0.5f);
        // A full backpack stops the claim with a tip before any request is made.
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200, 1);
            return;
        }
        IMailBoxGet iMailboxGet = Singleton<PersistentMgr>.Instance.GetInterface<IMailBoxGet>();
        // Claims by the current mail's Mail_Id; nothing is sent when there is no current mail.
        if (mailBiz!=null && mailBiz.CurMail.Value != null)
        {
            iMailboxGet.GetRewAward(mailBiz.CurMail.Value.Mail_Id);
        }
    }

    void LookMail()
    {
        // Runs when the biz raises OpenMailEvent.
        goMailDetails.SetActive(true);
    }

    void Refreshlist()
    {
        // Rows are only removed here, so surviving rows keep the order and contents from their
        // last build.
        goMailDetails.SetActive(false);
        List<MailData> mailDatas = mailBiz.GetAllMailData();
        // Walks backward so that removing a row does not shift rows not yet checked.
        for (int i = mailAbstractList.Count - 1; i >= 0; i--)
        {
            if (!mailDatas.Contains(mailAbstractList[i].data))
            {
                mailAbstractList[i].DisposeSubscribe();
                UnityEngineExtends.Destroy(mailAbstractList[i].gameObject);
                mailAbstractList.Remove(mailAbstractList[i]);
            }
        }
        // The empty-state panel and the one-click button are recomputed after the removals.
        goNull.SetActive(mailAbstractList.Count == 0 && isInCity);
        btnAuto.gameObject.SetActive(mailBiz.IsHaveAwardMail());

    }

    #endregion
}
