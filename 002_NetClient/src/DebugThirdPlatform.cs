/*
 * Draws a column of immediate-mode debug buttons at the right edge while the static isOpen flag is
 * set. The buttons drive platform and SDK calls: unloading all asset bundles with two flag sets,
 * switching the network session's SDK state on or off, a debug game entry, a message dialog,
 * scheduling or cancelling a batch of local pushes, and two icon clicks. Each control sits one row
 * below the previous one because a running y is advanced by the row height after each control.
 */
using UnityEngine;

public class DebugThirdPlatform : MonoBehaviour
{
    /// <summary>
    /// Set by the main debug menu and cleared by the Close button; while it is false, OnGUI draws
    /// nothing.
    /// </summary>
    public static bool isOpen = false;

    static string tokenKey = string.Empty;

    void Start()
    {
     
    }

    public void OnGUI()
    {
        if (!isOpen)
            return;

        ShowOpen();
    }

    void ShowOpen()
    {
        int openPosX = Screen.width - 150;
        int nPosY = 10;
        int nWidth = 150;
        // Row height scales with screen height using integer math: 30 * 1280 / 640 = 60, while 720
        // gives 21600 / 640 = 33 after truncation.
        int nHeight = 30 * Screen.height / 640;

        //close
        if (GUI.Button(new Rect(openPosX, nPosY, nWidth, nHeight), "Close"))
        {
            isOpen = false;
        }
        nPosY += nHeight;
        // The two unload buttons differ only in the first argument passed to UnLoadAllAssetBundle.
        if (GUI.Button(new Rect(openPosX, nPosY, nWidth, nHeight), "unloadfase"))
        {
            Singleton<UnLoadAssetBundle>.Instance.UnLoadAllAssetBundle(false, false, true);
        }

        nPosY += nHeight;
        if (GUI.Button(new Rect(openPosX, nPosY, nWidth, nHeight), "unloadtrue"))
        {
            Singleton<UnLoadAssetBundle>.Instance.UnLoadAllAssetBundle(true, false, true);
        }

        nPosY += nHeight;
        if (GUI.Button(new Rect(openPosX, nPosY, nWidth, nHeight), "Start Loading"))
        {
            NetClient.Session.SetSDKSession(true);
        }

        nPosY += nHeight;
        if (GUI.Button(new Rect(openPosX, nPosY, nWidth, nHeight), "End Loading"))
        {
            NetClient.Session.SetSDKSession(false);
        }

        nPosY += nHeight;
        if (GUI.Button(new Rect(openPosX, nPosY, nWidth, nHeight), "EnterGame"))
        {
            Singleton<LoginMgr>.Instance.ThirdPlatformDebugEnterGame();
        }

        nPosY += nHeight;
        if (GUI.Button(new Rect(openPosX, nPosY, nWidth, nHeight), "ShowMessage"))
        {
			Singleton<ThirdPlatformManager>.Instance.showMessage("标题;_;_;内容;_;_;确认按钮;_;_;取消按钮;_;_;1;_;_;-1");
        }
        nPosY += nHeight;
        if (GUI.Button(new Rect(openPosX, nPosY, nWidth, nHeight), "start localPush"))
        {
			// Entries end with _&_ and fields are split by underscores. The stop list below
			// matches this one except that the last numeric field of each entry is 0 instead of 1.
			string multiPush = "1_title cat_cat local push test 21:00 no.1_21:00_1_1_&_"+
				"2_title cat_cat local push test 21:01 no.2_21:01_1_1_&_"+
				"3_title cat_cat local push test 21:02 no.3_21:02_1_1_&_"+
				"4_title cat_cat local push test 21:03 no.4_21:03_1_1_&_"+
				"5_title cat_cat local push test 21:04 no.5_21:04_1_1_&_"+
				"6_title cat_cat local push test 21:05 no.6_21:05_1_1_&_";

			// The list is wrapped by StringUtil.StringBuild with 25 and the ;_;_; separator before
			// it reaches getSDKConfig, the same path the stop button takes.
			Singleton<ThirdPlatformManager>.Instance.getSDKConfig(StringUtil.StringBuild(25,";_;_;",multiPush));
        }
        nPosY += nHeight;
        if (GUI.Button(new Rect(openPosX, nPosY, nWidth, nHeight), "stop localPush"))
        {
			string multiStop = "1_title cat_cat local push test 21:00 no.1_21:00_1_0_&_"+
				"2_title cat_cat local push test 21:01 no.2_21:01_1_0_&_"+
				"3_title cat_cat local push test 21:02 no.3_21:02_1_0_&_"+
				"4_title cat_cat local push test 21:03 no.4_21:03_1_0_&_"+
				"5_title cat_cat local push test 21:04 no.5_21:04_1_0_&_"+
				"6_title cat_cat local push test 21:05 no.6_21:05_1_0_&_";
			Singleton<ThirdPlatformManager>.Instance.getSDKConfig(StringUtil.StringBuild(25,";_;_;",multiStop));
        }

        nPosY += nHeight;
        if (tokenKey.Length > 0)
        {
            GUI.Label(new Rect(openPosX, nPosY, nWidth, nHeight), tokenKey);
        }
		// The row advances even when no label was drawn, so the icon buttons keep fixed positions.
		nPosY += nHeight;
		if (GUI.Button(new Rect(openPosX, nPosY, nWidth, nHeight), "Icon1"))
		{
			Singleton<ThirdPlatformManager>.Instance.ClickIcon1();
		}
		nPosY += nHeight;
		if (GUI.Button(new Rect(openPosX, nPosY, nWidth, nHeight), "Icon2"))
		{
			Singleton<ThirdPlatformManager>.Instance.ClickIcon2();
		}

    }

}
