/*
 * Shows the player's profile panel: account ID, guild name, team name, level, combat power, VIP
 * name, head icon, an experience bar, and energy and vigor recovery timers. It also has a rename
 * sub-panel and buttons that open other windows or send UI messages. The base window calls
 * OnInitGUI to find the child controls, OnPreOpen to fill one-off values, OnAfterOpen to attach
 * click handlers and the ActivityOver message, and OnPreClose to remove them again. AddSubscribe
 * ties the CharacterMgr and CurrencyMgr values to the refresh methods so the panel redraws when
 * they change. While the window is open the home camera is kept from taking input, and the
 * CharacterInputCtr component works with the window's own click handler to switch the rename
 * placeholder colour.
 */
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UniRx;
using System;


/// <summary>
/// Implements IPointerClickHandler to restore the rename placeholder colour, and
/// IEscapeClickHandler so the back key closes the rename panel before the window itself.
/// </summary>
public class CharacterInfoWin : UIBaseWindow, IPointerClickHandler, IEscapeClickHandler
{

    private Image Img_HeadIcon;
    private Image Img_HeadFrame;
    private Text Txt_Level;

    private Button Btn_HeadPortraitChange;
    private Button Btn_Setting;
    private Button Btn_VIP;
    private Button Btn_ActivityNotice;

    private Text Txt_AccountID;
    private Text Txt_Name;
    private Button Btn_ChangeName;
    private Text Txt_TeamPower;
    private Button Btn_PowerUp;
    private Text Txt_TeamLevel;
    private Slider Pgb_Exp;
    private Text Txt_Exp;
    private Text Txt_GuildName;
    private Text Txt_EnergyCount;
    private Text Txt_Time;
    private Text Txt_Time_Vigor;
    private Text Txt_VigorCount;


    private GameObject Go_Rename;

    private Button Btn_Bg;
    private Button Btn_Confirm;
    private Button Btn_Cancel;
    private Button Btn_Random;
    private InputField Ipf_Account;
    private Text Placeholder;

    private Button Btn_Quit;
    private Button Btn_Close;

    private Image Img_Diamond;
    private Text Txt_Tips;
    private Text Txt_DiamondCost;
    private Text Txt_EnergyEveryTime;
    private Text Txt_VigorEveryTime;
    private Button Btn_Resources;
    private Button Btn_UserCenter;

    /// <summary>
    /// Created in AddSubscribe and used by rename confirmation and random-name requests, so those
    /// handlers rely on AddSubscribe having run.
    /// </summary>
    private CharacterInfoBiz biz;
    /// <summary>
    /// Experience row for the team level read in OnPreOpen; OnTeamExpChange divides by its
    /// PlayerExp and does nothing while it is null.
    /// </summary>
    private RefPlayerExp data;

    private string name;
    /// <summary>
    /// Character-count bounds for a new name, loaded once in OnInitGUI and compared with the input
    /// field's text length in Btn_Confirm_OnClick.
    /// </summary>
    private int nameLimitMax;
    private int nameLimitMin;
    /// <summary>
    /// Seconds until energy, or vigor, is completely refilled; recomputed in the recovery-time
    /// handlers each time the remaining time changes.
    /// </summary>
    private int time_EnergyMax;
    private int time_VigorMax;


    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        nameLimitMax = RefLanguageStringLength.GetStringLength("NameBitLmit");
        nameLimitMin = RefLanguageStringLength.GetStringLength("NameBitLmit_1");

        Img_HeadIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_HeadPortrait/Img_HeadMask/Img_HeadIcon");
        Img_HeadFrame = UGUITool.GetChildControl<Image>(gameObject, "Go_HeadPortrait/Img_HeadFrame");
        Txt_Level = UGUITool.GetChildControl<Text>(gameObject, "Go_HeadPortrait/Txt_Level");
        Btn_HeadPortraitChange = UGUITool.GetChildControl<Button>(gameObject, "Go_BtnList/Btn_HeadPortraitChange");
        Btn_ActivityNotice = UGUITool.GetChildControl<Button>(gameObject, "Go_BtnList/Btn_ActivityNotice");
        Btn_Setting = UGUITool.GetChildControl<Button>(gameObject, "Btn_Setting");
        Btn_VIP = UGUITool.GetChildControl<Button>(gameObject, "Btn_VIP");

