/*
 * Draws a network and environment debug panel while the static isOpen flag is set, laid out in
 * three columns of absolute rectangles. The right column holds switches, a disconnect button and
 * environment buttons. The middle column holds a quick-login form and URL fields, and the left
 * column shows read-only labels taken from ThirdPlatformConfig and Config. Most switches and URL
 * strings persist through LocalSave under their property names, so any reader of these properties
 * sees the panel's choices. The environment buttons create or delete marker files under
 * LocalSave's local path. Quick login destroys both sessions before it builds a new LogicSession
 * and logs in from the build callback.
 */
using System;
using UnityEngine;
using NetClient;

/// <summary>
/// 网络相关调试工具
/// </summary>
public class DebugNet : MonoBehaviour
{
    /// <summary>
    /// Static, so all instances show or hide together; the panel's Close button clears it.
    /// </summary>
    public static bool isOpen;

	static DebugNet()
	{
	}

    #region Get/Set Property
	/// <summary>
	/// 记录服务器接收的日志
	/// </summary>
	/// <value><c>True</c> if open recv server log; otherwise, <c>False</c>.</value>
	public static bool OpenRecvServerLog
	{
        // Read from LocalSave on each access, so the value survives restarts and a change made in
        // the panel is seen on the next read.
        get { return LocalSave.GetBool("OpenRecvServerLog"); }
        set { LocalSave.SetBool("OpenRecvServerLog", value); }
	}

	/// <summary>
	/// 记录客户端发送的信息
	/// </summary>
	/// <value><c>True</c> if open send server log; otherwise, <c>False</c>.</value>
	public static bool OpenSendServerLog
	{
        get { return LocalSave.GetBool("OpenSendServerLog"); }
        set { LocalSave.SetBool("OpenSendServerLog", value); }
	}

    /// <summary>
    /// 关闭客户端版本更新
    /// </summary>
    public static bool CloseClientVersionUpdate
    {
        get { return LocalSave.GetBool("CloseClientVersionUpdate"); }
        set { LocalSave.SetBool("CloseClientVersionUpdate", value); }
    }

    /// <summary>
    /// 关掉后台资源更新
    /// </summary>
    public static bool CloseAssetVersionUpdate
    {
        get { return LocalSave.GetBool("CloseAssetVersionUpdate"); }
        set { LocalSave.SetBool("CloseAssetVersionUpdate", value); }
    }

    /// <summary>
    /// 测试跳转地址
    /// </summary>
    public static string JumpTest_Url
    {
        get { return LocalSave.GetString("JumpTest_Url"); }
        set { LocalSave.SetString("JumpTest_Url", value); }
    }

    /// <summary>
    /// 是否使用测试跳转地址
    /// </summary>
    public static bool Use_TestJumpURL
    {
        get { return LocalSave.GetBool("Use_TestJumpURL"); }
        set { LocalSave.SetBool("Use_TestJumpURL", value); }
    }

    /// <summary>
    /// 测试TestAssetBundleDownloadUrl
    /// </summary>
    public static string TestAssetBundleDownloadUrl
    {
        get
        {
            string result = null;

            if (LocalSave.HasKey("TestAssetBundleDownloadUrl"))
            {
                result = LocalSave.GetString("TestAssetBundleDownloadUrl");
            }
            else
            {
                result = LocalSave.GetString("TestAssetBundleDownloadUrl");
            }
            
            return result;
        }
        set
        {
            LocalSave.SetString("TestAssetBundleDownloadUrl", value);
        }
    }
    #endregion

    /// <summary>
    /// 设置机械师的内网服
    /// </summary>
    public static void SetMechanistServer()
    {
        // Deletes the test marker before writing the internal-server marker, so afterwards only
        // this one of the two marker files exists.
        LocalSave.DeleteFile(LocalSave.GetLocalPath() + "test.server");
        LocalSave.SaveFile(LocalSave.GetLocalPath() + "mechanist.server", new byte[]{ 1 });
    }


    public void OnGUI()
    {
        // While closed the panel draws nothing and its buttons cannot fire, because Show_Open is
        // the only place they are handled.
        if (!isOpen)
        {
            return;
        }
        else
        {
            Show_Open();
        }
    }

