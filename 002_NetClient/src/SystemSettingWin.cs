/*
 * Runs a settings window built on UIBaseWindow. OnInitGUI looks up its controls by hierarchy path
 * once. OnPreOpen copies the current state from shared singletons into checkmarks, sliders and
 * notification rows. OnAfterOpen attaches the click and slider handlers, and OnPreClose removes
 * them. Handlers write straight to CatQualitySetting, SoundManager and the NoticeSwitch flags on
 * CharacterMgr, then show one checkmark and hide its partner. The eight notification rows share
 * parallel arrays indexed 0 to 7, kept in the same order in OnAfterOpen, the click handlers and
 * CheckNotification; one more push row appears only for four ThirdPlatformAccessType values.
 */
using UnityEngine;
using UnityEngine.UI;

public class SystemSettingWin : UIBaseWindow, IEscapeClickHandler
{
    #region Fields

    /// <summary>
    /// Quality buttons: Btn_High is bound to Tog_Quality2, Btn_Med to Tog_Quality1 and Btn_Low to
    /// Tog_Quality0, so the toggle numbers run from low to high.
    /// </summary>
    Button Btn_High;
    Button Btn_Med;
    Button Btn_Low;

    /// <summary>
    /// Music and sound-effect sliders; their values are passed unchanged to SoundManager, in
    /// whatever range the sliders are set to.
    /// </summary>
    Slider Pgb_Volime_Music;
    Slider Pgb_Volime_SoundEffect;

    /// <summary>
    /// Effect ON/OFF pair; only the ON button changes the checkmarks, and the OFF button only shows
    /// a tip.
    /// </summary>
    Button Btn_Effect_ON;
    Button Btn_Effect_OFF;

    /// <summary>
    /// Ad ON/OFF pair, handled the same way as the effect pair.
    /// </summary>
    Button Btn_Ad_ON;
    Button Btn_Ad_OFF;

    Button Btn_Close;
    Button Btn_Support;
    Button btnCopyRight;
    Button btnTermsofservice;

    /// <summary>
    /// Checkmark images for the effect and ad pairs; the ON marks are forced visible on every open.
    /// </summary>
    Image Img_Selected_Effect_ON;
    Image Img_Selected_Effect_OFF;
    Image Img_Selected_Ad_ON;
    Image Img_Selected_Ad_OFF;

    /// <summary>
    /// At most one of these three marks is shown; the quality click handlers also read them to tell
    /// which level is already selected.
    /// </summary>
    Image Img_Checkmark_High;
    Image Img_Checkmark_Med;
    Image Img_Checkmark_Low;

    Button Btn_Language;
    Text Text_Language;

    // Notify
    bool Ad;
    bool Effect;

    /// <summary>
    /// Master notification switch and the container of per-type rows that it shows or hides.
    /// </summary>
    Button Btn_ON_All;
    Button Btn_OFF_All;
    Image Img_CheckMark_ON_All;
    Image Img_CheckMark_OFF_All;
    GameObject Go_NotifyList;

    /// <summary>
    /// Parallel arrays for the eight notification rows. The length of 8 must match the children
    /// Go_Notify0 to Go_Notify7 and the indices used by the handlers and CheckNotification.
    /// </summary>
    GameObject[] Go_NotifyArray = new GameObject[8];
    Button[] Btn_ON_Array = new Button[8];
    Button[] Btn_OFF_Array = new Button[8];
    Image[] Img_CheckMark_ON_Array = new Image[8];
    Image[] Img_CheckMark_OFF_Array = new Image[8];

    /// <summary>
    /// Extra push-notification row, shown only for the four access types checked in OnPreOpen; its
    /// checkmarks are driven by GetLemonTapjoyPushStateCallback and by its own ON/OFF handlers.
    /// </summary>
    GameObject Go_NotifyAllByKorea;
    Button Btn_ON_NotifyAllByKorea;
    Button Btn_OFF_NotifyAllByKorea;
    Image Img_CheckMark_ON_NotifyAllByKorea;
    Image Img_CheckMark_OFF_NotifyAllByKorea;
    #endregion

