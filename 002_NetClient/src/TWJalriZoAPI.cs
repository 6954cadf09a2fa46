/*
 * Bridges the game's account screens and a native JalriZo SDK in both directions. The public
 * methods encode outgoing requests through UnityCallBack as a config prefix, an integer from
 * JalriZoAPIAccessType and optional ";__;"-separated fields. UnityCallBack passes the request
 * synchronously to ThirdPlatformManager.getSDKConfigInfo, whose string reply is either returned or
 * ignored. Incoming messages reach SDKCallBack as a type number followed by ";__;"-separated
 * fields; the number picks a TWSDKCALLBACKType case that either opens an account window or, on a
 * success flag of "1", closes the window tied to that action. Only the two enums' numeric values
 * cross the native boundary, and the class holds no state besides two fixed policy strings.
 */
using UnityEngine;

/// <summary>
/// 說明：台湾JalriZo API
/// </summary>
public class TWJalriZoAPI : Singleton<TWJalriZoAPI>
{
    /// <summary>
    /// 此函数为: native -> unity
    /// 功能：返回回调函数
    /// </summary>
    /// <param name="_callbackMsg">返回类型+回调內容</param>
    public void SDKCallBack(string _callbackMsg)
    {
        // Splitting with RemoveEmptyEntries drops blank fields, so "5;__;;__;1" yields ["5","1"]
        // rather than keeping an empty middle field. The first field must exist and be a decimal
        // integer, because int.Parse throws on anything else.
        string[] returnInfo = _callbackMsg.Split(new string[] { ";__;" }, System.StringSplitOptions.RemoveEmptyEntries);
        // The cast does not check range: a number outside 0 to 11 becomes an enum value that
        // matches no case below, and the message is ignored.
        TWSDKCALLBACKType type = (TWSDKCALLBACKType)int.Parse(returnInfo[0]);
        string callBackMsg = string.Empty;
        // Fields after the type are joined back with the same separator so each case can split
        // them again; for "6;__;abc;__;1", callBackMsg becomes "abc;__;1". A message holding only
        // a type leaves it empty.
        for (int index = 1; index < returnInfo.Length; index++)
        {
            if (index > 1)
            {
                callBackMsg += ";__;";
            }
            callBackMsg += returnInfo[index];
        }
        switch(type)
        {
            // Types 0 to 4 read no payload; each one only opens the named window synchronously.
            case TWSDKCALLBACKType.UnityAccess_JalriZoLoginWindow:
                Singleton<UIWindowController>.Instance.OpenWindowSync("LoginTypeWin", null);
                break;
            case TWSDKCALLBACKType.UnityAccess_JalriZoModifyPasswd:
                Singleton<UIWindowController>.Instance.OpenWindowSync("ChangePassWordWin", null);
                break;
            case TWSDKCALLBACKType.UnityAccess_JalriZoBindOldAccount:
                Singleton<UIWindowController>.Instance.OpenWindowSync("AccountBlindWin", null);
                break;
            case TWSDKCALLBACKType.UnityAccess_JalriZoBindNewAccount:
                Singleton<UIWindowController>.Instance.OpenWindowSync("JalriZoBlindWin", null);
                break;
            case TWSDKCALLBACKType.UnityAccess_JalriZoRegisterAccount:
                Singleton<UIWindowController>.Instance.OpenWindowSync("JalriZoRegisterWin", null);
                break;
            case TWSDKCALLBACKType.UnityAccess_GuestLoginCallBack:
                {
                    // Result cases expect exactly two fields and read the second as a flag.
                    // "5;__;u;__;1" closes LoginTypeWin, while "5;__;1" (one field) or a flag of
                    // "0" leaves it open. The first field is never read.
                    string[] loginCallBackMsg = callBackMsg.Split(new string[] { ";__;" }, System.StringSplitOptions.RemoveEmptyEntries);
                    if (loginCallBackMsg != null && loginCallBackMsg.Length == 2)
                    {
                        if (loginCallBackMsg[1].Equals("1"))
                        {
                            Singleton<UIWindowController>.Instance.CloseWindow("LoginTypeWin", true);
                        }
                    }
                }
                break;
            case TWSDKCALLBACKType.UnityAccess_JalriZoLoginCallBack:
                {
                    // The login result closes "JalriZoLoginWin", which is not one of the windows
                    // opened by the cases above.
                    string[] registerCallBackMsg = callBackMsg.Split(new string[] { ";__;" }, System.StringSplitOptions.RemoveEmptyEntries);
                    if (registerCallBackMsg != null && registerCallBackMsg.Length == 2)
                    {
                        if (registerCallBackMsg[1].Equals("1"))
                        {
                            Singleton<UIWindowController>.Instance.CloseWindow("JalriZoLoginWin", true);
                        }
                    }
                }
                break;
            // Third-party login success closes the same LoginTypeWin window as guest login.
            case TWSDKCALLBACKType.UntiyAccess_ThirdPlatformLoginCallBack:
                {
                    string[] loginCallBackMsg = callBackMsg.Split(new string[] { ";__;" }, System.StringSplitOptions.RemoveEmptyEntries);
                    if (loginCallBackMsg != null && loginCallBackMsg.Length == 2)
                    {
                        if (loginCallBackMsg[1].Equals("1"))
                        {
                            Singleton<UIWindowController>.Instance.CloseWindow("LoginTypeWin", true);
                        }
                    }
                }
                break;
            case TWSDKCALLBACKType.UntiyAccess_RegisterCallBack:
                {
                    string[] registerCallBackMsg = callBackMsg.Split(new string[] { ";__;" }, System.StringSplitOptions.RemoveEmptyEntries);
                    if (registerCallBackMsg != null && registerCallBackMsg.Length == 2)
                    {
                        if (registerCallBackMsg[1].Equals("1"))
                        {
                            Singleton<UIWindowController>.Instance.CloseWindow("JalriZoRegisterWin", true);
                        }
                    }
                }
                break;
            case TWSDKCALLBACKType.UnityAccess_ModifyPasswd:
                {
                    if (callBackMsg != null)
                    {
                        // Unlike the other result cases, the whole rejoined payload must equal
                        // "1", so "9;__;1" closes ChangePassWordWin but "9;__;x;__;1" does not.
                        if (callBackMsg.Equals("1"))
                        {
                            Singleton<UIWindowController>.Instance.CloseWindow("ChangePassWordWin", true);
                        }
                    }
                }
                break;
            case TWSDKCALLBACKType.UnityAccess_BindNewJalriZoCallBack:
                {
                    // A new-account bind closes JalriZoBlindWin, the window opened by type 3; type
                    // 11 below closes AccountBlindWin, which type 2 opens.
                    string[] registerCallBackMsg = callBackMsg.Split(new string[] { ";__;" }, System.StringSplitOptions.RemoveEmptyEntries);
                    if (registerCallBackMsg != null && registerCallBackMsg.Length == 2)
                    {
                        if (registerCallBackMsg[1].Equals("1"))
                        {
                            Singleton<UIWindowController>.Instance.CloseWindow("JalriZoBlindWin", true);
                        }
                    }
                }
                break;
            case TWSDKCALLBACKType.UnityAccess_BindOldJalriZoCallBack:
                {
                    string[] registerCallBackMsg = callBackMsg.Split(new string[] { ";__;" }, System.StringSplitOptions.RemoveEmptyEntries);
                    if (registerCallBackMsg != null && registerCallBackMsg.Length == 2)
                    {
                        if (registerCallBackMsg[1].Equals("1"))
                        {
                            Singleton<UIWindowController>.Instance.CloseWindow("AccountBlindWin", true);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 此函数为: unity -> native
    /// 功能：統一對內傳遞訊息
    /// </summary>
    /// <param name="jalriZoAPIType">AccessType</param>
    /// <param name="data"></param>
    /// <returns></returns>
    string UnityCallBack(int jalriZoAPIType,string data = "")
    {
        // Every request goes through this private method. The native reply string is returned
        // unchanged, and callers that don't need it discard it.
        if (string.IsNullOrEmpty(data))
        {
            // The request is "configType;_;_;apiType[;__;data]". The 29 picks the JalriZo entry in
            // the native config dispatcher, and the API type follows the ";_;_;" marker. For
            // example, a Google login sends "29;_;_;13". The ";__;" and data are appended only
            // when data is non-empty.
            return Singleton<ThirdPlatformManager>.Instance.getSDKConfigInfo(StringUtil.StringBuild(29, ";_;_;", jalriZoAPIType));
        }
        else
        {
            // The separator between the API type and the data is the same one used between data
            // fields, so a login request looks like "29;_;_;2;__;name;__;pass".
            return Singleton<ThirdPlatformManager>.Instance.getSDKConfigInfo(StringUtil.StringBuild(29, ";_;_;", jalriZoAPIType, ";__;", data));
        }
    }

    /// <summary>
    /// These values are sent as plain integers inside each request, so the numbers form the
    /// protocol; renumbering or reordering entries changes what the native side receives.
    /// </summary>
    enum JalriZoAPIAccessType
    {
        JalriZoAccess_IsGuestLogin = 0,
        JalriZoAccess_RegisterJalriZoAccount = 1,
        JalriZoAccess_LoginJalriZoAccount = 2,
        JalriZoAccess_SetGameRoleData = 3,
        JalriZoAccess_ModifyPasswd = 4,
        JalriZoAccess_LoginThirdPlatformAccount = 5,
        JalriZoAccess_LoginGuest = 6,
        JalriZoAccess_BindGuestUseNewWGAccount = 7,
        JalriZoAccess_BindGuestUseOldWGAccount = 8,
        JalriZoAccess_GetJalriZoUID = 9,
        JalriZoAccess_OpenAutoLogin = 10,
        JalriZoAccess_OpenLoginScene = 11,
        JalriZoAccess_FacebookLogin = 12,
        JalriZoAccess_GoogleLogin = 13,
        JalriZoAccess_Logout = 14,
        JalriZoAccess_GameCenterLogin = 15,
    }

    /// <summary>
    /// Parsed from the first field of each incoming message; a case runs only when the number
    /// equals one of these values.
    /// </summary>
    enum TWSDKCALLBACKType
    {
        UnityAccess_JalriZoLoginWindow = 0,
        UnityAccess_JalriZoModifyPasswd = 1,
        UnityAccess_JalriZoBindOldAccount = 2,
        UnityAccess_JalriZoBindNewAccount = 3,
        UnityAccess_JalriZoRegisterAccount = 4,
        UnityAccess_GuestLoginCallBack = 5,
        UnityAccess_JalriZoLoginCallBack = 6,
        UntiyAccess_ThirdPlatformLoginCallBack = 7,
        UntiyAccess_RegisterCallBack = 8,
        UnityAccess_ModifyPasswd = 9,
        UnityAccess_BindNewJalriZoCallBack = 10,
        UnityAccess_BindOldJalriZoCallBack = 11,
    }

    private string policyURL = "https://www.jalrizo.com.tw/member/policy";
    private string policypersonURL = "https://www.jalrizo.com.tw/member/policyperson";

    /// <summary>
    /// Both getters return the fixed strings declared above, and nothing in this class changes
    /// them.
    /// </summary>
    public string GetPolicyURL()
    {
        return policyURL;
    }


    public string GetPolicypersonURL()
    {
        return policypersonURL;
    }

    /// <summary>
    /// 檢查是否有遊客登錄過
    /// </summary>
    /// <returns>是否有遊客账号登入过</returns>
    public bool GetIsGuestLogin()
    {
        bool isGuestLogin = false;
        // Only the exact reply "1" counts as true; "0", "true" or an empty reply all give false.
        isGuestLogin = UnityCallBack((int)JalriZoAPIAccessType.JalriZoAccess_IsGuestLogin, string.Empty).Equals("1")?true:false;
        return isGuestLogin;
    }

    /// <summary>
    /// 註冊JalriZo帳號
    /// </summary>
    /// <param name="_account"></param>
    /// <param name="_passwd"></param>
    /// <param name="_email"></param>
    public void RegisterJalriZoAccount(string _account, string _passwd, string _email)
    {
        // Fields go in the order account, password, email, e.g. "a;__;p;__;e". SDKCallBack's
        // register case closes JalriZoRegisterWin when its flag field is "1".
        string _data = StringUtil.StringBuild(_account, ";__;", _passwd, ";__;", _email);
        UnityCallBack((int)JalriZoAPIAccessType.JalriZoAccess_RegisterJalriZoAccount, _data);
    }

    /// <summary>
    /// 登入JalriZo帳號
    /// </summary>
    /// <param name="_account"></param>
    /// <param name="_passwd"></param>
    public void LoginJalriZoAccount(string _account, string _passwd)
    {
        string _data = StringUtil.StringBuild(_account, ";__;", _passwd);
        // The synchronous reply is discarded; this method returns nothing about the login outcome.
        UnityCallBack((int)JalriZoAPIAccessType.JalriZoAccess_LoginJalriZoAccount, _data);
    }
   
    /// <summary>
    /// 修改JalriZo帳號的密碼
    /// </summary>
    /// <param name="_account"></param>
    /// <param name="_oldPasswd"></param>
    /// <param name="_newPasswd"></param>
    public void ModifyPasswd(string _account, string _oldPasswd, string _newPasswd)
    {
        // The account, old password and new password are sent in that order. The matching result
        // case in SDKCallBack compares its whole payload to "1".
        string _data = StringUtil.StringBuild(_account, ";__;", _oldPasswd, ";__;", _newPasswd);
        UnityCallBack((int)JalriZoAPIAccessType.JalriZoAccess_ModifyPasswd, _data);
    }
    
    /// <summary>
    /// Facebook登入
    /// </summary>
    public void LoginFacebook()
    {
        // Passing string.Empty takes UnityCallBack's no-data branch, so the request ends at the
        // API type, as in "29;_;_;12".
        UnityCallBack((int)JalriZoAPIAccessType.JalriZoAccess_FacebookLogin, string.Empty);
    }
   
    /// <summary>
    /// Google登入
    /// </summary>
    public void LoginGoogle()
    {
        UnityCallBack((int)JalriZoAPIAccessType.JalriZoAccess_GoogleLogin, string.Empty);
    }
    
    /// <summary>
    /// 遊客登入
    /// </summary>
    public void LoginGuest()
    {
        // Its result case in SDKCallBack (type 5) closes LoginTypeWin rather than a window of its
        // own.
        UnityCallBack((int)JalriZoAPIAccessType.JalriZoAccess_LoginGuest, string.Empty);
    }
   
    /// <summary>
    /// GameCenter 登入
    /// </summary>
    public void LoginGameCenter()
    {
        UnityCallBack((int)JalriZoAPIAccessType.JalriZoAccess_GameCenterLogin, string.Empty);
    }

    /// <summary>
    /// 遊客使用新的 JalriZo 帳號進行綁定
    /// </summary>
    /// <param name="_account"></param>
    /// <param name="_passwd"></param>
    /// <param name="_email"></param>
    public void BindNewAccount(string _account, string _passwd, string _email)
    {
        // Same field layout as RegisterJalriZoAccount, but sent with API type 7.
        string _data = StringUtil.StringBuild(_account, ";__;", _passwd, ";__;", _email);
        UnityCallBack((int)JalriZoAPIAccessType.JalriZoAccess_BindGuestUseNewWGAccount, _data);
    }

    /// <summary>
    /// 遊客使用既有的 JalriZo 帳號進行綁定
    /// </summary>
    /// <param name="_account"></param>
    /// <param name="_passwd"></param>
    public void BindOldAccount(string _account, string _passwd)
    {
        // Same two-field layout as LoginJalriZoAccount, sent with API type 8.
        string _data = StringUtil.StringBuild(_account, ";__;", _passwd);
        UnityCallBack((int)JalriZoAPIAccessType.JalriZoAccess_BindGuestUseOldWGAccount, _data);
    }

    /// <summary>
    /// 取得JalriZoUID
    /// </summary>
    /// <returns></returns>
    public string GetJalriZoUID()
    {
        // Unlike the other methods, the native reply is the result here, returned without parsing
        // or checks.
        return UnityCallBack((int)JalriZoAPIAccessType.JalriZoAccess_GetJalriZoUID, string.Empty);
    }
}
