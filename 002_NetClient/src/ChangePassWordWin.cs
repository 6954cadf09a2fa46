/*
 * A Unity UI window for changing a password through three input fields. OnInitGUI looks up the
 * controls once. OnPreOpen attaches the click handlers, clears the agreement tick and all three
 * fields, and OnPreClose removes the handlers, so repeated opens do not stack listeners. The
 * change button gates on the agreement tick, then on all three fields being non-empty, and only
 * then calls TWJalriZoAPI.ModifyPasswd. The article and privacy buttons open policy URLs supplied
 * by the same API singleton.
 */
using static HeroModule;
using UnityEngine.UI;

public class ChangePassWordWin : UIBaseWindow
{
    Button Btn_ChangePassWord;
    InputField Ipf_PassWord1;
    InputField Ipf_PassWord2;
    InputField Ipf_PassWord3;
    Button Btn_Check;
    Image Img_Check;
    Button Btn_Close;
    Button Btn_Article;
    Button Btn_PrivacyPolicy;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Btn_ChangePassWord = UGUITool.GetChildControl<Button>(gameObject, "Go_ChangePassWord/Go_ChangePassWord/Go_Layout/Btn_ChangePassWord");
        // The three fields are passed to ModifyPasswd in the order 1, 2, 3, so swapping these
        // lookups changes which text reaches which argument.
        Ipf_PassWord1 = UGUITool.GetChildControl<InputField>(gameObject, "Go_ChangePassWord/Go_ChangePassWord/Go_Layout/Go_Account/Ipf_Account");
        Ipf_PassWord2 = UGUITool.GetChildControl<InputField>(gameObject, "Go_ChangePassWord/Go_ChangePassWord/Go_Layout/Go_PassWord/Ipf_Account");
        // This third field sits under the Go_MailAddress node of the prefab.
        Ipf_PassWord3 = UGUITool.GetChildControl<InputField>(gameObject, "Go_ChangePassWord/Go_ChangePassWord/Go_Layout/Go_MailAddress/Ipf_Account");
        Btn_Check = UGUITool.GetChildControl<Button>(gameObject, "Go_ChangePassWord/Go_ChangePassWord/Go_Layout/Go_Article/Go_Check");
        Img_Check = UGUITool.GetChildControl<Image>(gameObject, "Go_ChangePassWord/Go_ChangePassWord/Go_Layout/Go_Article/Go_Check/Img_Check");
        Btn_Close = UGUITool.GetChildControl<Button>(gameObject, "Go_ChangePassWord/Btn_Close");
        Btn_Article = UGUITool.GetChildControl<Button>(gameObject, "Go_ChangePassWord/Go_ChangePassWord/Go_Layout/Go_Article/Txt_Article");
        Btn_PrivacyPolicy = UGUITool.GetChildControl<Button>(gameObject, "Go_ChangePassWord/Go_ChangePassWord/Go_Layout/Go_Article/Txt_PrivacyPolicy");
    }

    /// <summary>
    /// 窗口打开
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Paired with the RemoveAllListeners calls in OnPreClose; both sides must change together
        // when a button is added or removed.
        Btn_ChangePassWord.onClick.AddListener(Btn_ChangePassWordOnClick);
        Btn_Check.onClick.AddListener(Btn_CheckOnClick);
        Btn_Close.onClick.AddListener(Btn_CloseOnClick);
        Btn_Article.onClick.AddListener(Btn_ArticleOnClick);
        Btn_PrivacyPolicy.onClick.AddListener(Btn_PrivacyPolicyOnClick);
        // Reset on every open so an earlier tick or half-typed input is not carried over.
        isAgreed = false;
        Img_Check.gameObject.SetActive(isAgreed);
        Ipf_PassWord1.text = string.Empty;
        Ipf_PassWord2.text = string.Empty;
        Ipf_PassWord3.text = string.Empty;
    }

    /// <summary>
    /// 窗口关闭
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_ChangePassWord.onClick.RemoveAllListeners();
        Btn_Check.onClick.RemoveAllListeners();
        Btn_Close.onClick.RemoveAllListeners();
        Btn_Article.onClick.RemoveAllListeners();
        Btn_PrivacyPolicy.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Toggled by Btn_CheckOnClick; it gates the change request and mirrors the visibility of
    /// Img_Check.
    /// </summary>
    private bool isAgreed;
    void Btn_ChangePassWordOnClick()
    {
        // The agreement is checked first, so an unticked box hides the empty-field tip even when
        // fields are empty.
        if (!isAgreed)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("JalriZoAgreeEULA"), 200, 1);
            return;
        }
        // Any one empty field blocks the request; text made only of spaces still counts as filled.
        if (string.IsNullOrEmpty(Ipf_PassWord1.text) || string.IsNullOrEmpty(Ipf_PassWord2.text) || string.IsNullOrEmpty(Ipf_PassWord3.text))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("JalrizoInputTip1"), 200, 1);
            return;
        }
        // No local check compares the fields with each other; the three texts are handed to the
        // API as typed.
        Singleton<TWJalriZoAPI>.Instance.ModifyPasswd(Ipf_PassWord1.text, Ipf_PassWord2.text, Ipf_PassWord3.text);
    }

    void Btn_CheckOnClick()
    {
        isAgreed = !isAgreed;
        Img_Check.gameObject.SetActive(isAgreed);
    }

    void Btn_CloseOnClick()
    {
        // Closes by registered name, so this string has to match the window's registration in
        // UIWindowController.
        Singleton<UIWindowController>.Instance.CloseWindow("ChangePassWordWin", true);
    }

    void Btn_ArticleOnClick()
    {
        UnityEngine.Application.OpenURL(Singleton<TWJalriZoAPI>.Instance.GetPolicyURL());
    }

    void Btn_PrivacyPolicyOnClick()
    {
        UnityEngine.Application.OpenURL(Singleton<TWJalriZoAPI>.Instance.GetPolicypersonURL());
    }
}
