using UnityEngine;
using System.IO;

/// <summary>
/// do not delete this file!
/// if you are update the SDK , please change some code by you self.
/// </summary>
public class ThirdPlatformConfig : Singleton<ThirdPlatformConfig> {
    /// <summary>
    /// this value is for SDK , please do not change !
    /// </summary>
    public static uint PlayerID;
    /// <summary>
    /// this value is for SDK , please do not change !
    /// </summary>
    public static uint PlayerLevel;

    /// <summary>
    /// this value is for open server .
    /// </summary>
    public static int AccountID = -1;
    public static string PlayerName = string.Empty;
    public static string ServerID = string.Empty;
    public static string ServerName = string.Empty;
    public static string ServerIP = string.Empty;
    public static string ServerPoint = string.Empty;

    /// <summary>
    /// Android 签名
    /// </summary>
    public static string AndroidAPKSign = string.Empty;

    public string AndroidDeviceName = string.Empty;           // 安卓设备类型：（如：MIX）
    public static int PHPServerType;                          // 获取的后台做 net work test 的方式；（0，1，2 做轮询）
    public string loginUserInfo = string.Empty;               // 用户登陆SDK 的一些信息（从 平台那边的  getLoginUserInfo 返回过来）；

    public static bool isCreatePlayerSuccess;                 // 玩家创建角色成功（用作，只有创建角色成功后，才允许游戏启动，否则就判定为 root 用户）；

    /// <summary>
    /// the value of ThirdPlatform_GameID，this value can not be changed.
    /// </summary>
    public static int ThirdPlatform_GameID = 2;
    /// <summary>
    /// the value of ThirdPlatform_PlatformID，this value can not be changed.
    /// </summary>
    public static int ThirdPlatform_PlatformID = 30;
    /// <summary>
    /// the carrier of game．eg：dianxin3，mivito ...
    /// </summary>
    public static string ThirdPlatform_Carrier = "mivito";
    /// <summary>
    /// the channel in the GameCenter，should diff with carrier.
    /// </summary>
    public static string ThirdPlatform_Channel = "mivito";

    public static string ThirdPlatform_VersionRequestPHPURL = "http://public.gamehost.example/Source/index";
    public static string ThirdPlatform_VersionRequestPHPIP = "http://203.0.113.10/Source/index";

    public static string ThirdPlatform_NoticeRequestPEnd = "/type/502";

    /// <summary>
    /// the value of adfrom1 in the platform.
    /// </summary>
    public static string ThirdPlatform_Adfrom1 = "mivito";
    /// <summary>
    /// the value of adfrom2 in the platform.
    /// </summary>
    public static string ThirdPlatform_Adfrom2 = "mivito";

    /// <summary>
    /// 中间值，不需要配
    /// </summary>
    public static string ThirdPlatform_PHPURL = string.Empty;
    /// <summary>
    /// 中间值，不需要配
    /// </summary>
    public static string ThirdPlatform_PHPIP = string.Empty;
    /// <summary>
    /// 打开 Debug 信息开关；
    /// </summary>
    public static bool isShowDebug;

    /// <summary>
    /// 第一次启动游戏，点击screen输入指令（panel 消失之后第一次）；
    /// </summary>
    public byte ShowSDKDownloadTip;


    public static bool isFristLogin = true;                     // 每次进入游戏，第一次进入登陆选择界面
    public static bool isFristEnterMainCity = true;             // 和上面的有点冲突，暂时不适用；


    public bool accountIDIsBind = false;//当前账户是否已经绑定
    public bool isHaveBindTask;//账户是否有绑定任务


    public string bindFailData = string.Empty;

    public string GetCompanyName() {
        return "Mivito";
    }

    /// <summary>
    /// return Enum value of the third platform .
    /// </summary>
    /// <returns>The third platform access type.</returns>
    public ThirdPlatformAccessType GetThirdPlatformAccessType() {
        // The name must match a ThirdPlatformAccessType member exactly, since Enum.Parse here is
        // case-sensitive. A numeric string also parses, even one that matches no member. A null or
        // empty setting returns None straight away, and a name that fails to parse is logged and
        // also returns None.
        string platform = Config.GetConfig().thirdPlatform;
        if (string.IsNullOrEmpty(platform)) {
            return ThirdPlatformAccessType.None;
        }

        ThirdPlatformAccessType thirdPlatformAccessType = ThirdPlatformAccessType.None;
        try {
            thirdPlatformAccessType = (ThirdPlatformAccessType)System.Enum.Parse(typeof(ThirdPlatformAccessType), platform);
        } catch (System.Exception e) {
            CatDebugger.Log(e);
        }

        return thirdPlatformAccessType;
    }
    /// <summary>
    /// An empty bundleId in the config falls back to the fixed default below.
    /// </summary>
    public string GetBundleID() {
        string bundleId = Config.GetConfig().bundleId;
        if (string.IsNullOrEmpty(bundleId)) {
            bundleId = "com.mivito.hos";
        }
        return bundleId;
    }
    /// <summary>
    /// The platform type argument is not used. The folder comes only from logoPath in the config,
    /// and "default" is used when that is empty.
    /// </summary>
    public string GetIconAndLaunchImageDirectoryName(ThirdPlatformAccessType _platformType) {
        string path = Config.GetConfig().logoPath;
        if (string.IsNullOrEmpty(path)) {
            path = "default";
        }
        return path;
    }