    #region Methods
    /// <summary>
    /// Resolves every control once by path relative to this window's GameObject, so renaming or
    /// moving a node in the prefab requires editing the matching path here.
    /// </summary>
    protected override void OnInitGUI()
    {
        // The base class runs its own setup first, before the child lookups.
        base.OnInitGUI();

        Btn_High = UGUITool.GetChildControl<Button>(gameObject, "Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Quality/Go_ToggleGroup/Tog_Quality2");
        Btn_Med = UGUITool.GetChildControl<Button>(gameObject, "Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Quality/Go_ToggleGroup/Tog_Quality1");
        Btn_Low = UGUITool.GetChildControl<Button>(gameObject, "Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Quality/Go_ToggleGroup/Tog_Quality0");
        
        Pgb_Volime_Music = UGUITool.GetChildControl<Slider>(gameObject, "Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Music/Pgb_Volime");
        Pgb_Volime_SoundEffect = UGUITool.GetChildControl<Slider>(gameObject, "Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Sound/Pgb_Volime");

        Btn_Effect_ON = UGUITool.GetChildControl<Button>(gameObject, "Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Effect/Go_Setting/Btn_ON");
        Btn_Effect_OFF = UGUITool.GetChildControl<Button>(gameObject, "Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Effect/Go_Setting/Btn_OFF");
        Btn_Ad_ON = UGUITool.GetChildControl<Button>(gameObject, "Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Ad/Go_Setting/Btn_ON");
        Btn_Ad_OFF = UGUITool.GetChildControl<Button>(gameObject, "Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Ad/Go_Setting/Btn_OFF");

        Btn_Close = UGUITool.GetChildControl<Button>(gameObject, "Go_TeamIconChange/Btn_Close");
        Btn_Support = UGUITool.GetChildControl<Button>(gameObject, "Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Language/Btn_Support");
        btnCopyRight = UGUITool.GetChildControl<Button>(gameObject, "Go_TeamIconChange/Btn_PrivacyPolicy");
        btnTermsofservice = UGUITool.GetChildControl<Button>(gameObject, "Go_TeamIconChange/Btn_Termsofservice");

        Img_Selected_Effect_ON = UGUITool.GetChildControl<Image>(gameObject, "Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Effect/Go_Setting/Btn_ON/Img_CheckMark");
        Img_Selected_Effect_OFF = UGUITool.GetChildControl<Image>(gameObject, "Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Effect/Go_Setting/Btn_OFF/Img_CheckMark");
        Img_Selected_Ad_ON = UGUITool.GetChildControl<Image>(gameObject, "Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Ad/Go_Setting/Btn_ON/Img_CheckMark");
        Img_Selected_Ad_OFF = UGUITool.GetChildControl<Image>(gameObject, "Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Ad/Go_Setting/Btn_OFF/Img_CheckMark");

        Img_Checkmark_High = UGUITool.GetChildControl<Image>(gameObject, "Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Quality/Go_ToggleGroup/Tog_Quality2/Checkmark");
        Img_Checkmark_Med = UGUITool.GetChildControl<Image>(gameObject, "Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Quality/Go_ToggleGroup/Tog_Quality1/Checkmark");
        Img_Checkmark_Low = UGUITool.GetChildControl<Image>(gameObject, "Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Quality/Go_ToggleGroup/Tog_Quality0/Checkmark");
        Btn_Language = UGUITool.GetChildControl<Button>(gameObject, "Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Language/Btn_Language");
        Text_Language = UGUITool.GetChildControl<Text>(gameObject, "Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Language/Btn_Language/Text");

        Btn_ON_All = UGUITool.GetChildControl<Button>(gameObject, "Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Notify/Go_NotifyAll/Go_Setting/Btn_ON");
        Btn_OFF_All = UGUITool.GetChildControl<Button>(gameObject, "Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Notify/Go_NotifyAll/Go_Setting/Btn_OFF");
        Img_CheckMark_ON_All = UGUITool.GetChildControl<Image>(gameObject, "Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Notify/Go_NotifyAll/Go_Setting/Btn_ON/Img_CheckMark");
        Img_CheckMark_OFF_All = UGUITool.GetChildControl<Image>(gameObject, "Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Notify/Go_NotifyAll/Go_Setting/Btn_OFF/Img_CheckMark");

        // Transform.FindChild returns null for a missing path, so reading .gameObject from it
        // throws a NullReferenceException when the node is absent.
        Go_NotifyAllByKorea = transform.FindChild("Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Notify/Go_NotifyAllByKorea").gameObject;
        Btn_ON_NotifyAllByKorea = UGUITool.GetChildControl<Button>(Go_NotifyAllByKorea, "Go_Setting/Btn_ON");
        Btn_OFF_NotifyAllByKorea = UGUITool.GetChildControl<Button>(Go_NotifyAllByKorea, "Go_Setting/Btn_OFF");
        Img_CheckMark_ON_NotifyAllByKorea = UGUITool.GetChildControl<Image>(Go_NotifyAllByKorea, "Go_Setting/Btn_ON/Img_CheckMark");
        Img_CheckMark_OFF_NotifyAllByKorea = UGUITool.GetChildControl<Image>(Go_NotifyAllByKorea, "Go_Setting/Btn_OFF/Img_CheckMark");

        // Builds each row path from its index. For example, i = 3 resolves
        // Go_NotifyList/Go_Notify3 and then that row's ON/OFF buttons and checkmarks.
        for (int i = 0; i < Go_NotifyArray.Length; i++)
        {
            Go_NotifyArray[i] = transform.FindChild(string.Format("Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Notify/Go_NotifyList/Go_Notify{0}", i)).gameObject;
            Btn_ON_Array[i] = UGUITool.GetChildControl<Button>(Go_NotifyArray[i], "Go_Setting/Btn_ON");
            Btn_OFF_Array[i] = UGUITool.GetChildControl<Button>(Go_NotifyArray[i], "Go_Setting/Btn_OFF");
            Img_CheckMark_ON_Array[i] = UGUITool.GetChildControl<Image>(Go_NotifyArray[i], "Go_Setting/Btn_ON/Img_CheckMark");
            Img_CheckMark_OFF_Array[i] = UGUITool.GetChildControl<Image>(Go_NotifyArray[i], "Go_Setting/Btn_OFF/Img_CheckMark");
        }

        // Looked up after the rows, as their common parent, so the master switch can show or hide
        // all eight rows at once.
        Go_NotifyList = transform.FindChild("Go_TeamIconChange/Go_ScrollRect/Go_Layout/Go_Notify/Go_NotifyList").gameObject;
    }

