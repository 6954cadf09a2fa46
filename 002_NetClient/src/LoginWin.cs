/*
 * Drives the account login window: it looks up its controls once, fills the fields from the
 * account and password saved in LoginMgr, and binds button and input handlers only while the
 * window is open. Formal login checks the account text for invalid characters, blocked words,
 * empty fields and a reserved "IMEI" prefix before storing the credentials and calling StartLogin.
 * Tourist login skips all checks. Closing by button or Escape saves acceptable credentials and
 * switches to the ServerShowWin window.
 */
using UnityEngine;
using UnityEngine.UI;
using AR;

public class LoginWin : UIBaseWindow , IEscapeClickHandler
{
    private InputField ipfAccount;
    private InputField ipfPassword;
    private Button btnClose;
    private Button btnLogin;
    private Button btnTouristLogin;

    protected override void OnInitGUI() {
        base.OnInitGUI();
        ipfAccount = UGUITool.GetChildControl<InputField>(gameObject, "Go_Main/Go_Account/Ipf_Account");
        ipfPassword = UGUITool.GetChildControl<InputField>(gameObject, "Go_Main/Go_Psw/Ipf_Psw");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Btn_Close");
        btnLogin = UGUITool.GetChildControl<Button>(gameObject, "Go_Main/Btn_Login");
        btnTouristLogin = UGUITool.GetChildControl<Button>(gameObject, "Go_Main/Btn_Tourists");
    }

    /// <summary>
    /// Fields are only overwritten when LoginMgr holds a non-empty value, so text already in the
    /// inputs is kept otherwise.
    /// </summary>
    protected override void OnPreOpen() {
        base.OnPreOpen();
        string accountName = Singleton<LoginMgr>.Instance.accountName;
        string passWord = Singleton<LoginMgr>.Instance.passWord;
        if (!string.IsNullOrEmpty(accountName)) {
            ipfAccount.text = accountName;
        }
        if (!string.IsNullOrEmpty(passWord)) {
            ipfPassword.text = passWord;
        }
    }

    /// <summary>
    /// Listeners added here are removed in OnPreClose, so reopening the window does not stack
    /// duplicate handlers.
    /// </summary>
    protected override void OnAfterOpen() {
        base.OnAfterOpen();
        btnClose.onClick.AddListener(BtnClose_OnClick);
        btnLogin.onClick.AddListener(LoginButton_OnClick);
        btnTouristLogin.onClick.AddListener(BtnTouristLogin_OnClick);
        ipfAccount.onValueChange.AddListener(IpfAccount_OnValuceChanged);
    }

    protected override void OnPreClose() {
        base.OnPreClose();
        btnClose.onClick.RemoveAllListeners();
        btnLogin.onClick.RemoveAllListeners();
        btnTouristLogin.onClick.RemoveAllListeners();
        ipfAccount.onValueChange.RemoveAllListeners();
        MsgSender.SendMsg(SendType.LoginWinClose);
    }


    /// <summary>
    /// Only the newest character is checked, which assumes typing one character at a time; with a
    /// maximum of 10, typing an 11th character cuts the text back to its first 10.
    /// </summary>
    private void IpfAccount_OnValuceChanged(string _value) {
        if (string.IsNullOrEmpty(_value)) {
            return;
        }
        char lastChar = _value[_value.Length - 1];
        if (!IsValidCharactor(lastChar)) {
            ipfAccount.text = _value.Substring(0, _value.Length - 1);
        }
        if (_value.Length > Singleton<GeneralDefine>.Instance.AccountNameMaxLength) {
            ipfAccount.text = _value.Substring(0, Singleton<GeneralDefine>.Instance.AccountNameMaxLength);
        }
    }

    /// <summary>
    /// Checks run in order and stop at the first failure; the invalid-character and blocked-word
    /// cases return before the login button's raycast is disabled, while every other branch reaches
    /// that call.
    /// </summary>
    private void LoginButton_OnClick() {
        if (StringUtil.IsInvalidCharacter(ipfAccount.text)) {
            GameMessage.TipsMessage(GameMessage.GetLang("IncorrectCharacter"), 200f, 1f);
            return;
        }

        if (StringUtil.IsInBlockedWords(ipfAccount.text)) {
            GameMessage.TipsMessage(GameMessage.GetLang("BlockWordTip"), 200f, 1f);
            return;
        }

        if (string.IsNullOrEmpty(ipfAccount.text)) {
            GameMessage.TipsMessage(GameMessage.GetLang("RequireInputAccount"), 200f, 1f);
        }
        else if (string.IsNullOrEmpty(ipfPassword.text)) {
            GameMessage.TipsMessage(GameMessage.GetLang("RequireInputPassword"), 200f, 1f);
        }
        else if(CheckAccount(ipfAccount.text)){
            Singleton<LoginMgr>.Instance.accountName = ipfAccount.text;
            Singleton<LoginMgr>.Instance.passWord = ipfPassword.text;
            Singleton<LoginMgr>.Instance.StartLogin(LoginType.Formal, OnLoginSuccessCallBack);
        }else
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ValidCharactorLoginAccount"), 200f, 1f);
        }

        UGUITool.IgnoreRaycast(btnLogin.gameObject, 1f);
    }

    /// <summary>
    /// The window closes only when LoginMgr invokes this callback, so a failed login leaves it
    /// open.
    /// </summary>
    private void OnLoginSuccessCallBack() {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().FullName, true);
    }

    private void BtnTouristLogin_OnClick() {
        Singleton<LoginMgr>.Instance.StartLogin(LoginType.Tourist, OnTouristLoginCallBack);
        UGUITool.IgnoreRaycast(btnTouristLogin.gameObject, 1f);
    }

    private void OnTouristLoginCallBack() {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().FullName, true);
    }

    /// <summary>
    /// Credentials are kept only when the account passes CheckAccount; the window then closes and
    /// ServerShowWin opens.
    /// </summary>
    private void BtnClose_OnClick() {
        if(CheckAccount(ipfAccount.text)){
            Singleton<LoginMgr>.Instance.accountName = ipfAccount.text;
            Singleton<LoginMgr>.Instance.passWord = ipfPassword.text;
        }
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().FullName, true);
        Singleton<UIWindowController>.Instance.OpenWindow("ServerShowWin", null, null);
    }

    /// <summary>
    /// Rejects any account whose first four characters are exactly "IMEI", case-sensitive; shorter
    /// strings always pass.
    /// </summary>
    private bool CheckAccount(string account){
        if(account.Length >= 4){
            string accountFix = account.Substring(0,4);
            if(accountFix == "IMEI"){
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Accepts ASCII A–Z, a–z, 0–9 and the characters '@', '.' and '_'.
    /// </summary>
    private bool IsValidCharactor(char _c) {
        bool retValue = false;
        int value = _c;
        if (65 <= value && value <= 90) {
            retValue = true;
        }
        else if (97 <= value && value <= 122) {
            retValue = true;
        }
        else if (48 <= value && value <= 57) {
            retValue = true;
        }
        else if (64 == value) {
            retValue = true;
        }
        else if (46 == value) {
            retValue = true;
        }
        else if (95 == value) {
            retValue = true;
        }
        return retValue;
    }

    /// <summary>
    /// Returns true only when the window was open and the Escape press was handled here.
    /// </summary>
    public bool OnEscapeClick() {
        if(windowState == WindowState.Opened) {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }
}
