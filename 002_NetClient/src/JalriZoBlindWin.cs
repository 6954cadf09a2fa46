/*
 * Collects four text inputs and an agreement toggle. When the inputs pass validation, it hands
 * them to Singleton<TWJalriZoAPI>.Instance.BindNewAccount. OnInitGUI caches every control by its
 * hierarchy path. OnPreOpen then adds click listeners and resets the toggle and all four inputs,
 * and OnPreClose removes those listeners, so each open starts blank with one listener per button.
 * The agreement flag is the only state kept between clicks: the check button flips it and the bind
 * handler reads it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class JalriZoBlindWin : UIBaseWindow
{
    private Button Btn_Blind;
    private InputField Ipf_PassWord1;
    private InputField Ipf_PassWord2;
    private InputField Ipf_PassWord3;
    private InputField Ipf_PassWord4;
    private Button Btn_Check;
    private Image Img_Check;
    private Button Btn_Close;
    private Button Btn_Article;
    private Button Btn_PrivacyPolicy;

    /// <summary>
    /// Agreement state, mirrored by whether Img_Check is shown. It is reset to false on every open,
    /// so a previous agreement never carries over.
    /// </summary>
    private bool isAgreed;
	
    protected override void OnInitGUI()
    {
		base.OnInitGUI();
		Btn_Blind = UGUITool.GetChildControl<Button>(this.gameObject, "Go_JalriZoBlind/Go_JalriZoBlind/Go_Layout/Btn_Blind");
		Ipf_PassWord1 = UGUITool.GetChildControl<InputField>(this.gameObject, "Go_JalriZoBlind/Go_JalriZoBlind/Go_Layout/Go_Account/Ipf_Account");
		Ipf_PassWord2 = UGUITool.GetChildControl<InputField>(this.gameObject, "Go_JalriZoBlind/Go_JalriZoBlind/Go_Layout/Go_PassWord/Ipf_Account");
		Ipf_PassWord3 = UGUITool.GetChildControl<InputField>(this.gameObject, "Go_JalriZoBlind/Go_JalriZoBlind/Go_Layout/Go_RePassWord/Ipf_Account");
		Ipf_PassWord4 = UGUITool.GetChildControl<InputField>(this.gameObject, "Go_JalriZoBlind/Go_JalriZoBlind/Go_Layout/Go_MailAddress/Ipf_Account");
        Btn_Check = UGUITool.GetChildControl<Button>(this.gameObject, "Go_JalriZoBlind/Go_JalriZoBlind/Go_Layout/Go_Article/Go_Check");
		Img_Check = UGUITool.GetChildControl<Image>(this.gameObject, "Go_JalriZoBlind/Go_JalriZoBlind/Go_Layout/Go_Article/Go_Check/Img_Check");
		Btn_Close = UGUITool.GetChildControl<Button>(this.gameObject, "Go_JalriZoBlind/Btn_Close");
        Btn_Article = UGUITool.GetChildControl<Button>(this.gameObject, "Go_JalriZoBlind/Go_JalriZoBlind/Go_Layout/Go_Article/Txt_Article");
        Btn_PrivacyPolicy = UGUITool.GetChildControl<Button>(this.gameObject, "Go_JalriZoBlind/Go_JalriZoBlind/Go_Layout/Go_Article/Txt_PrivacyPolicy");
    }
    protected override void OnPreOpen()
    {
		base.OnPreOpen();
		// Listeners are added on each open and cleared in OnPreClose. Without that clearing, a
		// second open would attach every handler twice.
		Btn_Blind.onClick.AddListener(Btn_BlindOnClick);
		Btn_Check.onClick.AddListener(Btn_CheckOnClick);
		Btn_Close.onClick.AddListener(Btn_CloseOnClick);
        Btn_Article.onClick.AddListener(Btn_ArticleOnClick);
        Btn_PrivacyPolicy.onClick.AddListener(Btn_PrivacyPolicyOnClick);
        isAgreed = false;
		Img_Check.gameObject.SetActive(isAgreed);
		Ipf_PassWord1.text = string.Empty;
        Ipf_PassWord2.text = string.Empty;
		Ipf_PassWord3.text = string.Empty;
		Ipf_PassWord4.text = string.Empty;
	}
	protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Blind.onClick.RemoveAllListeners();
        Btn_Check.onClick.RemoveAllListeners();
        Btn_Close.onClick.RemoveAllListeners();
        Btn_Article.onClick.RemoveAllListeners();
        Btn_PrivacyPolicy.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Checks run in a fixed order and stop at the first failure with one tip: agreement, then any
    /// empty field, then the second and third fields differing. Only when all pass is
    /// BindNewAccount called, with the first, second and fourth fields. The third field serves only
    /// as the match check.
    /// </summary>
    private void Btn_BlindOnClick()
	{
		if (!isAgreed) {
			GameMessage.TipsMessage(GameMessage.GetLang("JalriZoAgreeEULA"), 200.0f, 1.0f);
			return;
		}
        if (string.IsNullOrEmpty(Ipf_PassWord1.text) || string.IsNullOrEmpty(Ipf_PassWord2.text)
            || string.IsNullOrEmpty(Ipf_PassWord3.text) || string.IsNullOrEmpty(Ipf_PassWord4.text))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("JalrizoInputTip3"), 200f, 1f);
            return;
        }
        // Plain string comparison, so case and trailing spaces count: "abc" and "abc " are treated
        // as different.
        if (Ipf_PassWord2.text != Ipf_PassWord3.text)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("JalrizoInputTip4"), 200f, 1f);
            return;
        }

        Singleton<TWJalriZoAPI>.Instance.BindNewAccount(Ipf_PassWord1.text, Ipf_PassWord2.text, Ipf_PassWord4.text);
    }
	private void Btn_CheckOnClick()
	{
		// Toggles rather than sets, so each click flips the flag and the checkmark image together.
		isAgreed = !isAgreed;
		Img_Check.gameObject.SetActive(isAgreed);
	}
	private void Btn_CloseOnClick()
	{
		Singleton<UIWindowController>.Instance.CloseWindow("JalriZoBlindWin");
	}
    private void Btn_ArticleOnClick()
    {
        Application.OpenURL(Singleton<TWJalriZoAPI>.Instance.GetPolicyURL());
    }

    private void Btn_PrivacyPolicyOnClick()
    {
        Application.OpenURL(Singleton<TWJalriZoAPI>.Instance.GetPolicypersonURL());
    }
}
