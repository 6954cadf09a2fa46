/*
 * Login window that reads the account and password inputs, stores them on
 * Singleton<LoginMgr>.Instance and passes them to LoginJalriZoAccount. On open it adds listeners
 * and refills the inputs from LoginMgr's saved values. The register button closes this window and
 * then opens JalriZoRegisterWin.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class JalriZoLoginWin : UIBaseWindow
{
    private Button Btn_Login;
    private Button Btn_Register;
    private InputField Ipf_Account;
    private InputField Ipf_PassWord;
    private Button Btn_Close;

    protected override void OnInitGUI()
	{
		base.OnInitGUI();
		Btn_Login = UGUITool.GetChildControl<Button>(this.gameObject, "Go_JalriZoLogin/Go_JalriZoLogin/Go_Layout/Btn_Login");
        Btn_Register = UGUITool.GetChildControl<Button>(this.gameObject, "Go_JalriZoLogin/Go_JalriZoLogin/Go_Layout/Btn_Register");
		Ipf_Account = UGUITool.GetChildControl<InputField>(this.gameObject, "Go_JalriZoLogin/Go_JalriZoLogin/Go_Layout/Go_Account/Ipf_Account");
		Ipf_PassWord = UGUITool.GetChildControl<InputField>(this.gameObject, "Go_JalriZoLogin/Go_JalriZoLogin/Go_Layout/Go_PassWord/Ipf_Account");
		Btn_Close = UGUITool.GetChildControl<Button>(this.gameObject, "Go_JalriZoLogin/Btn_Close");
	}
    protected override void OnPreOpen()
    {
		base.OnPreOpen();
        Btn_Login.onClick.AddListener(Btn_LoginOnClick);
        Btn_Register.onClick.AddListener(Btn_RegisterOnClick);
        Btn_Close.onClick.AddListener(Btn_CloseOnClick);

        string accountName = Singleton<LoginMgr>.Instance.accountName;
        string passWord = Singleton<LoginMgr>.Instance.passWord;
        // Only non-empty saved values overwrite a field. When nothing is saved, the input keeps
        // whatever text it held at the previous close.
        if (!string.IsNullOrEmpty(accountName))
        {
            Ipf_Account.text = accountName;
        }
        if (!string.IsNullOrEmpty(passWord))
        {
            Ipf_PassWord.text = passWord;
        }
    }
	protected override void OnPreClose()
	{
		base.OnPreClose();
        Btn_Login.onClick.RemoveAllListeners();
        Btn_Register.onClick.RemoveAllListeners();
        Btn_Close.onClick.RemoveAllListeners();
    }

    private void Btn_LoginOnClick()
	{
		// Both fields must be non-empty; one tip covers either being blank.
		if (string.IsNullOrEmpty(Ipf_Account.text) || string.IsNullOrEmpty(Ipf_PassWord.text))
		{
			GameMessage.TipsMessage(GameMessage.GetLang("JalrizoInputTip1"), 200f, 1f);
			return;
		}

		// Values are saved before the login call, so the next OnPreOpen prefills them whatever the
		// outcome of this attempt.
		Singleton<LoginMgr>.Instance.accountName = Ipf_Account.text;
		Singleton<LoginMgr>.Instance.passWord = Ipf_PassWord.text;

		Singleton<TWJalriZoAPI>.Instance.LoginJalriZoAccount(Ipf_Account.text, Ipf_PassWord.text);
	}
    private void Btn_RegisterOnClick()
    {
        // This window is closed before the register window is opened synchronously.
        Singleton<UIWindowController>.Instance.CloseWindow("JalriZoLoginWin");
        Singleton<UIWindowController>.Instance.OpenWindowSync("JalriZoRegisterWin");
    }
	private void Btn_CloseOnClick()
	{
		Singleton<UIWindowController>.Instance.CloseWindow("JalriZoLoginWin");
	}
}