    /// <summary>
    /// For each number, copies Logo/&lt;dir&gt;/&lt;n&gt;.png over Logo/&lt;n&gt;.png. For example,
    /// with dir "default" and {72, 144}, default/72.png replaces 72.png and default/144.png
    /// replaces 144.png. A missing source is logged and leaves any existing target as it is.
    /// </summary>
    public void SetPlatformIcon(ThirdPlatformAccessType _platformType, int[] _fileName) {
        string platformIconPath = Application.dataPath + "/Logo/";

        string directoryName = GetIconAndLaunchImageDirectoryName(_platformType);
        // The folder must end in "/" so that plain string concatenation forms a valid path.
        if (!directoryName.EndsWith("/"))
            directoryName = directoryName + "/";

        foreach (int _name in _fileName) {
            if (!System.IO.File.Exists(platformIconPath + directoryName + _name + ".png")) {
                CatDebugger.LogError("Icon文件不存在：" + platformIconPath + directoryName + _name + ".png");
            } else {
                // The old file is deleted first because File.Copy without overwrite throws when
                // the destination exists.
                if (File.Exists(platformIconPath + _name + ".png"))
                    File.Delete(platformIconPath + _name + ".png");
                File.Copy(platformIconPath + directoryName + _name + ".png", platformIconPath + _name + ".png");
            }
        }
    }

    /// <summary>
    /// Replaces the three fixed splash images the same way as the icons, from the same config
    /// folder.
    /// </summary>
    public void SetPlatformSplash(ThirdPlatformAccessType _platformType) {
        string logoPath = Application.dataPath + "/Logo/";

        string directoryName = GetIconAndLaunchImageDirectoryName(_platformType);

        string[] fileNames = new string[] { "splash_image_3by2.png", "splash_image_4by3.png", "splash_image_16by9.png" };

        if (!directoryName.EndsWith("/"))
            directoryName = directoryName + "/";

        foreach (string _name in fileNames) {
            if (!File.Exists(logoPath + directoryName + _name)) {
                CatDebugger.LogError("Icon文件不存在：" + logoPath + directoryName + _name);
            } else {
                if (File.Exists(logoPath + _name))
                    File.Delete(logoPath + _name);
                File.Copy(logoPath + directoryName + _name, logoPath + _name);
            }
        }

    }

    /// <summary>
    /// Both Mivito builds report None, so login treats them like a build with no third platform.
    /// Every other value passes through unchanged.
    /// </summary>
    public ThirdPlatformAccessType GetLoginPlatformName() {
        if (GetThirdPlatformAccessType() == ThirdPlatformAccessType.MivitoForAOS ||
            GetThirdPlatformAccessType() == ThirdPlatformAccessType.MivitoForIOS) {
            return ThirdPlatformAccessType.None;
        }

        return GetThirdPlatformAccessType();
    }

    /// <summary>
    /// Only external platforms count here. None and both Mivito builds return false.
    /// </summary>
    public bool IsThirdPlatform() {
        if (GetThirdPlatformAccessType() == ThirdPlatformAccessType.None ||
            GetThirdPlatformAccessType() == ThirdPlatformAccessType.MivitoForAOS ||
            GetThirdPlatformAccessType() == ThirdPlatformAccessType.MivitoForIOS) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Unlike IsThirdPlatform, this also returns true for the Mivito builds. Only None means
    /// there is no SDK interface.
    /// </summary>
    public bool IsHaveThirdInterface() {
        if (GetThirdPlatformAccessType() == ThirdPlatformAccessType.None)
            return false;

        return true;
    }

    /// <summary>
    /// Platforms as GetLoginPlatformName reports them; NONE is the build with no third platform.
    /// </summary>
    public static class ThirdPlatform
    {
        public const ThirdPlatformAccessType NONE = ThirdPlatformAccessType.None;
    }
}
