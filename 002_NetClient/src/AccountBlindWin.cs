/*
 * A Unity UI window for binding an existing account by name and password. OnInitGUI looks up the
 * controls once. OnPreOpen attaches the click handlers and resets the agreement tick and both
 * input fields, and OnPreClose removes the handlers, so each open/close cycle leaves exactly one
 * listener per button. The register button calls TWJalriZoAPI.BindOldAccount only after the
 * agreement is ticked and both fields hold text. The two text buttons open policy pages in the
 * external browser.
 */
using UnityEngine.UI;

public class AccountBlindWin : UIBaseWindow
{
    Button Btn_Register;
    InputField Ipf_Account;
    InputField Ipf_PassWord;
    Button Btn_Check;
    Image Img_Check;
    Button Btn_Close;
    Button Btn_Article;
    Button Btn_PrivacyPolicy;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        // Every path is relative to this window's root object, so a renamed or moved node in the
        // prefab breaks the lookup for that control.
        Btn_Register = UGUITool.GetChildControl<Button>(gameObject, "Go_JalriZoLogin/Go_JalriZoLogin/Go_Layout/Btn_Register");
        Ipf_Account = UGUITool.GetChildControl<InputField>(gameObject, "Go_JalriZoLogin/Go_JalriZoLogin/Go_Layout/Go_Account/Ipf_Account");
        Ipf_PassWord = UGUITool.GetChildControl<InputField>(gameObject, "Go_JalriZoLogin/Go_JalriZoLogin/Go_Layout/Go_PassWord/Ipf_Account");
        Btn_Check = UGUITool.GetChildControl<Button>(gameObject, "Go_JalriZoLogin/Go_JalriZoLogin/Go_Layout/Go_Article/Go_Check");
        Img_Check = UGUITool.GetChildControl<Image>(gameObject, "Go_JalriZoLogin/Go_JalriZoLogin/Go_Layout/Go_Article/Go_Check/Img_Check");
        Btn_Close = UGUITool.GetChildControl<Button>(gameObject, "Go_JalriZoLogin/Btn_Close");
        Btn_Article = UGUITool.GetChildControl<Button>(gameObject, "Go_JalriZoLogin/Go_JalriZoLogin/Go_Layout/Go_Article/Txt_Article");
        Btn_PrivacyPolicy = UGUITool.GetChildControl<Button>(gameObject, "Go_JalriZoLogin/Go_JalriZoLogin/Go_Layout/Go_Article/Txt_PrivacyPolicy");
    }

    /// <summary>
    /// 窗口打开
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Listeners are added on every open; if the RemoveAllListeners calls in OnPreClose were
        // dropped, handlers would stack and fire several times per click.
        Btn_Register.onClick.AddListener(Btn_RegisterOnClick);
        Btn_Check.onClick.AddListener(Btn_CheckOnClick);
        Btn_Close.onClick.AddListener(Btn_CloseOnClick);
        Btn_Article.onClick.AddListener(Btn_ArticleOnClick);
        Btn_PrivacyPolicy.onClick.AddListener(Btn_PrivacyPolicyOnClick);
        // Each open starts unticked with empty fields, so nothing entered in an earlier session is
        // kept.
        isAgreed = false;
        Img_Check.gameObject.SetActive(isAgreed);
        Ipf_Account.text = string.Empty;
        Ipf_PassWord.text = string.Empty;

    }

    /// <summary>
    /// 窗口关闭
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Register.onClick.RemoveAllListeners();
        Btn_Check.onClick.RemoveAllListeners();
        Btn_Close.onClick.RemoveAllListeners();
        Btn_Article.onClick.RemoveAllListeners();
        Btn_PrivacyPolicy.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Flipped by Btn_CheckOnClick and read only by Btn_RegisterOnClick; the tick image is kept
    /// visible exactly when this is true.
    /// </summary>
    private bool isAgreed;
    void Btn_RegisterOnClick()
    {
        // The agreement is checked before the fields, so with no tick and empty fields the user
        // sees only the agreement tip.
        if (!isAgreed)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("JalriZoAgreeEULA"), 200, 1);
            return;
        }
        // IsNullOrEmpty lets a whitespace-only entry such as " " through to the bind call.
        if (string.IsNullOrEmpty(Ipf_Account.text) || string.IsNullOrEmpty(Ipf_PassWord.text))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("JalrizoInputTip1"), 200, 1);
            return;
        }
        Singleton<TWJalriZoAPI>.Instance.BindOldAccount(Ipf_Account.text, Ipf_PassWord.text);
    }

    void Btn_CheckOnClick()
    {
        isAgreed = !isAgreed;
        Img_Check.gameObject.SetActive(isAgreed);
    }

    void Btn_CloseOnClick()
    {
        // The name string has to match the name this window is registered under in
        // UIWindowController, or the close does nothing to this window.
        Singleton<UIWindowController>.Instance.CloseWindow("AccountBlindWin", true);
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