    /// <summary>
    /// Refreshes every displayed value from its source on each open, because handlers only change
    /// the marks while the window is open.
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // The slider values are set here, while no listeners are attached (OnAfterOpen adds them
        // and OnPreClose removes them). Assigning a Slider value would otherwise fire
        // onValueChanged and call back into SoundManager.
        CheckCatQuality();
        CheckVolumn();
        CheckNotification();

        // Only the ON marks are forced on; the OFF marks are never hidden here, so their state
        // depends on the prefab and on earlier ON clicks.
        Img_Selected_Ad_ON.gameObject.SetActive(true);
        Img_Selected_Effect_ON.gameObject.SetActive(true);
        // Shows the display name of the language currently chosen in LanguageSelectedWin.
        Text_Language.text = RefLanguageType.GetRefData(LanguageSelectedWin.currentLanguageType).displayName;

        // Each link button is visible only while RefFunctionOpen reports its function as open, so
        // the click handlers below are reachable only in that case.
        btnCopyRight.gameObject.SetActive(RefFunctionOpen.IsFunctionOpen((int)FunctionType.CopyRight));
        btnTermsofservice.gameObject.SetActive(RefFunctionOpen.IsFunctionOpen((int)FunctionType.TermsofService));

        Btn_Support.gameObject.SetActive(RefFunctionOpen.IsFunctionOpen((int)FunctionType.Supports));

