/*
 * Provides a soft assert and network traffic logging helpers, plus the in-game debug hub. The hub
 * draws a Debug button. When opened, it shows a time scale control, quick actions, a scrolling
 * list that hands control to one of the separate debug panels, and toggles for DebugBasic
 * settings. The hub defers to the panels through their static isOpen flags: choosing a panel
 * clears the hub's flag and sets the panel's flag, and while any panel is open the hub draws only
 * the optional screenshot button. When that panel clears its own flag, the hub reappears already
 * open. Screenshots are taken by a coroutine that writes a PNG.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public static class mgDebug
{
    /// <summary>
    /// Never throws or halts. A failed test only logs "Assert Failed! " plus the message, as an
    /// error by default or as a warning when _logError is false, with _context passed through.
    /// </summary>
    public static void Assert(bool _test, string _msg = "", bool _logError = true, Object _context = null)
    {
        if (!_test)
        {
            if (_logError)
            {
                CatDebugger.LogError("Assert Failed! " + _msg, _context);
            }
            else
            {
                CatDebugger.LogWarning("Assert Failed! " + _msg, _context);
            }
        }
    }

    /// <summary>
    /// The shorter overloads forward to the full one with error-level logging.
    /// </summary>
    public static void Assert(bool _test, Object _context)
    {
        mgDebug.Assert(_test, string.Empty, true, _context);
    }

    public static void Assert(bool _test, string _msg, Object _context)
    {
        mgDebug.Assert(_test, _msg, true, _context);
    }

    /// <summary>
    /// Runs only when DebugNet.OpenSendServerLog is on, and logs a warning such as "[time]
    /// &lt;color=green&gt;SEND&lt;/color&gt; : msg" using Unity rich text.
    /// </summary>
    public static void NetSend(string _msg)
    {
        if (!DebugNet.OpenSendServerLog)
        {
            return;
        }
        string coloredMsg = "green";
        CatDebugger.LogWarning(string.Format("[{0}] <color={1}>SEND</color> : {2}", TimeUtil.GetNowTimeString(), coloredMsg, _msg));
    }

    /// <summary>
    /// Same format in yellow, gated by DebugNet.OpenRecvServerLog instead.
    /// </summary>
    public static void NetRecv(string _msg)
    {
        if (!DebugNet.OpenRecvServerLog)
        {
            return;
        }
        string coloredMsg = "yellow";
        CatDebugger.LogWarning(string.Format("[{0}] <color={1}>RECV</color> : {2}", TimeUtil.GetNowTimeString(), coloredMsg, _msg));
    }
}

public class MJDebug : MonoBehaviour
{
    /// <summary>
    /// Layout values filled in Awake from the current screen size.
    /// </summary>
    public static int UI_POSX;
    public static int UI_POSY;
    public static int UI_WIDTH;
    public static int UI_HEIGHT;

    public static bool isOpen = false;
    public static bool continue_next_levle;
    public static bool empty_level_stop;
    /// <summary>
    /// Scroll offset of the panel list, kept across GUI passes.
    /// </summary>
    Vector2 scrollValue = Vector2.zero;

    #region config func

    /// <summary>
    /// Defaults to true when nothing is stored under the key.
    /// </summary>
    public static bool ShowCG
    {
        get { return LocalSave.GetBool("ShowGameStartCG", true); }
        set { LocalSave.SetBool("ShowGameStartCG", value); }
    }

    static GameObject go;
    /// <summary>
    /// Lets other code reach and reactivate the hub object, which deactivates itself in Awake.
    /// </summary>
    public static GameObject mjDebugGO { get { return go; } set { go = value; } }

    #endregion

    void Awake()
    {
        UI_POSX = Screen.width - 150;
        UI_POSY = 10;
        UI_WIDTH = 120;
        UI_HEIGHT = 40 * Screen.height / 640;
        // Forces the flag off and hides the object, so OnGUI does not run until something
        // activates the object through mjDebugGO.
        ThirdPlatformConfig.isShowDebug = false;
        this.gameObject.SetActive(ThirdPlatformConfig.isShowDebug);

        // Stored after deactivation; OnDestroy clears it so the static does not outlive the
        // object.
        go = this.gameObject;
	}

    void LateUpdate()
    {
    }

    void OnDestroy()
    {
        go = null;
    }

    private bool uiAutoTest = false;

    public void OnGUI()
    {
        // The screenshot button in the bottom-left corner draws even while a panel is open,
        // because this check comes before the panel test.
        if (DebugBasic.ScreenCapture)
        {
            if (GUI.Button(new Rect(0, Screen.height - 100, 100, 100), "截屏"))
            {
                StartCoroutine(CutImage());
            }
        }


        // Any open panel forces isOpen true and suppresses the hub. Once the panel clears its own
        // flag, the next pass goes to Show_Open rather than Show_Close.
        if (DebugLog.isOpen || DebugNet.isOpen || DebugLang.isOpen || DebugWindow.isOpen || DebugStage.isOpen || DebugCheat.isOpen || DebugBattleCheat.isOpen || DebugGuide.isOpen || DebugAsset.isOpen || DebugFile.isOpen || DebugScene.isOpen || DebugQuality.isOpen || DebugThirdPlatform.isOpen || DebugFunction.isOpen || DebugSound.isOpen)
        {
            isOpen = true;
            return;
        }
        else
        {
            if (isOpen == false)
            {
                Show_Close();
            }
            else
            {
                Show_Open();
            }
        }

    }

    void Show_Close()
    {
        // Uses the same rect as Close in Show_Open, so the button swaps its label in place.
        if (GUI.Button(new Rect(Screen.width - 200, 0, 150, 60), "Debug"))
        {
            isOpen = true;
        }
    }

    void Show_Open()
    {
        int posX = Screen.width - 150;
        int nPosY = 50;
        int nWidth = 120;
        int nHeight = 40 * Screen.height / 640;
        //close
        if (GUI.Button(new Rect(Screen.width - 200, 0, 150, 60), "Close"))
        {
            isOpen = false;
        }

        // The action column sits 150 px left of the panel list.
        posX = Screen.width - 150 - 150;

        nPosY += nHeight;
        // The slider writes CachedTimeScale, clamped to 0..1, on every pass; the game's time scale
        // changes only when Apply copies the value into CurrentTimeScale.
        CatGame.CachedTimeScale = GUI.HorizontalSlider(new Rect(posX, nPosY, nWidth * 2, nHeight), CatGame.CachedTimeScale, 0f, 1f);
        // The label and Apply take half-height steps, e.g. an nHeight of 45 advances 22 each time.
        nPosY += (int)(nHeight * 0.5f);
        GUI.Label(new Rect(posX, nPosY, nWidth * 2, nHeight), "TimeScale: " + CatGame.CachedTimeScale);
        nPosY += (int)(nHeight * 0.5f);
        if (GUI.Button(new Rect(posX, nPosY, nWidth * 2, nHeight * 0.5f), "Apply"))
        {
            CatGame.CurrentTimeScale = CatGame.CachedTimeScale;
        }

        nPosY += nHeight;
        // Deactivates the object, so the Debug button stays gone until something reactivates the
        // object through mjDebugGO.
        if (GUI.Button(new Rect(posX, nPosY, nWidth, nHeight), "neverShow"))
        {
            isOpen = false;
            this.gameObject.SetActive(false);
        }
        nPosY += nHeight;
        // GUI.Button is evaluated first, so the button always draws; a click opens the GM page in
        // the browser only when ServerIP is set.
        if (GUI.Button(new Rect(posX, nPosY, nWidth, nHeight), "OpenGM") && (!string.IsNullOrEmpty(ThirdPlatformConfig.ServerIP)))
        {
            string gmUrl = string.Format("http://{0}:{1}/GM.html", ThirdPlatformConfig.ServerIP, "8081");
            Application.OpenURL(gmUrl);
        }
        nPosY += nHeight;
        if (GUI.Button(new Rect(posX, nPosY, nWidth, nHeight), "选择默认语言"))
        {
            // Copies the configured language type into the language selection window's static
            // field.
            LanguageSelectedWin.currentLanguageType = Config.GetConfig().LanguageType;
        }

        nPosY += nHeight;
        if (GUI.Button(new Rect(posX, nPosY, nWidth, nHeight), "关闭引导"))
        {
            Singleton<GameGuideManager>.Instance.SaveAllPoint();
        }
        nPosY += nHeight;
        if (GUI.Button(new Rect(posX, nPosY, nWidth, nHeight), "UGC快速胜利"))
        {
            // Acts only in UGC mode, setting defendHq's Hp property to 0 through the current
            // stage's battle manager cast to UGCModuleBattleManager.
            if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
            {
                (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr as UGCModuleBattleManager).defendHq.ActorCache.ActorData.Properties.Set(ActorPropertyType.Hp, 0f, 0, 0);
            }
        }
        nPosY += nHeight;
        if (GUI.Button(new Rect(posX, nPosY, nWidth, nHeight), "UGC快速失败"))
        {
            // Also acts only in UGC mode, setting gameOverCd to 0.
            if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
            {
                (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr as UGCModuleBattleManager).gameOverCd = 0;
            }
        }

        posX = Screen.width - 150;
        nPosY = 50;
        // The list starts three rows below the top offset of 50.
        nPosY += (nHeight * 3);
        // GUILayout places this block after Space(posX) horizontally and Space(nPosY) vertically,
        // so it lands where fixed-rect code would put it; the nPosY updates inside the scroll view
        // do not move its buttons.
        GUILayout.BeginHorizontal();
        GUILayout.Space(posX);
        GUILayout.BeginVertical();
        GUILayout.Space(nPosY);

        // The view shows about ten rows with the vertical bar always visible; the extra 25 px of
        // width leaves room for that bar beside the buttons.
        scrollValue = GUILayout.BeginScrollView(scrollValue, false, true, GUILayout.Height(nHeight * 10), GUILayout.Width(nWidth + 25), GUILayout.ExpandHeight(true));

        nPosY += nHeight;
        // Each panel button clears isOpen and sets the panel's flag; on the next pass OnGUI sees
        // the open panel and hides the hub.
        if (GUILayout.Button("DebugLog", GUILayout.Height(nHeight), GUILayout.Width(nWidth)))
        {
            isOpen = false;
            DebugLog.isOpen = true;
        }
        nPosY += nHeight;
        if (GUILayout.Button("DebugNet", GUILayout.Height(nHeight), GUILayout.Width(nWidth)))
        {
            isOpen = false;
            DebugNet.isOpen = true;
        }
        nPosY += nHeight;
        if (GUILayout.Button("DebugAsset", GUILayout.Height(nHeight), GUILayout.Width(nWidth)))
        {
            isOpen = false;
            DebugAsset.isOpen = true;
        }
        nPosY += nHeight;
        if (GUILayout.Button("游戏质量", GUILayout.Height(nHeight), GUILayout.Width(nWidth)))
        {
            isOpen = false;
            DebugQuality.isOpen = true;
        }
        nPosY += nHeight;
        if (GUILayout.Button("DebugSound", GUILayout.Height(nHeight), GUILayout.Width(nWidth)))
        {
            isOpen = false;
            DebugSound.isOpen = true;
        }
        nPosY += nHeight;
        if (GUILayout.Button("DebugLua", GUILayout.Height(nHeight), GUILayout.Width(nWidth)))
        {
            Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
        }
        nPosY += nHeight;
        if (GUILayout.Button("DebugWindow", GUILayout.Height(nHeight), GUILayout.Width(nWidth)))
        {
            isOpen = false;
            DebugWindow.isOpen = true;
        }

        nPosY += nHeight;
        if (GUILayout.Button("DebugScene", GUILayout.Height(nHeight), GUILayout.Width(nWidth)))
        {
            isOpen = false;
            DebugScene.isOpen = true;
        }

        nPosY += nHeight;
        if (GUILayout.Button("ThirdPlatform", GUILayout.Height(nHeight), GUILayout.Width(nWidth)))
        {
            DebugThirdPlatform.isOpen = true;
            isOpen = false;
        }

        nPosY += nHeight;
        if (GUILayout.Button("DebugLang", GUILayout.Height(nHeight), GUILayout.Width(nWidth)))
        {
            isOpen = false;
            DebugLang.isOpen = true;
        }
        nPosY += nHeight;
        if (GUILayout.Button("DebugStage", GUILayout.Height(nHeight), GUILayout.Width(nWidth)))
        {
            isOpen = false;
            DebugStage.isOpen = true;
        }
        nPosY += nHeight;
        if (GUILayout.Button("DebugFile", GUILayout.Height(nHeight), GUILayout.Width(nWidth)))
        {
            isOpen = false;
            DebugFile.isOpen = true;
        }
        // The End calls must stay paired with the Begin calls in reverse order, or GUILayout
        // reports layout errors.
        GUILayout.EndScrollView();

        GUILayout.EndVertical();
        GUILayout.EndHorizontal();

        // The third column sits 450 px left of the screen edge, aligned with the top of the list.
        posX = Screen.width - 150 - (150 * 2);
        nPosY = 50;
        nPosY += (nHeight * 3);
        // Same compare-and-flip pattern: each setter runs only when the user changes that toggle.
        if (DebugBasic.ShowFPS != GUI.Toggle(new Rect(posX, nPosY, nWidth, nHeight), DebugBasic.ShowFPS, "ShowFPS"))
        {
            DebugBasic.ShowFPS = !DebugBasic.ShowFPS;
        }
        nPosY += nHeight;
        if (DebugBasic.isOpen != GUI.Toggle(new Rect(posX, nPosY, nWidth, nHeight), DebugBasic.isOpen, "ShowBasic"))
        {
            DebugBasic.isOpen = !DebugBasic.isOpen;
        }
        nPosY += nHeight;
        if (DebugBasic.HideLifeBarAndHeadUpNum != GUI.Toggle(new Rect(posX, nPosY, nWidth, nHeight), DebugBasic.HideLifeBarAndHeadUpNum, "Hide Bar"))
        {
            DebugBasic.HideLifeBarAndHeadUpNum = !DebugBasic.HideLifeBarAndHeadUpNum;
        }
        nPosY += nHeight;
        if (DebugBasic.ScreenCapture != GUI.Toggle(new Rect(posX, nPosY, nWidth, nHeight), DebugBasic.ScreenCapture, "开启截屏"))
        {
            DebugBasic.ScreenCapture = !DebugBasic.ScreenCapture;
        }
        nPosY += nHeight;
        if (ShowCG != GUI.Toggle(new Rect(posX, nPosY, nWidth, nHeight), ShowCG, "开启CG"))
        {
            ShowCG = !ShowCG;
        }
    }

    IEnumerator CutImage()
    {
        // TopRight holds (0, height) and LeftBottom holds (width, 0), so the derived size is the
        // full screen. At 1920x1080 the texture is 1920x1080 and the area is (0, 0, 1920, 1080).
        Vector2 TopRight = new Vector2(0, Screen.height);
        //右下角
        Vector2 LeftBottom = new Vector2(Screen.width, 0);
        Texture2D texture = new Texture2D((int)(LeftBottom.x - TopRight.x), (int)(TopRight.y - LeftBottom.y), TextureFormat.RGB24, true);
        Rect area = new Rect((int)(TopRight.x), (int)(TopRight.y - (TopRight.y - LeftBottom.y)), (int)(LeftBottom.x - TopRight.x), (int)(TopRight.y - LeftBottom.y));
        // Waits for the end of the frame so that ReadPixels copies the finished frame from the
        // screen.
        yield return new WaitForEndOfFrame();
        texture.ReadPixels(area, 0, 0, true);
        // Apply uploads the read pixels and their mipmaps before encoding.
        texture.Apply();

        yield return texture;
        byte[] byt = texture.EncodeToPNG();

        string s = string.Empty;
        // The SceenShot folder sits in the grandparent of Application.dataPath and is created if
        // missing.
        s = Directory.GetParent(Directory.GetParent(Application.dataPath).FullName) + "/SceenShot";
        if (!Directory.Exists(s))
        {
            Directory.CreateDirectory(s);
        }
        // The name holds month, day, hour, minute and second but no year; two captures in the same
        // second share a name, and the later WriteAllBytes replaces the earlier file.
        File.WriteAllBytes(s + "/ScreenPicture_" + string.Format("{0}月{1}日{2}时{3}分{4}秒", System.DateTime.Now.Month, System.DateTime.Now.Day, System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second) + ".png", byt);
        yield break;
    }
}