        Txt_AccountID = UGUITool.GetChildControl<Text>(gameObject, "Go_CharacterInfo/Go_Account/Go_AccountId/Txt_AccountID");
        Txt_Name = UGUITool.GetChildControl<Text>(gameObject, "Go_CharacterInfo/Go_Name/Txt_Name");
        Btn_ChangeName = UGUITool.GetChildControl<Button>(gameObject, "Go_BtnList/Btn_ChangeName");
        Txt_TeamPower = UGUITool.GetChildControl<Text>(gameObject, "Go_CharacterInfo/Go_Level/Go_TeamPower/Txt_TeamPower");
        Btn_PowerUp = UGUITool.GetChildControl<Button>(gameObject, "Go_BtnList/Btn_PowerUp");
        Txt_TeamLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_CharacterInfo/Go_Level/Go_TeamLevel/Txt_TeamLevel");
        Pgb_Exp = UGUITool.GetChildControl<Slider>(gameObject, "Go_CharacterInfo/Go_Level/Go_TeamExp/Pgb_Exp");
        Txt_Exp = UGUITool.GetChildControl<Text>(gameObject, "Go_CharacterInfo/Go_Level/Go_TeamExp/Txt_Exp");
        Txt_GuildName = UGUITool.GetChildControl<Text>(gameObject, "Go_CharacterInfo/Go_UnionName/Txt_GuildName");
        Txt_EnergyCount = UGUITool.GetChildControl<Text>(gameObject, "Go_CharacterInfo/Go_EnergyEveryTime/Txt_Time");
        Txt_Time = UGUITool.GetChildControl<Text>(gameObject, "Go_CharacterInfo/Go_EnergyNext/Txt_Time");
        Txt_VigorCount = UGUITool.GetChildControl<Text>(gameObject, "Go_CharacterInfo/Go_VigorEveryTime/Txt_Time");
        Txt_Time_Vigor = UGUITool.GetChildControl<Text>(gameObject, "Go_CharacterInfo/Go_VigorNext/Txt_Time");

        // The rename panel root is found with transform.Find and its controls are looked up
        // relative to it; toggling this root shows or hides the whole sub-panel.
        Go_Rename = transform.Find("Go_Rename").gameObject;
        Btn_Bg = UGUITool.GetChildControl<Button>(Go_Rename, "Btn_Bg");
        Btn_Confirm = UGUITool.GetChildControl<Button>(Go_Rename, "Go_Rename/Btn_Confirm");
        Btn_Cancel = UGUITool.GetChildControl<Button>(Go_Rename, "Go_Rename/Btn_Cancel");
        Btn_Random = UGUITool.GetChildControl<Button>(Go_Rename, "Go_Rename/Btn_Random");
        Ipf_Account = UGUITool.GetChildControl<InputField>(Go_Rename, "Go_Rename/Ipf_Account");
        // Attaches CharacterInputCtr so pressing the input field turns its placeholder gray;
        // OnPointerClick turns it back to white.
        UGUITool.AddMissingComponent<CharacterInputCtr>(Ipf_Account.gameObject);
        Placeholder = UGUITool.GetChildControl<Text>(Ipf_Account.gameObject, "Placeholder");

        Btn_Quit = UGUITool.GetChildControl<Button>(gameObject, "Btn_Quit");

        Btn_Close = UGUITool.GetChildControl<Button>(gameObject, "Btn_Close");

        Img_Diamond = UGUITool.GetChildControl<Image>(Go_Rename, "Go_Rename/Img_Btn");
        Txt_Tips = UGUITool.GetChildControl<Text>(Go_Rename, "Go_Rename/Txt_Tips");
        Txt_DiamondCost = UGUITool.GetChildControl<Text>(Go_Rename, "Go_Rename/Img_Btn/Txt_DiamondCost");