        // GetThirdPlatformAccessType is queried once per comparison. Any of these four types shows
        // the extra push row and sends a request built from Key041; all other types hide the row.
        if (Singleton<ThirdPlatformConfig>.Instance.GetThirdPlatformAccessType() == ThirdPlatformAccessType.KRGoogleForAOS ||
            Singleton<ThirdPlatformConfig>.Instance.GetThirdPlatformAccessType() == ThirdPlatformAccessType.KRGoogleCBTForAOS ||
            Singleton<ThirdPlatformConfig>.Instance.GetThirdPlatformAccessType() == ThirdPlatformAccessType.KRTStoreForAOS ||
            Singleton<ThirdPlatformConfig>.Instance.GetThirdPlatformAccessType() == ThirdPlatformAccessType.KRAppStoreForIOS)
        {
            Go_NotifyAllByKorea.SetActive(true);
            Singleton<ThirdPlatformManager>.Instance.getSDKConfigInfo(StringUtil.StringBuild((int)RefSDKConfigInfo.Key041));
        }
        else
        {
            Go_NotifyAllByKorea.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the extra row's marks from an integer state: 1 shows ON and hides OFF, and any other
    /// value, including 0 or a negative number, shows OFF.
    /// </summary>
    public void GetLemonTapjoyPushStateCallback(int _value)
    {
        if (_value == 1)
        {
            Img_CheckMark_ON_NotifyAllByKorea.gameObject.SetActive(true);
            Img_CheckMark_OFF_NotifyAllByKorea.gameObject.SetActive(false);
        }
        else
        {
            Img_CheckMark_ON_NotifyAllByKorea.gameObject.SetActive(false);
            Img_CheckMark_OFF_NotifyAllByKorea.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Listeners are added on every open. The removal in OnPreClose keeps a reopened window from
    /// stacking duplicate handlers that would fire two or more times per click.
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        Btn_Effect_ON.onClick.AddListener(Btn_Effect_ON_OnClick);
        Btn_Effect_OFF.onClick.AddListener(Btn_Effect_OFF_OnClick);
        Btn_Ad_ON.onClick.AddListener(Btn_Ad_ON_OnClick);
        Btn_Ad_OFF.onClick.AddListener(Btn_Ad_OFF_OnClick);

        Btn_High.onClick.AddListener(Btn_High_OnClick);
        Btn_Med.onClick.AddListener(Btn_Med_OnClick);
        Btn_Low.onClick.AddListener(Btn_Low_OnClick);

        Pgb_Volime_Music.onValueChanged.AddListener(Pgb_Volime_Music_OnValueChange);
        Pgb_Volime_SoundEffect.onValueChanged.AddListener(Pgb_Volime_SoundEffect_OnValueChange);

        Btn_Close.onClick.AddListener(Btn_Close_OnClick);
        Btn_Support.onClick.AddListener(Btn_Support_OnClick);
        Btn_Language.onClick.AddListener(Btn_Language_OnClick);
        btnCopyRight.onClick.AddListener(BtnCopyRight_OnClick);
        btnTermsofservice.onClick.AddListener(BtnTermsofservice_OnClick);
        // Notification
        Btn_ON_All.onClick.AddListener(Btn_ON_All_OnClick);
        Btn_OFF_All.onClick.AddListener(Btn_OFF_All_OnClick);

        // Index-to-type mapping: 0 energyRefill, 1 energyMax, 2 vigorMax, 3 petroleumMax, 4
        // buildingUpGradeDone, 5 buildingGarrisonDone, 6 duelDoublePoint, 7 arenaReward.
        Btn_ON_Array[0].onClick.AddListener(Btn_ON_energyRefill_OnClick);
        Btn_OFF_Array[0].onClick.AddListener(Btn_OFF_energyRefill_OnClick);

        Btn_ON_Array[1].onClick.AddListener(Btn_ON_energyMax_OnClick);
        Btn_OFF_Array[1].onClick.AddListener(Btn_OFF_energyMax_OnClick);

        Btn_ON_Array[2].onClick.AddListener(Btn_ON_vigorMax_OnClick);
        Btn_OFF_Array[2].onClick.AddListener(Btn_OFF_vigorMax_OnClick);

        Btn_ON_Array[3].onClick.AddListener(Btn_ON_petroleumMax_OnClick);
        Btn_OFF_Array[3].onClick.AddListener(Btn_OFF_petroleumMax_OnClick);

        Btn_ON_Array[4].onClick.AddListener(Btn_ON_buildingUpGradeDone_OnClick);
        Btn_OFF_Array[4].onClick.AddListener(Btn_OFF_buildingUpGradeDone_OnClick);

        Btn_ON_Array[5].onClick.AddListener(Btn_ON_buildingGarrisonDone_OnClick);
        Btn_OFF_Array[5].onClick.AddListener(Btn_OFF_buildingGarrisonDone_OnClick);

        Btn_ON_Array[6].onClick.AddListener(Btn_ON_duelDoublePoint_OnClick);
        Btn_OFF_Array[6].onClick.AddListener(Btn_OFF_duelDoublePoint_OnClick);

        Btn_ON_Array[7].onClick.AddListener(Btn_ON_arenaReward_OnClick);
        Btn_OFF_Array[7].onClick.AddListener(Btn_OFF_arenaReward_OnClick);

        Btn_ON_NotifyAllByKorea.onClick.AddListener(Btn_ON_NotifyAllByKorea_OnClick);
        Btn_OFF_NotifyAllByKorea.onClick.AddListener(Btn_OFF_NotifyAllByKorea_OnClick);
    }

    /// <summary>
    /// Removes every listener that OnAfterOpen added, so the controls stay inert until the next
    /// open.
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Effect_ON.onClick.RemoveAllListeners();
        Btn_Effect_OFF.onClick.RemoveAllListeners();
        Btn_Ad_ON.onClick.RemoveAllListeners();
        Btn_Ad_OFF.onClick.RemoveAllListeners();

        Btn_High.onClick.RemoveAllListeners();
        Btn_Med.onClick.RemoveAllListeners();
        Btn_Low.onClick.RemoveAllListeners();

        Pgb_Volime_Music.onValueChanged.RemoveAllListeners();
        Pgb_Volime_SoundEffect.onValueChanged.RemoveAllListeners();

        Btn_Close.onClick.RemoveAllListeners();
        Btn_Support.onClick.RemoveAllListeners();
        Btn_Language.onClick.RemoveAllListeners();
        btnCopyRight.onClick.RemoveAllListeners();
        btnTermsofservice.onClick.RemoveAllListeners();
        // Notification
        Btn_ON_All.onClick.RemoveAllListeners();
        Btn_OFF_All.onClick.RemoveAllListeners();

        // One loop clears both arrays, which relies on Btn_ON_Array and Btn_OFF_Array having the
        // same length.
        for (int i = 0; i < Btn_ON_Array.Length; i++)
        {
            Btn_ON_Array[i].onClick.RemoveAllListeners();
            Btn_OFF_Array[i].onClick.RemoveAllListeners();
        }

        Btn_ON_NotifyAllByKorea.onClick.RemoveAllListeners();
        Btn_OFF_NotifyAllByKorea.onClick.RemoveAllListeners();
    }

    protected override void AddSubscribe()
    {
    }

    /// <summary>
    /// Returns true only while windowState is Opened, after asking UIWindowController to close this
    /// window by name; in any other state it returns false and does nothing.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("SystemSettingWin");
            return true;
        }
        return false;
    }

    #endregion
    #region ButtonsEvents
    // Effect
    void Btn_Effect_ON_OnClick()
    {
        // Shows ON and hides OFF; clicking ON again has no further effect.
        Img_Selected_Effect_ON.gameObject.SetActive(true);
        Img_Selected_Effect_OFF.gameObject.SetActive(false);
    }

    void Btn_Effect_OFF_OnClick()
    {
        // Turning effects off is refused with a localized tip; no setting or mark changes.
        GameMessage.TipsMessage(GameMessage.GetLang("SystemSettingsNotAvailable"));
    }

    // Ad
    void Btn_Ad_ON_OnClick()
    {
        Img_Selected_Ad_ON.gameObject.SetActive(true);
        Img_Selected_Ad_OFF.gameObject.SetActive(false);
    }

    void Btn_Ad_OFF_OnClick()
    {
        // Same refusal as the effect OFF button.
        GameMessage.TipsMessage(GameMessage.GetLang("SystemSettingsNotAvailable"));
    }

    void Btn_Close_OnClick()
    {
        // Closes by window name, so the string must match the name this window is registered under
        // in UIWindowController.
        Singleton<UIWindowController>.Instance.CloseWindow("SystemSettingWin");
    }

    void Btn_Support_OnClick()
    {
        string helpUrl = RefURL.GetRefData(1).helpURL;

        // A null or empty help URL falls back to an SDK request keyed by the number of Key016 as a
        // string; otherwise the URL opens through Application.OpenURL.
        if (string.IsNullOrEmpty(helpUrl))
        {
            Singleton<ThirdPlatformManager>.Instance.getSDKConfig(((int)RefSDKConfigInfo.Key016).ToString());
        }
        else
        {
            Application.OpenURL(helpUrl);
        }


    }

    void Btn_Language_OnClick()
    {
        // While the MultiLanguage function is closed, a tip is shown and the return keeps the
        // language window from opening.
        if (!RefFunctionOpen.IsFunctionOpen((int)FunctionType.MultiLanguage))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("CoomingSoon"));
            return;
        }


        Singleton<UIWindowController>.Instance.OpenWindow("LanguageSelectedWin");
    }

    void BtnCopyRight_OnClick()
    {
        Application.OpenURL(RefURL.GetRefData(1).copyRightURL);
    }

    void BtnTermsofservice_OnClick()
    {
        Application.OpenURL(RefURL.GetRefData(1).serviceURL);
    }

    #endregion

    #region ToggleEvents
    /// <summary>
    /// The early return skips SetQualityLevel when High's mark is already shown. activeInHierarchy
    /// is also false whenever a parent is inactive, so the check reflects the selection only while
    /// the window is active.
    /// </summary>
    void Btn_High_OnClick()
    {
        if (Img_Checkmark_High.gameObject.activeInHierarchy)
        {
            return;
        }

        // The quality level is saved before the marks are updated, so the marks show the level
        // that was just requested.
        Singleton<CatQualitySetting>.Instance.SetQualityLevel(QualityLevel.High);
        Img_Checkmark_High.gameObject.SetActive(true);
        Img_Checkmark_Med.gameObject.SetActive(false);
        Img_Checkmark_Low.gameObject.SetActive(false);
    }

    void Btn_Med_OnClick()
    {
        if (Img_Checkmark_Med.gameObject.activeInHierarchy)
        {
            return;
        }

        // Same pattern as Btn_High_OnClick, for the Med level and mark.
        Singleton<CatQualitySetting>.Instance.SetQualityLevel(QualityLevel.Med);
        Img_Checkmark_High.gameObject.SetActive(false);
        Img_Checkmark_Med.gameObject.SetActive(true);
        Img_Checkmark_Low.gameObject.SetActive(false);
    }

    void Btn_Low_OnClick()
    {
        if (Img_Checkmark_Low.gameObject.activeInHierarchy)
        {
            return;
        }

        // Same pattern as Btn_High_OnClick, for the Low level and mark.
        Singleton<CatQualitySetting>.Instance.SetQualityLevel(QualityLevel.Low);
        Img_Checkmark_High.gameObject.SetActive(false);
        Img_Checkmark_Med.gameObject.SetActive(false);
        Img_Checkmark_Low.gameObject.SetActive(true);
    }
    #endregion

    #region SlidersEvents
    void Pgb_Volime_Music_OnValueChange(float _value)
    {
        // Forwards every slider change, including each step of a drag, straight to SoundManager.
        SoundManager.Instance.SetMusicVolumn(_value);
    }

    void Pgb_Volime_SoundEffect_OnValueChange(float _value)
    {
        SoundManager.Instance.SetSoundEffectVolumn(_value);
    }

    #endregion

    #region NotifyEvenets
    void Btn_ON_All_OnClick()
    {
        // Turning the master switch on restores the row list without touching the eight per-type
        // flags, so each row keeps the choice it had before.
        Singleton<CharacterMgr>.Instance.NoticeSwitch_All = true;
        Go_NotifyList.SetActive(true);
        Img_CheckMark_ON_All.gameObject.SetActive(true);
        Img_CheckMark_OFF_All.gameObject.SetActive(false);
    }

    void Btn_OFF_All_OnClick()
    {
        // Hides the whole row list; the per-type NoticeSwitch values stay stored and reappear when
        // the master switch is turned on again.
        Singleton<CharacterMgr>.Instance.NoticeSwitch_All = false;
        Go_NotifyList.SetActive(false);
        Img_CheckMark_ON_All.gameObject.SetActive(false);
        Img_CheckMark_OFF_All.gameObject.SetActive(true);
    }

    void Btn_ON_energyRefill_OnClick()
    {
        // Each per-type handler first stores the flag on CharacterMgr, then mirrors it in row 0
        // through onNotificationBtnClick. The seven handlers below follow the same pattern for
        // rows 1 to 7.
        Singleton<CharacterMgr>.Instance.NoticeSwitch_energyRefill = true;
        onNotificationBtnClick(0, true);
    }

    void Btn_OFF_energyRefill_OnClick()
    {
        Singleton<CharacterMgr>.Instance.NoticeSwitch_energyRefill = false;
        onNotificationBtnClick(0, false);
    }

    void Btn_ON_energyMax_OnClick()
    {
        Singleton<CharacterMgr>.Instance.NoticeSwitch_energyMax = true;
        onNotificationBtnClick(1, true);
    }

    void Btn_OFF_energyMax_OnClick()
    {
        Singleton<CharacterMgr>.Instance.NoticeSwitch_energyMax = false;
        onNotificationBtnClick(1, false);
    }

    void Btn_ON_vigorMax_OnClick()
    {
        Singleton<CharacterMgr>.Instance.NoticeSwitch_vigorMax = true;
        onNotificationBtnClick(2, true);
    }

    void Btn_OFF_vigorMax_OnClick()
    {
        Singleton<CharacterMgr>.Instance.NoticeSwitch_vigorMax = false;
        onNotificationBtnClick(2, false);
    }

    void Btn_ON_petroleumMax_OnClick()
    {
        Singleton<CharacterMgr>.Instance.NoticeSwitch_petroleumMax = true;
        onNotificationBtnClick(3, true);
    }

    void Btn_OFF_petroleumMax_OnClick()
    {
        Singleton<CharacterMgr>.Instance.NoticeSwitch_petroleumMax = false;
        onNotificationBtnClick(3, false);
    }

    void Btn_ON_buildingUpGradeDone_OnClick()
    {
        Singleton<CharacterMgr>.Instance.NoticeSwitch_buildingUpGradeDone = true;
        onNotificationBtnClick(4, true);
    }

    void Btn_OFF_buildingUpGradeDone_OnClick()
    {
        Singleton<CharacterMgr>.Instance.NoticeSwitch_buildingUpGradeDone = false;
        onNotificationBtnClick(4, false);
    }

    void Btn_ON_buildingGarrisonDone_OnClick()
    {
        Singleton<CharacterMgr>.Instance.NoticeSwitch_buildingGarrisonDone = true;
        onNotificationBtnClick(5, true);
    }

    void Btn_OFF_buildingGarrisonDone_OnClick()
    {
        Singleton<CharacterMgr>.Instance.NoticeSwitch_buildingGarrisonDone = false;
        onNotificationBtnClick(5, false);
    }

    void Btn_ON_duelDoublePoint_OnClick()
    {
        Singleton<CharacterMgr>.Instance.NoticeSwitch_duelDoublePoint = true;
        onNotificationBtnClick(6, true);
    }

    void Btn_OFF_duelDoublePoint_OnClick()
    {
        Singleton<CharacterMgr>.Instance.NoticeSwitch_duelDoublePoint = false;
        onNotificationBtnClick(6, false);
    }

    void Btn_ON_arenaReward_OnClick()
    {
        Singleton<CharacterMgr>.Instance.NoticeSwitch_arenaReward = true;
        onNotificationBtnClick(7, true);
    }

    void Btn_OFF_arenaReward_OnClick()
    {
        Singleton<CharacterMgr>.Instance.NoticeSwitch_arenaReward = false;
        onNotificationBtnClick(7, false);
    }

    void Btn_ON_NotifyAllByKorea_OnClick()
    {
        // Sends Key042 joined with a fixed suffix; the ON and OFF handlers differ only in the last
        // character, 1 here and 0 below. The marks change at once, without waiting for any reply.
        Singleton<ThirdPlatformManager>.Instance.getSDKConfigInfo(StringUtil.StringBuild((int)RefSDKConfigInfo.Key042, ";_;_;1"));
        Img_CheckMark_ON_NotifyAllByKorea.gameObject.SetActive(true);
        Img_CheckMark_OFF_NotifyAllByKorea.gameObject.SetActive(false);
    }

    void Btn_OFF_NotifyAllByKorea_OnClick()
    {
        // Same request as the ON handler, with a suffix ending in 0, then shows the OFF mark.
        Singleton<ThirdPlatformManager>.Instance.getSDKConfigInfo(StringUtil.StringBuild((int)RefSDKConfigInfo.Key042, ";_;_;0"));
        Img_CheckMark_ON_NotifyAllByKorea.gameObject.SetActive(false);
        Img_CheckMark_OFF_NotifyAllByKorea.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows exactly one of a row's two marks. For example, (3, false) hides row 3's ON mark and
    /// shows its OFF mark. _index must be 0 to 7, or the array access throws.
    /// </summary>
    private void onNotificationBtnClick(int _index, bool _isON)
    {
        Img_CheckMark_ON_Array[_index].gameObject.SetActive(_isON);
        Img_CheckMark_OFF_Array[_index].gameObject.SetActive(!_isON);
    }
    #endregion

    #region MethodCallBack

    void CheckCatQuality()
    {
        // All three marks are cleared first, so a level other than the three handled cases leaves
        // none shown; any quality button then passes its early-return check.
        Img_Checkmark_High.gameObject.SetActive(false);
        Img_Checkmark_Med.gameObject.SetActive(false);
        Img_Checkmark_Low.gameObject.SetActive(false);

        switch (Singleton<CatQualitySetting>.Instance.GetQualityLevel())
        {
            case QualityLevel.High:
                Img_Checkmark_High.gameObject.SetActive(true);
                break;

            case QualityLevel.Med:
                Img_Checkmark_Med.gameObject.SetActive(true);
                break;

            case QualityLevel.Low:
                Img_Checkmark_Low.gameObject.SetActive(true);
                break;
        }
    }

    void CheckVolumn()
    {
        // Both reads happen before the slider listeners are attached, so this pushes no value back
        // to SoundManager.
        Pgb_Volime_Music.value = SoundManager.Instance.GetMusicVolumn();
        Pgb_Volime_SoundEffect.value = SoundManager.Instance.GetSoundEffectVolumn();
    }

    void CheckNotification()
    {
        // The row marks below are set even when the master switch is off; only the list container
        // is hidden, so the rows show correct values once it is shown.
        Img_CheckMark_ON_All.gameObject.SetActive(Singleton<CharacterMgr>.Instance.NoticeSwitch_All);
        Img_CheckMark_OFF_All.gameObject.SetActive(!Singleton<CharacterMgr>.Instance.NoticeSwitch_All);

        Img_CheckMark_ON_Array[0].gameObject.SetActive(Singleton<CharacterMgr>.Instance.NoticeSwitch_energyRefill);
        Img_CheckMark_OFF_Array[0].gameObject.SetActive(!Singleton<CharacterMgr>.Instance.NoticeSwitch_energyRefill);

        Img_CheckMark_ON_Array[1].gameObject.SetActive(Singleton<CharacterMgr>.Instance.NoticeSwitch_energyMax);
        Img_CheckMark_OFF_Array[1].gameObject.SetActive(!Singleton<CharacterMgr>.Instance.NoticeSwitch_energyMax);

        Img_CheckMark_ON_Array[2].gameObject.SetActive(Singleton<CharacterMgr>.Instance.NoticeSwitch_vigorMax);
        Img_CheckMark_OFF_Array[2].gameObject.SetActive(!Singleton<CharacterMgr>.Instance.NoticeSwitch_vigorMax);

        Img_CheckMark_ON_Array[3].gameObject.SetActive(Singleton<CharacterMgr>.Instance.NoticeSwitch_petroleumMax);
        Img_CheckMark_OFF_Array[3].gameObject.SetActive(!Singleton<CharacterMgr>.Instance.NoticeSwitch_petroleumMax);

        Img_CheckMark_ON_Array[4].gameObject.SetActive(Singleton<CharacterMgr>.Instance.NoticeSwitch_buildingUpGradeDone);
        Img_CheckMark_OFF_Array[4].gameObject.SetActive(!Singleton<CharacterMgr>.Instance.NoticeSwitch_buildingUpGradeDone);

        Img_CheckMark_ON_Array[5].gameObject.SetActive(Singleton<CharacterMgr>.Instance.NoticeSwitch_buildingGarrisonDone);
        Img_CheckMark_OFF_Array[5].gameObject.SetActive(!Singleton<CharacterMgr>.Instance.NoticeSwitch_buildingGarrisonDone);

        Img_CheckMark_ON_Array[6].gameObject.SetActive(Singleton<CharacterMgr>.Instance.NoticeSwitch_duelDoublePoint);
        Img_CheckMark_OFF_Array[6].gameObject.SetActive(!Singleton<CharacterMgr>.Instance.NoticeSwitch_duelDoublePoint);

        Img_CheckMark_ON_Array[7].gameObject.SetActive(Singleton<CharacterMgr>.Instance.NoticeSwitch_arenaReward);
        Img_CheckMark_OFF_Array[7].gameObject.SetActive(!Singleton<CharacterMgr>.Instance.NoticeSwitch_arenaReward);

        // The list's visibility follows the master switch, as in Btn_ON_All_OnClick and
        // Btn_OFF_All_OnClick.
        Go_NotifyList.SetActive(Singleton<CharacterMgr>.Instance.NoticeSwitch_All);

        Refnotification notification;

        // Each row is shown only when its Refnotification entry exists and is activated. A missing
        // entry hides the row instead of throwing, whatever the row's NoticeSwitch value is.
        notification = Refnotification.GetRefData((int)NotifyKey.energyRefill);
        Go_NotifyArray[0].SetActive(notification != null && notification.activated);

        notification = Refnotification.GetRefData((int)NotifyKey.energyMax);
        Go_NotifyArray[1].SetActive(notification != null && notification.activated);

        notification = Refnotification.GetRefData((int)NotifyKey.vigorMax);
        Go_NotifyArray[2].SetActive(notification != null && notification.activated);

        notification = Refnotification.GetRefData((int)NotifyKey.petroleumMax);
        Go_NotifyArray[3].SetActive(notification != null && notification.activated);

        notification = Refnotification.GetRefData((int)NotifyKey.buildingUpGradeDone);
        Go_NotifyArray[4].SetActive(notification != null && notification.activated);

        notification = Refnotification.GetRefData((int)NotifyKey.buildingGarrisonDone);
        Go_NotifyArray[5].SetActive(notification != null && notification.activated);

        // Row 6 is tied to NotifyKey.dualDoublePoint, while its flag and handlers use the name
        // duelDoublePoint.
        notification = Refnotification.GetRefData((int)NotifyKey.dualDoublePoint);
        Go_NotifyArray[6].SetActive(notification != null && notification.activated);

        notification = Refnotification.GetRefData((int)NotifyKey.arenaReward);
        Go_NotifyArray[7].SetActive(notification != null && notification.activated);
    }
    #endregion
}
