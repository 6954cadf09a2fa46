/*
 * Builds a language picker. LanguageSelectedWin creates one LanguageItem per language type whose
 * data reports IsOpen. Clicking an item for a language other than the current one downloads that
 * language's asset bundle in a coroutine and, on success, starts a MultilLanguageSwitchBehavior.
 * Clicking the current language just closes the window. The current language is kept in LocalSave,
 * falling back to the config value. On close during the login stage, the window asks LoginMgr to
 * confirm the choice when this is a first login or the language changed while the window was open.
 */
using UnityEngine;
using UnityEngine.UI;
public class LanguageItem : MonoBehaviour
{
    private Image imgIcon;
    private Image imageIcon;
    private Text txtLanguage;
    private Button btnSwitchLanguage;
    private string language = "EN";

    private void Awake()
    {
        btnSwitchLanguage = GetComponent<Button>();
        txtLanguage = this.GetChildControl<Text>("Txt_Language");
        imgIcon = this.GetChildControl<Image>("Img_Icon");
        imageIcon = this.GetChildControl<Image>("Img_ImgIcon");
        btnSwitchLanguage.onClick.AddListener(OnClick);
    }

    public void init(string _language)
    {
        language = _language;
        RefLanguageType refData = RefLanguageType.GetRefData(_language);
        // The label is cleared; the language is shown only through the two icons.
        txtLanguage.text = string.Empty;
        RefIcon.SetSprite(imgIcon, refData.icon);
        RefIcon.SetSprite(imageIcon, refData.ImgIcon);
        imageIcon.SetNativeSize();
    }

    private void OnClick()
    {
        // Compares against the stored current language, so selecting the active language skips the
        // download.
        if (LanguageSelectedWin.currentLanguageType != language)
        {
            CoDelegator.Coroutine(Singleton<DownloadAssetBundleMgr>.Instance.DownLoadMultilLangeAsset(language,
                OnConfirmSwitchLanguge));
        }
        else
        {
            Singleton<UIWindowController>.Instance.CloseWindow("LanguageSelectedWin");
        }
    }

    private void OnConfirmSwitchLanguge(bool _ok)
    {
        // A failed download leaves the language unchanged and the window open.
        if (_ok)
        {
            MultilLanguageSwitchBehavior switchUpdateBehavior = new MultilLanguageSwitchBehavior(language);
            switchUpdateBehavior.Begin();
        }
    }
}

public class LanguageSelectedWin : UIBaseWindow, IEscapeClickHandler
{
    public static bool isSwitchLanguageing = false;
    private GameObject Go_Layout;
    private Button Btn_Close;
    private string refLanguage = string.Empty;
public static string currentLanguageType {
        get
        {
            // An empty or missing saved value falls back to the config language, so the getter
            // returns the config default until the setter has run.
            if (string.IsNullOrEmpty(LocalSave.GetString("currentLanguageType")))
            {
                return Config.GetConfig().LanguageType;
            }
            return LocalSave.GetString("currentLanguageType");
        }
        set
        {
            // The setter persists the value first and then notifies the platform manager.
            LocalSave.SetString("currentLanguageType", value);
            Singleton<ThirdPlatformManager>.Instance.NotifiyCurrentLanguage(value);
        }
    }
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Go_Layout = transform.Find("Go_LanguageSelected/Go_ScrollRect/Go_Layout").gameObject;
        Btn_Close = gameObject.GetChildControl<Button>("Go_LanguageSelected/Btn_Close");
        // List items are created once in OnInitGUI, one per open language type, under the scroll
        // layout.
        string prefabName = "Go_LanguageSelectedListItem";
        RefLanguageType refData = null;
        foreach (var key in Singleton<RefDataMgr>.Instance.languageType.Keys)
        {
            refData = Singleton<RefDataMgr>.Instance.languageType[key];
            if (refData.IsOpen())
            {
                GameObject item = Singleton<LocalAssetMgr>.Instance.Get_UIPrefabInstantiate(prefabName);
                UGUITool.SwitchParent(Go_Layout.transform, item.transform);
                LanguageItem languageItem = item.AddMissingComponent<LanguageItem>();
                languageItem.init(key);
            }
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // This snapshot of the language at open time is compared with the current value in
        // OnPreClose to detect a change.
        refLanguage = currentLanguageType;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Close.onClick.AddListener(Btn_Close_OnClick);
    }

    protected override void OnPreClose()
    {
        if (Singleton<StageMgr>.Instance.Stage is LoginStage)
        {
            // In the login stage, closing triggers the confirmation step on a first login or when
            // the language differs from the snapshot.
            if (ThirdPlatformConfig.isFristLogin || refLanguage != currentLanguageType)
            {
                Singleton<LoginMgr>.Instance.ProcessAffirmLanguageSelect();
            }
        }
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    private void Btn_Close_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("LanguageSelectedWin", true);
    }

    public bool OnEscapeClick()
    {
        // Escape is consumed only while the window is fully opened; in any other state it returns
        // false and passes on.
        if(windowState == WindowState.Opened)
        {
            Btn_Close_OnClick();
            return true;
        }
        return false;
    }
}