    /// <summary>
    /// Defaults that prefill the quick-login form. They are instance fields and are not saved, so
    /// edits are lost when the component is recreated.
    /// </summary>
    private string tempIp = "10.0.0.43";
    private string tempPo = "9001";
    private string tempAccName = "accountname";
    private string tempServerId = "1";
    private void Show_Open()
    {
        int posX = Screen.width - 150;
        int posY = 10;
        int interval_x = 150;
        int interval_y = 40 * Screen.height / 640;

        if (GUI.Button(new Rect(posX, posY, interval_x, interval_y), "Close")) {
            isOpen = false;
        }
        posY += interval_y;
        posY += interval_y;
        OpenRecvServerLog = GUI.Toggle(new Rect(posX, posY, interval_x, interval_y), OpenRecvServerLog, "OpenRecvServerLog");
        posY += interval_y;
        OpenSendServerLog = GUI.Toggle(new Rect(posX, posY, interval_x, interval_y), OpenSendServerLog, "OpenSendServerLog");
        posY += interval_y;
        // The checkbox shows the negation of OpenPHPSignLogin: ticking the skip-verification box
        // writes false, and unticking writes true.
        ThirdPlatformManager.OpenPHPSignLogin = !GUI.Toggle(new Rect(posX, posY, interval_x, interval_y), !ThirdPlatformManager.OpenPHPSignLogin, "跳过登录验证");
        posY += interval_y;
        CloseClientVersionUpdate = GUI.Toggle(new Rect(posX, posY, interval_x, interval_y), CloseClientVersionUpdate, "关掉后台客户端更新");
        posY += interval_y;
        CloseAssetVersionUpdate = GUI.Toggle(new Rect(posX, posY, interval_x, interval_y), CloseAssetVersionUpdate, "关掉后台资源更新");
        posY += interval_y;
        // Destroys the fight session and then the logic session; quick login below tears down the
        // same pair first.
        if (GUI.Button(new Rect(posX, posY, interval_x, interval_y), "DissConnect"))
        {
            NetClient.FightSession.Instance.Destroy();
            NetClient.LogicSession.Instance.Destroy();
        }
        posY += interval_y;
        if (GUI.Button(new Rect(posX, posY, interval_x, interval_y), "设置为内网环境")) {

            SetMechanistServer();

        }
        posY += interval_y;
        // Deletes both marker files, leaving neither.
        if (GUI.Button(new Rect(posX, posY, interval_x, interval_y), "设置为外网环境")) {
            LocalSave.DeleteFile(LocalSave.GetLocalPath() + "test.server");
            LocalSave.DeleteFile(LocalSave.GetLocalPath() + "mechanist.server");
        }

        posY += interval_y;
        if (GUI.Button(new Rect(posX, posY, interval_x, interval_y), "设置为测试环境"))
        {
            // Deletes the internal marker before writing the test marker, mirroring
            // SetMechanistServer with the two file roles swapped.
            LocalSave.DeleteFile(LocalSave.GetLocalPath() + "mechanist.server");
            // 保存文件
            LocalSave.SaveFile(LocalSave.GetLocalPath() + "test.server", new byte[]{ 1 });
        }

        // The second column sits 300 pixels left of the first and uses shorter rows, e.g. 25 *
        // 1280 / 640 = 50 pixels on a 1280-pixel-high screen.
        posX = Screen.width - 450;
        posY = 0;
        interval_x = 200;
        interval_y = 25 * Screen.height / 640;

        GUI.Label(new Rect(posX, posY, interval_x, interval_y), "IP:");
        // Each TextField writes the edited text straight back into its instance field, so the form
        // keeps its contents between GUI passes.
        tempIp = GUI.TextField(new Rect(posX + 30, posY, interval_x - 30, interval_y), tempIp);
        posY += interval_y;
        GUI.Label(new Rect(posX, posY, interval_x, interval_y), "Port:");
        tempPo = GUI.TextField(new Rect(posX + 30, posY, interval_x - 30, interval_y), tempPo);
        posY += interval_y;
        GUI.Label(new Rect(posX, posY, interval_x, interval_y), "账号:");
        tempAccName = GUI.TextField(new Rect(posX + 30, posY, interval_x - 30, interval_y), tempAccName);
        posY += interval_y;
        GUI.Label(new Rect(posX, posY, interval_x, interval_y), "ServerID:");
        tempServerId = GUI.TextField(new Rect(posX + 30, posY, interval_x - 30, interval_y), tempServerId);
        posY += interval_y;
        if (GUI.Button(new Rect(posX, posY, interval_x, interval_y), "快速登录"))
        {
            // Both sessions are destroyed before the id is parsed. A ServerID that is not an
            // unsigned integer still disconnects, then uint.Parse throws before a new connection
            // is built.
            NetClient.FightSession.Instance.Destroy();
            NetClient.LogicSession.Instance.Destroy();

            ServerStateData serverStateData = new ServerStateData();
            serverStateData.id = tempServerId;
            uint _serverId = uint.Parse(serverStateData.id.Trim());
            // LoginMgr receives a ServerStateData with only its id filled in.
            Singleton<LoginMgr>.Instance.selectedServer = serverStateData;

            // AccLogin is handed to Build as a callback rather than called directly, so Build
            // decides when login happens. The delegate reads tempAccName when it is invoked, but
            // the server id was already parsed at click time.
            NetClient.LogicSession.Instance.Build(tempIp, tempPo, delegate()
            {
                NetClient.LogicSession.Instance.AccLogin(true, _serverId, tempAccName, "20161024", string.Empty, LoginType.Formal, null);
            });
        }
        posY += interval_y;
        posY += 10;
        GUI.Label(new Rect(posX, posY, interval_x, interval_y), "TestJumpURL:");
        posY += interval_y;
        JumpTest_Url = GUI.TextField(new Rect(posX, posY, interval_x, interval_y), JumpTest_Url);

        posY += interval_y;
        Use_TestJumpURL = GUI.Toggle(new Rect(posX, posY, interval_x, interval_y), Use_TestJumpURL, "使用测试跳转地址");

        posY += interval_y;
        if (GUI.Button(new Rect(posX, posY, interval_x, interval_y), "测试服"))
        {
            // These two buttons only overwrite JumpTest_Url with a value from Config. The
            // jump-address label below shows it only while isShowDebug and Use_TestJumpURL are
            // both on.
            JumpTest_Url = Config.GetConfig().testJumperURL;
        }

        posY += interval_y;
        if (GUI.Button(new Rect(posX, posY, interval_x, interval_y), "送审服"))
        {
            JumpTest_Url = Config.GetConfig().songShenJumperURL;
        }

        posY += interval_y;
        posY += 10;
        GUI.Label(new Rect(posX, posY, interval_x, interval_y), "设置内网资源下载地址：");
        posY += interval_y;

        TestAssetBundleDownloadUrl = GUI.TextField(new Rect(posX, posY, interval_x, interval_y), TestAssetBundleDownloadUrl);

        // An empty field is refilled with the default right after it is drawn, so clearing the
        // text box brings the default back on the next pass.
        if (string.IsNullOrEmpty(TestAssetBundleDownloadUrl))
        {
            TestAssetBundleDownloadUrl = "http://assets.example/assetbundle";
        }


        // The third column sits at the left edge: posX - 45 puts each 700-pixel-wide label at x =
        // 5.
        posX = 50;
        posY = 0;
        interval_x = 700;
        interval_y = 25 * Screen.height / 640;

        // The bracketed legend maps PHPServerType values 0, 1 and 2 to the external, internal and
        // test environments.
        GUI.Label(new Rect(posX - 45, posY, interval_x, interval_y), "游戏运行环境：" + ThirdPlatformConfig.PHPServerType + " [0:外网 1:内网 2:测试服]");
        posY += interval_y;

        GUI.Label(new Rect(posX - 45, posY, interval_x, interval_y), "用户ID:" + ThirdPlatformConfig.AccountID);
        posY += interval_y;

        GUI.Label(new Rect(posX - 45, posY, interval_x, interval_y), "角色ID:" + ThirdPlatformConfig.PlayerID);
        posY += interval_y;

        GUI.Label(new Rect(posX - 45, posY, interval_x, interval_y), "角色名:" + ThirdPlatformConfig.PlayerName);
        posY += interval_y;

        GUI.Label(new Rect(posX - 45, posY, interval_x, interval_y), "角色等级:" + ThirdPlatformConfig.PlayerLevel);
        posY += interval_y;

        GUI.Label(new Rect(posX - 45, posY, interval_x, interval_y), "服务器ID:" + ThirdPlatformConfig.ServerID);
        posY += interval_y;

        GUI.Label(new Rect(posX - 45, posY, interval_x, interval_y), "服务器名字:" + ThirdPlatformConfig.ServerName);
        posY += interval_y;

        GUI.Label(new Rect(posX - 45, posY, interval_x, interval_y), "服务器IP:" + ThirdPlatformConfig.ServerIP);
        posY += interval_y;

        GUI.Label(new Rect(posX - 45, posY, interval_x, interval_y), "服务器端口:" + ThirdPlatformConfig.ServerPoint);
        posY += interval_y;

        GUI.Label(new Rect(posX - 45, posY, interval_x, interval_y), "游戏ID:" + ThirdPlatformConfig.ThirdPlatform_GameID);
        posY += interval_y;

        GUI.Label(new Rect(posX - 45, posY, interval_x, interval_y), "平台ID:" + ThirdPlatformConfig.ThirdPlatform_PlatformID);
        posY += interval_y;

        GUI.Label(new Rect(posX - 45, posY, interval_x, interval_y), "运营商名字:" + ThirdPlatformConfig.ThirdPlatform_Carrier);
        posY += interval_y;

        GUI.Label(new Rect(posX - 45, posY, interval_x, interval_y), "渠道名字:" + ThirdPlatformConfig.ThirdPlatform_Channel);
        posY += interval_y;

        // BundleID comes from the ThirdPlatformConfig singleton instance, unlike the static fields
        // read by the other labels.
        GUI.Label(new Rect(posX - 45, posY, interval_x, interval_y), "BundleID:" + Singleton<ThirdPlatformConfig>.Instance.GetBundleID());
        posY += interval_y;

        GUI.Label(new Rect(posX - 45, posY, interval_x, interval_y), "用户来源1:" + ThirdPlatformConfig.ThirdPlatform_Adfrom1);
        posY += interval_y;

        GUI.Label(new Rect(posX - 45, posY, interval_x, interval_y), "用户来源2:" + ThirdPlatformConfig.ThirdPlatform_Adfrom2);
        posY += interval_y;

        GUI.Label(new Rect(posX - 45, posY, interval_x, interval_y), "PHP请求地址:" + ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL);
        posY += interval_y;

        GUI.Label(new Rect(posX - 45, posY, interval_x, interval_y), "客户端版本号:" + Config.GetConfig().version);
        posY += interval_y;

        GUI.Label(new Rect(posX - 45, posY, interval_x, interval_y), "资源下载地址:" + DebugAsset.Asset_Url);
        posY += interval_y;

        // Picks the jump address to display, formalJumperURL by default. With isShowDebug and
        // Use_TestJumpURL both on it shows JumpTest_Url, falling back to the formal URL when that
        // text is empty. For example, both flags on with an empty JumpTest_Url shows
        // formalJumperURL.
        if (ThirdPlatformConfig.isShowDebug)
        {
            string str = Config.GetConfig().formalJumperURL;
            if (Use_TestJumpURL)
            {
                str = JumpTest_Url;

                if (string.IsNullOrEmpty(str))
                {
                    str = Config.GetConfig().formalJumperURL;
                }
            }

            GUI.Label(new Rect(posX - 45, posY, interval_x, interval_y), "跳转地址:" + str);
        }
        else
        {
            GUI.Label(new Rect(posX - 45, posY, interval_x, interval_y), "跳转地址:" + Config.GetConfig().formalJumperURL);
        }
    }

}
