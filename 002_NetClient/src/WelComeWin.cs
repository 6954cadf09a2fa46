/*
 * Title screen that shows login information, the logo effect and buttons for the account, support,
 * language and an intro video. OnPreOpen picks the logo effect by release region and starts it.
 * OnAfterOpen then finds that effect's children and swaps their textures, so the effect has to be
 * playing before that. Pressing the account button with no third-party platform hides the button,
 * closes ServerShowWin and opens LoginWin. The LoginWinClose message then shows the button again.
 * Listeners and subscriptions added when opening are removed in OnPreClose.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WelComeWin : UIBaseWindow
{
    Button btnAccountMgr                        = null;
    Button btnSupport                           = null;
    GameObject goSupport                        = null;
    GameObject goLanguage                       = null;
    Button btnSwitchLanuage                     = null;
    Text txtLanguage                            = null;
    Text txtLoginInfo                           = null;
    GameObject goVideo                          = null;
    Button btnVideo                             = null;
    GameObject goEffect                         = null;
    GameObject go_GameStart_Logo                = null;
    GameObject go_GameStart_Logo_Light_1        = null;
    GameObject go_GameStart_Logo_Light_2        = null;

    Animator effectAnimator                     = null;
    /// <summary>
    /// Name of the logo effect chosen in OnPreOpen. InitEffectMaterial uses it in child paths and
    /// OnPreClose uses it to stop the effect.
    /// </summary>
    string logoEffect                           = null;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnAccountMgr = UGUITool.GetChildControl<Button>(gameObject, "Go_Account/Btn_Account");
        goSupport = transform.Find("Go_Support").gameObject;
        btnSupport = UGUITool.GetChildControl<Button>(gameObject, "Go_Support/Btn_Support");
        goLanguage = transform.Find("Go_Language").gameObject;
        btnSwitchLanuage = gameObject.GetChildControl<Button>("Go_Language/Btn_Language");
        txtLanguage = gameObject.GetChildControl<Text>("Go_Language/Btn_Language/Txt_Language");
        txtLoginInfo = gameObject.GetChildControl<Text>("Go_Account/Txt_LoginInfo");
        goVideo = transform.Find("Go_Video").gameObject;
        btnVideo = this.GetChildControl<Button>("Go_Video/Btn_CG");
        goEffect = transform.Find("Go_Effect").gameObject;
        effectAnimator = goEffect.GetComponent<Animator>();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // The video button appears only when DefineUtily.VideoAllow() is true. Co_PlayVideo checks
        // the same condition again before playing.
        goVideo.SetActive(DefineUtily.VideoAllow());
        // Function 50 gates the language panel. BtnSwitchLanguage_OnClick checks it again.
        if (RefFunctionOpen.IsFunctionOpen(50))
        {
            goLanguage.SetActive(true);
            RefLanguageType lang = RefLanguageType.GetRefData(LanguageSelectedWin.currentLanguageType);
        }
        else
        {
            goLanguage.SetActive(false);
        }
        
        // Any region other than "KR" gets the default logo effect; "KR" gets its own variant.
        logoEffect = (!Config.GetConfig().releaseRegion.Equals("KR")) ? "E_UI_GameStart_Logo_1" : "E_UI_GameStart_Logo_1_KR"; 
        Singleton<SFXPlay>.Instance.Play(goEffect , logoEffect, 1f , true , false);
    }

    /// <summary>
    /// Finds three renderers by path under Go_Effect/&lt;logoEffect&gt;/Scaler and loads textures
    /// from Resources onto their materials. The paths depend on logoEffect, so this must run after
    /// OnPreOpen has set it and started the effect.
    /// </summary>
    private void InitEffectMaterial()
    {
        go_GameStart_Logo = transform.FindChild("Go_Effect/" + logoEffect + "/Scaler/GameStart_Logo").gameObject;
        go_GameStart_Logo_Light_1 = transform.FindChild("Go_Effect/" + logoEffect + "/Scaler/Logo_Light/GameStart_Logo_Light_1").gameObject;
        go_GameStart_Logo_Light_2 = transform.FindChild("Go_Effect/" + logoEffect + "/Scaler/Logo_Light/GameStart_Logo_Light_2").gameObject;

        go_GameStart_Logo.renderer.material.mainTexture 
            = Resources.Load("ReplacementResources/LOGO_ChonoClash_0") as Texture;
        go_GameStart_Logo_Light_1.renderer.material.mainTexture 
            = Resources.Load("ReplacementResources/RGB_LOGO_ChonoClash_1") as Texture;
        go_GameStart_Logo_Light_2.renderer.material.mainTexture 
            = Resources.Load("ReplacementResources/RGB_LOGO_ChonoClash_2") as Texture;
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        Singleton<ThirdPlatformManager>.Instance.ChangeLoginUserInfo += ChangeUserInfo;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnAccountMgr.onClick.AddListener(BtnAccountMgr_OnClick);
        btnSupport.onClick.AddListener(BtnSupport_OnClick);
        btnSwitchLanuage.onClick.AddListener(BtnSwitchLanguage_OnClick);
        btnVideo.onClick.AddListener(BtnVideo_OnClick);
        MsgSender.RegisterMsg(SendType.LoginWinClose, OnLoginWinClose);
        // Runs after OnPreOpen has started the logo effect, so the effect's child objects can be
        // found by path.
        InitEffectMaterial();
        // Called once directly so the label is filled on open, not only when ChangeLoginUserInfo
        // next fires.
        ChangeUserInfo();
        // Function 58 controls whether the support button is shown.
        goSupport.gameObject.SetActive(RefFunctionOpen.IsFunctionOpen(58));

    }

    protected override void OnPreClose()
    {
        btnAccountMgr.onClick.RemoveAllListeners();
        btnSupport.onClick.RemoveAllListeners();
        btnSwitchLanuage.onClick.RemoveAllListeners();
        btnVideo.onClick.RemoveAllListeners();
        Singleton<ThirdPlatformManager>.Instance.ChangeLoginUserInfo -= ChangeUserInfo;
        MsgSender.UnregisterMsg(SendType.LoginWinClose, OnLoginWinClose);
        Singleton<SFXPlay>.Instance.Stop( goEffect , logoEffect );
        base.OnPreClose();
    }

    void ChangeUserInfo()
    {
        Debug.Log("WelComeWin" + Singleton<ThirdPlatformConfig>.Instance.loginUserInfo);
        txtLoginInfo.text = Singleton<ThirdPlatformConfig>.Instance.loginUserInfo;
        // 显示用户信息
    }

    void BtnAccountMgr_OnClick()
    {
        // With no third-party login platform the local login flow is used. Otherwise the SDK
        // re-login is started with argument 1.
        if (ThirdPlatformConfig.ThirdPlatform.NONE == Singleton<ThirdPlatformConfig>.Instance.GetLoginPlatformName())
        {
            btnAccountMgr.gameObject.SetActive(false);
            // "Default" here and "Small" in OnLoginWinClose switch the logo effect's animator
            // between its state while LoginWin is open and after LoginWin closes.
            effectAnimator.Play("Default");
            Singleton<UIWindowController>.Instance.CloseWindow("ServerShowWin");
            Singleton<UIWindowController>.Instance.OpenWindow("LoginWin");
        }
        else
        {
            Singleton<ThirdPlatformManager>.Instance.processSDKReLogin(1);
        }
    }

    void BtnSupport_OnClick()
    {
        string helpURL = RefURL.GetRefData(1).helpURL;
        // An empty or missing help URL falls back to requesting SDK config "16". Otherwise the URL
        // opens in the external browser.
        if(string.IsNullOrEmpty(helpURL))
        {
            Singleton<ThirdPlatformManager>.Instance.getSDKConfig("16");
        }
        else
        {
            Application.OpenURL(helpURL);
        }
    }

    void BtnSwitchLanguage_OnClick()
    {
        if (!RefFunctionOpen.IsFunctionOpen(50))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("CoomingSoon"), 200, 1f);
            return;
        }

        Singleton<UIWindowController>.Instance.OpenWindow("LanguageSelectedWin");
    }

    void BtnVideo_OnClick()
    {
        StartCoroutine(Co_PlayVideo());
    }

    /// <summary>
    /// Handles the LoginWinClose message registered in OnAfterOpen. It undoes the button hiding and
    /// animation change done in BtnAccountMgr_OnClick.
    /// </summary>
    void OnLoginWinClose(params object[] _objs)
    {
        btnAccountMgr.gameObject.SetActive(true);
        effectAnimator.Play("Small");
    }

    IEnumerator Co_PlayVideo()
    {
        FMOD.Studio.Bus bus = FMODUnity.RuntimeManager.GetBus("bus:/master/music");
        {
            if(DefineUtily.VideoAllow())
            {
                // The music bus is faded to 0 for the length of the movie so the game music does
                // not play under it.
                if(bus != null)
                    bus.setFaderLevel(0);

                Handheld.PlayFullScreenMovie("CatCG.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput,
                    FullScreenMovieScalingMode.AspectFit);
            }

            // After 0.2 seconds the fader goes back to the SoundManager music volume. This also
            // happens when the video was not allowed and nothing was played.
            yield return new WaitForSeconds(0.2f);

            if (bus != null)
            {
                bus.setFaderLevel(SingletonMonoBehaviour<SoundManager>.Instance.Music_Volumn);
            }
        }
    }
}