        Txt_EnergyEveryTime = UGUITool.GetChildControl<Text>(gameObject, "Go_CharacterInfo/Go_EnergyEveryTime/Txt_Time");
        Txt_VigorEveryTime = UGUITool.GetChildControl<Text>(gameObject, "Go_CharacterInfo/Go_VigorEveryTime/Txt_Time");
        Btn_Resources = UGUITool.GetChildControl<Button>(gameObject, "Go_BtnList/Btn_Resources");
        Btn_UserCenter = UGUITool.GetChildControl<Button>(gameObject, "Go_BtnList/Btn_UserCenter");
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // Stops the home camera from reacting to input behind the window; Update keeps it off and
        // OnPreClose turns it back on.
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;

        Txt_AccountID.text = Singleton<CharacterMgr>.Instance.PlayerId.Value.ToString();
        // A GuildId of 0 means no guild, so the localized NotJoin text is shown instead of a guild
        // name.
        Txt_GuildName.text = (Singleton<CharacterMgr>.Instance.GuildId.Value != 0 ? Singleton<CharacterMgr>.Instance.GuildName.Value.ToString() : GameMessage.GetLang("NotJoin"));
        // Looked up once per opening, so the experience bar uses the team level the window was
        // opened with.
        data = RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value);

        // Each opening starts with the rename panel closed and the random-name button hidden.
        Go_Rename.SetActive(false);
        Btn_Random.gameObject.SetActive(false);
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Every listener added here is removed in OnPreClose, so reopening the window does not
        // stack duplicate handlers.
        Btn_HeadPortraitChange.onClick.AddListener(Btn_HeadPortraitChange_OnClick);
        Btn_Setting.onClick.AddListener(Btn_Setting_OnClick);
        Btn_VIP.onClick.AddListener(Btn_VIP_OnClick);
        Btn_ChangeName.onClick.AddListener(Btn_ChangeName_OnClick);
        Btn_PowerUp.onClick.AddListener(Btn_PowerUp_OnClick);
        Btn_Bg.onClick.AddListener(Btn_Bg_OnClick);
        Btn_Confirm.onClick.AddListener(Btn_Confirm_OnClick);
        Btn_Cancel.onClick.AddListener(Btn_Cancel_OnClick);
        Btn_Random.onClick.AddListener(Btn_Random_OnClick);
        Btn_Quit.onClick.AddListener(Btn_Quit_OnClick);
        Btn_Close.onClick.AddListener(Btn_Close_OnClick);
        Btn_Resources.onClick.AddListener(Btn_Resources_OnClick);
        Btn_UserCenter.onClick.AddListener(Btn_UserCenter_OnClick);
        Btn_ActivityNotice.onClick.AddListener(Btn_ActivityNotice_OnClick);

        // Paired with UnregisterMsg in OnPreClose; while the window is open, an ActivityOver
        // message shows the ActivityEnd tip.
        WinMsg.RegisterMsg(WinMsgType.ActivityOver, ShowTip);
    }
    protected override void OnPreClose()
    {
        Btn_HeadPortraitChange.onClick.RemoveAllListeners();
        Btn_Setting.onClick.RemoveAllListeners();
        Btn_VIP.onClick.RemoveAllListeners();
        Btn_ChangeName.onClick.RemoveAllListeners();
        Btn_PowerUp.onClick.RemoveAllListeners();
        Btn_Bg.onClick.RemoveAllListeners();
        Btn_Confirm.onClick.RemoveAllListeners();
        Btn_Cancel.onClick.RemoveAllListeners();
        Btn_Random.onClick.RemoveAllListeners();
        Btn_Quit.onClick.RemoveAllListeners();
        Btn_Close.onClick.RemoveAllListeners();
        Btn_Resources.onClick.RemoveAllListeners();
        Btn_UserCenter.onClick.RemoveAllListeners();
        Btn_ActivityNotice.onClick.RemoveAllListeners();

        WinMsg.UnregisterMsg(WinMsgType.ActivityOver, ShowTip);

        base.OnPreClose();
        // Camera input is restored only after the base close step has run.
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;
    }


    protected override void AddSubscribe()
    {
        biz = new CharacterInfoBiz();


        // Each subscription is kept in subscribe; the refresh methods below run whenever the
        // matching value changes.
        subscribe.Add(Singleton<CharacterMgr>.Instance.VipLevel.Subscribe(x => { OnVipLevelChange(x); }));
        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamName.Subscribe(x => { Txt_Name.text = x; }));
        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamLevel.Subscribe(x => { Txt_TeamLevel.text = x.ToString(); }));
        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamHeadIconId.Subscribe(x => { OnTeamHeadIconChange(x); }));
        subscribe.Add(Singleton<CharacterMgr>.Instance.CombatPower.Subscribe(x => { Txt_TeamPower.text = x.ToString(); }));
        subscribe.Add(Singleton<CharacterMgr>.Instance.Exp.Subscribe(x => { OnTeamExpChange(x); }));

        // Energy and vigor timers arrive as remaining seconds and are turned into
        // hours-minutes-seconds text by the handlers below.
        subscribe.Add(Singleton<CurrencyMgr>.Instance.EnergyRecoverTimeLeft.Subscribe(x => { OnEnergyRecoverTimeLeftChange(x); }));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.VigorRecoverTimeLeft.Subscribe(x => { OnVigorRecoverTimeLeftChange(x); }));

        // The user-center button is shown only when the platform manager reports a user-center
        // amount above zero.
        Btn_UserCenter.gameObject.SetActive(Singleton<ThirdPlatformManager>.Instance.getSDKUserCenterAmount() > 0);
    }

    /// <summary>
    /// With the rename panel showing, the panel is closed as Cancel would close it and false is
    /// returned. Otherwise the window is closed and true is returned. When the window is not in the
    /// Opened state, nothing happens and false is returned.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            if (Go_Rename.activeInHierarchy)
            {
                Btn_Cancel_OnClick();
                return false;
            }
            else
            {
                Singleton<UIWindowController>.Instance.CloseWindow("CharacterInfoWin");
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Runs every frame and turns camera input off again whenever something else has turned it on
    /// while this window is active.
    /// </summary>
    protected override void Update()
    {
        if (SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation == true)
        {
            SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
        }
    }

    #region=========== OnClick ==========
    void Btn_HeadPortraitChange_OnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("TeamIconChangeWin");
    }

    void Btn_Setting_OnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("SystemSettingWin");
    }

    void Btn_VIP_OnClick()
    {
        AppFacade.Instance.SendMessageCommand("UIMessage", "Privilege");
    }

    void Btn_ChangeName_OnClick()
    {
        Go_Rename.gameObject.SetActive(true);
        // The first rename is free, so the diamond cost image is hidden and the tips text is
        // shown. Later renames show the cost read from the TeamReName setting.
        if (Singleton<CharacterMgr>.Instance.isFristChangePlayerName)
        {
            Img_Diamond.gameObject.SetActive(false);
            Txt_Tips.gameObject.SetActive(true);
        }
        else
        {
            Img_Diamond.gameObject.SetActive(true);
            Txt_Tips.gameObject.SetActive(false);
            Txt_DiamondCost.text = RefGeneral.GetIntValue("TeamReName").ToString();
        }
    }
    void Btn_PowerUp_OnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("PowerUpWin");
    }
    void Btn_Bg_OnClick()
    {
        Go_Rename.gameObject.SetActive(false);
        // Clearing the text means the next opening of the rename panel starts empty.
        Ipf_Account.text = string.Empty;
    }
    void Btn_Close_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("CharacterInfoWin");
    }

    void Btn_Confirm_OnClick()
    {
        // Checks run in order, and the first failure shows a tip and returns, leaving the panel
        // open with the typed text. The order is: too long, too short, not enough diamonds for a
        // paid rename, blocked word, invalid character, then a space when FO_FORBID is open.
        // Length counts string characters, so with limits of 2 and 12 a one-character name fails
        // the second check.
        if (Ipf_Account.text.Length > nameLimitMax)
        {
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("InputWordsTips"), nameLimitMax), 200f, 1f);
            return;
        }
        if (Ipf_Account.text.Length < nameLimitMin)
        {
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("InputWordsTips_1"), nameLimitMin), 200f, 1f);
            return;
        }
        // Only paid renames check funds; a shortage goes to the item-lack handling for diamonds
        // rather than showing a tip.
        if (!Singleton<CharacterMgr>.Instance.isFristChangePlayerName && Singleton<CurrencyMgr>.Instance.DiamondCount.Value < RefGeneral.GetIntValue("TeamReName"))
        {
            Singleton<ItemManager>.Instance.ProcessItemLack((int)ShareDefine.ItemLackType.ILT_Diamond);
            return;
        }
        if (StringUtil.IsInBlockedWords(Ipf_Account.text))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BlockWordTip"), 200f, 1f);
            return;
        }
        if (StringUtil.IsInvalidCharacter(Ipf_Account.text))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("IncorrectCharacter"), 200f, 1f);
            return;
        }
        if (RefFunctionOpen.IsFunctionOpen((int)ShareDefine.FunctionOpen.FO_FORBID) && Ipf_Account.text.Contains(" "))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("NameNoBlank"), 200f, 1f);
            return;
        }
        // The name is sent through biz only after every check passes; the panel then closes and
        // the field is cleared. The displayed name changes through the TeamName subscription, not
        // here.
        biz.SetPlayerRoleName(Ipf_Account.text);
        Go_Rename.gameObject.SetActive(false);
        Ipf_Account.text = string.Empty;
    }
    void Btn_Cancel_OnClick()
    {
        Go_Rename.gameObject.SetActive(false);
        Ipf_Account.text = string.Empty;
    }
    void Btn_Random_OnClick()
    {
        // The generated name comes back through SetRandomNameCallBack, which overwrites whatever
        // was typed.
        biz.GetRandomRoleName(SetRandomNameCallBack);
    }
    void SetRandomNameCallBack(string _text)
    {
        Ipf_Account.text = _text;
    }
    void Btn_Quit_OnClick()
    {
        string content = RefLanguage.GetLanguage("CancelAccount").Content;

        // Shows a confirm/cancel box with the CancelAccount text; the first callback does nothing
        // and the second logs out through the third-party platform.
        GameMessage.ConfirmCancelBox(content, GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), delegate
        {
        }, delegate
        {
            // Only a PBLC_SUCCESS result restarts login; any other result just logs a warning.
            if (Singleton<ThirdPlatformManager>.Instance.processGameLogout() == (int)ShareDefine.PLF_BUSINESS_LOGOUT_CODE.PBLC_SUCCESS)
            {
                SingletonMonoBehaviour<CatGame>.Instance.ReLogin();
            }
            else
            {
                CatDebugger.LogWarning("第三方登录平台登出返回失败,无法重现登录!");
            }
        }, string.Empty, true);
    }

    #endregion

    #region ========= UIRefresh =========
    void OnTeamHeadIconChange(int _key)
    {
        // An id with no RefActor row leaves the previous sprite in place.
        RefActor actor = RefActor.GetRefData(_key);
        if (actor == null)
        {
            return;
        }
        RefIcon.SetSprite(Img_HeadIcon, actor.HeadIcon);
    }

    void OnTeamExpChange(int _exp)
    {
        // Ignores changes until data has been loaded in OnPreOpen.
        if (data == null)
        {
            return;
        }
        // A PlayerExp of 0 marks the last level: the bar is filled and the Max text is shown,
        // which also avoids dividing by zero. Otherwise, with Exp 300 and PlayerExp 1200, the bar
        // is 0.25 and the text reads 300/1200.
        if (data.PlayerExp == 0)
        {
            Pgb_Exp.value = 1;
            Txt_Exp.text = GameMessage.GetLang("Max");
        }
        else
        {
            Pgb_Exp.value = (float)Singleton<CharacterMgr>.Instance.Exp.Value / (float)data.PlayerExp;
            Txt_Exp.text = string.Format("{0}/{1}", Singleton<CharacterMgr>.Instance.Exp.Value, data.PlayerExp);
        }
    }

    void OnEnergyRecoverTimeLeftChange(int _value)
    {
        // When energy is at or above its upper limit, both labels show the full text instead of a
        // countdown.
        if (Singleton<CurrencyMgr>.Instance.Energy.Value >= Singleton<CurrencyMgr>.Instance.EnergyUpperLimit.Value)
        {
            Txt_Time.text = GameMessage.GetLang("EnergyFullTips");
            Txt_EnergyEveryTime.text = GameMessage.GetLang("EnergyFullTips");
        }
        else
        {
            // Total time to full is the time left for the point now recovering, plus one full
            // interval for each other missing point. The interval is EnergyRecoverTimeOffset
            // minutes times 60. With 120 seconds left, a 5-minute interval, a limit of 100 and
            // energy of 97: 120 + 300 * 2 = 720 seconds.
            time_EnergyMax = _value + RefGeneral.GetIntValue("EnergyRecoverTimeOffset") * 60 * (Singleton<CurrencyMgr>.Instance.EnergyUpperLimit.Value - Singleton<CurrencyMgr>.Instance.Energy.Value - 1);
            Txt_Time.text = TimeUtil.ConvertSecondsToFormatStringHMS(time_EnergyMax);
            Txt_EnergyEveryTime.text = TimeUtil.ConvertSecondsToFormatStringHMS(_value);
        }
    }

    void OnVigorRecoverTimeLeftChange(int _value)
    {
        if (Singleton<CurrencyMgr>.Instance.Vigor.Value >= Singleton<CurrencyMgr>.Instance.VigorUpperLimit.Value)
        {
            Txt_Time_Vigor.text = GameMessage.GetLang("VigorFullTips");
            Txt_VigorEveryTime.text = GameMessage.GetLang("VigorFullTips");
        }
        else
        {
            // Same calculation as for energy, using VigorRecoverTimeOffset and the vigor limit.
            time_VigorMax = _value + RefGeneral.GetIntValue("VigorRecoverTimeOffset") * 60 * (Singleton<CurrencyMgr>.Instance.VigorUpperLimit.Value - Singleton<CurrencyMgr>.Instance.Vigor.Value - 1);
            Txt_Time_Vigor.text = TimeUtil.ConvertSecondsToFormatStringHMS(time_VigorMax);
            Txt_VigorEveryTime.text = TimeUtil.ConvertSecondsToFormatStringHMS(_value);
        }
    }

    void OnVipLevelChange(int _value)
    {
        // A level with no RefVip row leaves the previous VIP text unchanged.
        RefVip vip = RefVip.GetRefData(_value);
        if (vip != null)
        {
            Txt_Level.text = GameMessage.GetLang(vip.vipName);
        }
    }

    /// <summary>
    /// Reports the interaction and turns the rename placeholder back to white, undoing the gray set
    /// by CharacterInputCtr when the input field was pressed.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
        Placeholder.color = Constant.CatColorWhite;
    }


    private void Btn_ActivityNotice_OnClick()
    {
        AppFacade.Instance.SendMessageCommand("UIMessage", "ActivityNotice");
    }

    #endregion

    void Btn_Resources_OnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("ResourcesListWin");
    }

    /// <summary>
    /// Handler for the ActivityOver window message; its arguments are ignored and only the
    /// ActivityEnd tip is shown.
    /// </summary>
    private void ShowTip(params object[] _objs)
    {
        GameMessage.TipsMessage(GameMessage.GetLang("ActivityEnd"), 200f, 1f);
    }
    void Btn_UserCenter_OnClick()
    {
        // Does nothing when sdkUserConterList is empty, even if the button is visible.
        if (ThirdPlatformManager.sdkUserConterList == "")
            return;
        Singleton<UIWindowController>.Instance.OpenWindow("UserCenterWin");
    }
}

/// <summary>
/// Added to the rename input field by OnInitGUI; pressing the field reports the interaction and
/// grays its Placeholder child.
/// </summary>
public class CharacterInputCtr : MonoBehaviour, IPointerDownHandler
{
    Text Placeholder;

    void Awake()
    {
        // Found in Awake, so the field needs a child named Placeholder before the first press.
        Placeholder = UGUITool.GetChildControl<Text>(gameObject, "Placeholder");
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
        Placeholder.color = Color.gray;
    }
}
