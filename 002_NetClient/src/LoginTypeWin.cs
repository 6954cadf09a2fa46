/*
 * A Unity UI window that offers the login choices: quick (guest), JalriZo account, Facebook,
 * Google and Game Center. Controls are found once in OnInitGUI, listeners are attached in
 * OnPreOpen and removed in OnPreClose. Most buttons call a login method on the TWJalriZoAPI
 * singleton and leave this window open, while the JalriZo button swaps this window for the
 * JalriZoLoginWin form.
 */
using UnityEngine.Events;
using UnityEngine.UI;

public class LoginTypeWin : UIBaseWindow
{
    Button Btn_QuickLogin;
    Button Btn_JalriZoLogin;
    Button Btn_FBLogin;
    Button Btn_GPLogin;
    Button Btn_GameCenter;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Btn_QuickLogin = UGUITool.GetChildControl<Button>(gameObject, "Go_LoginType/Go_LoginType/Go_Layout/Btn_QuickLogin");//快速登录
        Btn_JalriZoLogin = UGUITool.GetChildControl<Button>(gameObject, "Go_LoginType/Go_LoginType/Go_Layout/Btn_JalriZoLogin");//微游戏登录
        Btn_FBLogin = UGUITool.GetChildControl<Button>(gameObject, "Go_LoginType/Go_LoginType/Go_Layout/Btn_FBLogin");//FB登录
        Btn_GPLogin = UGUITool.GetChildControl<Button>(gameObject, "Go_LoginType/Go_LoginType/Go_Layout/Btn_GPLogin");//GP登录
        Btn_GameCenter = UGUITool.GetChildControl<Button>(gameObject, "Go_LoginType/Go_LoginType/Go_Layout/Btn_GameCenter");//Gamecenter登录
    }

    /// <summary>
    /// 窗口打开
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        Btn_QuickLogin.onClick.AddListener(Btn_QuickLoginOnClick);
        Btn_JalriZoLogin.onClick.AddListener(Btn_JalriZoLoginOnClick);
        Btn_FBLogin.onClick.AddListener(Btn_FBLoginOnClick);
        Btn_GPLogin.onClick.AddListener(Btn_GPLoginOnClick);
        Btn_GameCenter.onClick.AddListener(Btn_GameCenterOnClick);
        // The Game Center button is hidden on every open even though its listener is attached, so
        // it cannot be clicked unless something shows it again.
        Btn_GameCenter.gameObject.SetActive(false);
    }

    /// <summary>
    /// 窗口关闭
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
        // Removing all listeners here keeps the AddListener calls in OnPreOpen from stacking
        // across reopenings.
        Btn_QuickLogin.onClick.RemoveAllListeners();
        Btn_JalriZoLogin.onClick.RemoveAllListeners();
        Btn_FBLogin.onClick.RemoveAllListeners();
        Btn_GPLogin.onClick.RemoveAllListeners();
        Btn_GameCenter.onClick.RemoveAllListeners();
    }

    void Btn_QuickLoginOnClick()
    {
        Singleton<TWJalriZoAPI>.Instance.LoginGuest();
    }

    void Btn_JalriZoLoginOnClick()
    {
        // The login form is opened synchronously before this window closes, so there is no moment
        // with neither window up.
        Singleton<UIWindowController>.Instance.OpenWindowSync("JalriZoLoginWin", null);
        Singleton<UIWindowController>.Instance.CloseWindow("LoginTypeWin", true);
    }

    void Btn_FBLoginOnClick()
    {
        // The login method is called directly and this window stays open; any window change is
        // left to the API's response.
        Singleton<TWJalriZoAPI>.Instance.LoginFacebook();
    }

    void Btn_GPLoginOnClick()
    {
        Singleton<TWJalriZoAPI>.Instance.LoginGoogle();
    }

    void Btn_GameCenterOnClick()
    {
        Singleton<TWJalriZoAPI>.Instance.LoginGameCenter();
    }
}
