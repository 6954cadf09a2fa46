/*
 * Registration window that validates four inputs and an agreement toggle. If every rule holds, it
 * calls RegisterJalriZoAccount on Singleton<TWJalriZoAPI>.Instance. Controls are looked up once in
 * OnInitGUI. OnPreOpen adds listeners and clears the toggle and all four fields, and OnPreClose
 * removes the listeners again. The agreement flag, flipped by the check button, is the only state
 * the register handler reads besides the fields.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class JalriZoRegisterWin : UIBaseWindow
{
    private Button Btn_Register;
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
    /// Reset to false on every open, so the user must tick agreement again each time the window
    /// appears.
    /// </summary>
    private bool isAgreed;
	
    protected override void OnInitGUI()
    {
		base.OnInitGUI();
        Btn_Register = UGUITool.GetChildControl<Button>(this.gameObject, "Go_JalriZoLogin/Go_JalriZoLogin/Go_Layout/Btn_Register");
        Ipf_PassWord1 = UGUITool.GetChildControl<InputField>(this.gameObject, "Go_JalriZoLogin/Go_JalriZoLogin/Go_Layout/Go_Account/Ipf_Account");
		Ipf_PassWord2 = UGUITool.GetChildControl<InputField>(this.gameObject, "Go_JalriZoLogin/Go_JalriZoLogin/Go_Layout/Go_PassWord/Ipf_Account");
		Ipf_PassWord3 = UGUITool.GetChildControl<InputField>(this.gameObject, "Go_JalriZoLogin/Go_JalriZoLogin/Go_Layout/Go_RePassWord/Ipf_Account");
		Ipf_PassWord4 = UGUITool.GetChildControl<InputField>(this.gameObject, "Go_JalriZoLogin/Go_JalriZoLogin/Go_Layout/Go_MailAddress/Ipf_Account");
        Btn_Check = UGUITool.GetChildControl<Button>(this.gameObject, "Go_JalriZoLogin/Go_JalriZoLogin/Go_Layout/Go_Article/Go_Check");
		Img_Check = UGUITool.GetChildControl<Image>(this.gameObject, "Go_JalriZoLogin/Go_JalriZoLogin/Go_Layout/Go_Article/Go_Check/Img_Check");
		Btn_Close = UGUITool.GetChildControl<Button>(this.gameObject, "Go_JalriZoLogin/Btn_Close");
        Btn_Article = UGUITool.GetChildControl<Button>(this.gameObject, "Go_JalriZoLogin/Go_JalriZoLogin/Go_Layout/Go_Article/Txt_Article");
        Btn_PrivacyPolicy = UGUITool.GetChildControl<Button>(this.gameObject, "Go_JalriZoLogin/Go_JalriZoLogin/Go_Layout/Go_Article/Txt_PrivacyPolicy");
    }
    protected override void OnPreOpen()
    {
		base.OnPreOpen();
        Btn_Register.onClick.AddListener(Btn_RegisterOnClick);
		Btn_Check.onClick.AddListener(Btn_CheckOnClick);
        Btn_Article.onClick.AddListener(Btn_ArticleOnClick);
        Btn_PrivacyPolicy.onClick.AddListener(Btn_PrivacyPolicyOnClick);
        isAgreed = false;
		Img_Check.gameObject.SetActive(isAgreed);
		// The close listener's place in this sequence has no effect, since OnPreClose clears all
		// five buttons alike.
		Btn_Close.onClick.AddListener(Btn_CloseOnClick);
		Ipf_PassWord1.text = string.Empty;
        Ipf_PassWord2.text = string.Empty;
		Ipf_PassWord3.text = string.Empty;
		Ipf_PassWord4.text = string.Empty;
	}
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
    /// Rules are checked in order, and the first failing one shows its own tip and stops:
    /// agreement, no empty field, fields two and three equal, field one only ASCII letters and
    /// digits, field one length, field two length. For example, a first field "ab_12345" fails at
    /// the character check because of the underscore, before its length is looked at.
    /// </summary>
    private void Btn_RegisterOnClick()
	{
		if (!isAgreed)
		{
			GameMessage.TipsMessage(GameMessage.GetLang("JalriZoAgreeEULA"), 200.0f, 1.0f);
			return;
		}
		if (string.IsNullOrEmpty(Ipf_PassWord1.text) || string.IsNullOrEmpty(Ipf_PassWord2.text)
            || string.IsNullOrEmpty(Ipf_PassWord3.text) || string.IsNullOrEmpty(Ipf_PassWord4.text))
		{
            GameMessage.TipsMessage(GameMessage.GetLang("JalrizoInputTip3"), 200f, 1f);
            return;
		}
        if (Ipf_PassWord2.text != Ipf_PassWord3.text)
		{
            GameMessage.TipsMessage(GameMessage.GetLang("JalrizoInputTip4"), 200f, 1f);
            return;
		}
		// Matches any character outside A–Z, a–z and 0–9. Non-ASCII letters and spaces therefore
		// also count as matches, and a single match rejects the text.
		Regex r = new Regex("[^A-Za-z0-9]");
		if (r.Matches(Ipf_PassWord1.text).Count > 0)
		{
            GameMessage.TipsMessage(GameMessage.GetLang("JalrizoInputTip9"), 200f, 1f);
            return;
		}
        // Accepted lengths are 6 to 20 inclusive: 6 and 20 pass, 5 fails with Tip7 and 21 fails
        // with Tip8.
        if (Ipf_PassWord1.text.Length > 20)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("JalrizoInputTip8"), 200f, 1f);
            return;
        }
        if (Ipf_PassWord1.text.Length < 6)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("JalrizoInputTip7"), 200f, 1f);
            return;
        }

        // Field three needs no length check of its own, since by here it equals field two. Field
        // two also uses 6 to 20 inclusive, with Tip5 and Tip6.
        if (Ipf_PassWord2.text.Length > 20)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("JalrizoInputTip5"), 200f, 1f);
            return;
        }
        if (Ipf_PassWord2.text.Length < 6)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("JalrizoInputTip6"), 200f, 1f);
            return;
        }
        // Field three is not sent. It only guards against a mistyped second field.
        Singleton<TWJalriZoAPI>.Instance.RegisterJalriZoAccount(Ipf_PassWord1.text, Ipf_PassWord2.text, Ipf_PassWord4.text);
    }
	private void Btn_CheckOnClick()
	{
		isAgreed = !isAgreed;
		Img_Check.gameObject.SetActive(isAgreed);
	}
	private void Btn_CloseOnClick()
	{
		Singleton<UIWindowController>.Instance.CloseWindow("JalriZoRegisterWin");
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
