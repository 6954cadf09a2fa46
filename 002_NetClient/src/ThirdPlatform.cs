/*
 * Bridges the game and a native platform SDK. The game calls this MonoBehaviour's virtual methods
 * to ask the SDK for actions, and the SDK's callbacks come back through one entry point. In the
 * base class those requests do nothing and return 0 or an empty string, so a build without a
 * platform subclass runs with no SDK behaviour. A callback arrives as one string of fields joined
 * by ";_;_;", and the first field is a numeric SDKCallBackType. onSDKCallBack splits the string,
 * rejoins the remaining fields and hands them to singletons such as ThirdPlatformManager,
 * ThirdPlatformConfig, TWJalriZoAPI or YouMiAPI, or sets static flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThirdPlatform : MonoBehaviour,ThirdPlatformInterface
{

    /// <summary>
    /// Platform subclasses override these virtual members, and each base body is a neutral default
    /// of 0, nothing or an empty string.
    /// </summary>
    public virtual int processSDKVersionUpdate() {
        return 0;
    }

    public virtual void processSDKLogin(string _loginCallBack) {

    }
    public virtual void processSDKReLogin(int isSwitchAccount) {

    }
    public virtual void processGameRetureLoginScreen() {
        
    }

    public virtual void processEnterGame(string accountMSG) {

    }

    public virtual int processGameLogout() {
        return 0;
    }
    public virtual int getSDKUserCenterAmount() {
        return 0;
    }
    public virtual void processSDKUserCenterForIndex(int index) {
    }

    public virtual int getIsOpenPlatformScreen(string payMSG) {

        return 0;
    }
    public virtual void processPlatformPay(string payMSG) {

    }
    public virtual void processExitGame() {

    }
    public virtual void statisticalInterface(string statisticalMSG) {

    }
    public virtual void getSDKConfig(string content) {

    }
    /// <summary>
    /// Returns string.Empty rather than null, so callers can use the result directly in builds that
    /// have no SDK subclass.
    /// </summary>
    public virtual string getSDKConfigInfo(string content) {
        return string.Empty;
    }


    public virtual void pushLocalNotification(string content) {

    }

    /// <summary>
    /// SDK call game client here, do not rewrite this method.
    /// </summary>
    /// <param name="_callBack">Call back.</param>
    public void onSDKCallBack(string _callBack) {

        // RemoveEmptyEntries drops empty fields, so "7;_;_;;_;_;b" yields ["7","b"]. An empty or
        // separator-only input yields an empty array, and reading sArray[0] then throws
        // IndexOutOfRangeException.
        string[] sArray = _callBack.Split(new string[] { ";_;_;" }, System.StringSplitOptions.RemoveEmptyEntries);
        // int.Parse throws FormatException when the first field is not an integer. A number with
        // no named enum member still casts and then matches no case below.
        SDKCallBackType callBackType = (SDKCallBackType)int.Parse(sArray[0]);
        string callBackMsg = string.Empty;
        // Rejoins fields 1..n with the same separator so handlers get the payload unsplit. For
        // example "7;_;_;a;_;_;b" gives type 7 and message "a;_;_;b". When only the type field is
        // present, the message stays empty.
        for (int index = 1; index < sArray.Length; index++) {
            if (index > 1) {
                callBackMsg += ";_;_;";
            }

            callBackMsg += sArray[index];
        }

        // The switch has no default branch, so an unrecognised code is ignored without error.
        // Several recognised codes below also only break.
        switch (callBackType) {
            case SDKCallBackType.SDKCALLBACK_INIT_FINISH:                   // SDK init finish
                Singleton<ThirdPlatformManager>.Instance.OnSDKInitFinishCallBack(callBackMsg);
                break;
            case SDKCallBackType.SDKCALLBACK_VERSION_UPDATE_FINISH:         // SDK check update finish
                Singleton<ThirdPlatformManager>.Instance.OnSDKVersionUpdateFinishCallBack(callBackMsg);
                break;
            case SDKCallBackType.SDKCALLBACK_LOGIN:                         // SDK login back
                Singleton<ThirdPlatformManager>.Instance.OnSDKLoginCallBack(callBackMsg);
                break;
            case SDKCallBackType.SDKCALLBACK_LOGOUT:                        // SDK logout account back
                Singleton<ThirdPlatformManager>.Instance.OnSDKLogoutAccountCallBack(callBackMsg);
                break;
            case SDKCallBackType.SDKCALLBACK_SHOW_GAME_MSG:
                Singleton<ThirdPlatformManager>.Instance.showMessage(callBackMsg);
                break;
            case SDKCallBackType.SDKCALLBACK_SHOWSDKTIP:                    // 第一次启动游戏，SDK 给游戏的回调；
                Singleton<ThirdPlatformManager>.Instance.ShowVoicePrompt(callBackMsg);
                break;
            case SDKCallBackType.SDKCALLBACK_PAY_ORDERID:                   //返回第三方支付订单号
                Singleton<ThirdPlatformManager>.Instance.onThirdPlatformPayOrderIDCallBack(callBackMsg);
                break;
            case SDKCallBackType.SDKCALLBACK_USERCENTER_LIST:               //返回联运配置文件中 自制用户中心的自定义功能列表
                Singleton<ThirdPlatformManager>.Instance.onUserCenterContentList(callBackMsg);
                break;
            case SDKCallBackType.SDKCALLBACK_CHECK_PROCESS:                 //检测手机中是否存在有效进程
                Singleton<ThirdPlatformManager>.Instance.OnCheckAppProcessCallBack(callBackMsg);
                break;
            case SDKCallBackType.SDKCALLBACK_GET_UDID:
                Singleton<ThirdPlatformManager>.Instance.onGetDeviceUDIDCallBack(callBackMsg);
                break;
            // These codes are recognised but trigger no action here.
            case SDKCallBackType.SDKCALLBACK_YAYA:
                break;
            case SDKCallBackType.SDKCALLBACK_OPEN_PHP_SIGN_LOGIN:
                break;
            case SDKCallBackType.SDKCALLBACK_SDCARD_MEMORY_SIZE:
                Singleton<ThirdPlatformManager>.Instance.onSDCardMemorySizeCallBack(callBackMsg);
                break;
            case SDKCallBackType.SDKCALLBACK_SHOW_GAME_LOADING:
                Singleton<ThirdPlatformManager>.Instance.onShowGameLoading(callBackMsg);
                break;
            case SDKCallBackType.SDKCALLBACK_RETURN_GAME:
                Singleton<ThirdPlatformManager>.Instance.onReturnGameLoginSceen();
                break;
            case SDKCallBackType.SDKCALLBACK_GAME_CLEAR_TOKEN:
                Singleton<ThirdPlatformManager>.Instance.onClearToken();
                break;
            case SDKCallBackType.SDKCALLBACK_PLATFORM_INFO:
                Singleton<ThirdPlatformManager>.Instance.onPlatformInfoCallBack(callBackMsg);//获取平台信息回调
                break;
            case SDKCallBackType.SDKCALLBACK_SAVE_LOCAL_FILE:
                Singleton<ThirdPlatformManager>.Instance.onSaveLocalFile(callBackMsg);
                break;

            case SDKCallBackType.SDKCALLBACK_Purchased_Items1:
                break;

            case SDKCallBackType.SDKCALLBACK_Purchased_Items2:
                break;

            case SDKCallBackType.SDKCALLBACK_Purchased_Items3:
                break;

            case SDKCallBackType.SDKCALLBACK_Assits_Copy_Finish: {
                    // Only the exact payload "1" counts as success, and only then is the result
                    // also stored through LocalSave under "copyAssetFinished". Any other payload,
                    // including an empty one, sets the static failure flag instead.
                    if (callBackMsg.Equals("1")) {
                        ThirdPlatformManager.copyAssetsFileFinish = true;
                        LocalSave.SetBool("copyAssetFinished", true);
                        Debug.Log("---------------------------------->> SDK 返回复制Asset资源完毕 .");
                    } else {
                        ThirdPlatformManager.copyAssetsFileFailed = true;
                        Debug.Log("---------------------------------->> SDK 返回复制Asset资源失败 .");
                    }
                }
                break;
            case SDKCallBackType.SDKCALLBACK_GET_AndroidSign:   //SDK 将游戏的 Android 签名写进删选出来的联运 资源；
                // The signature goes into a static field, while the device name and download tip
                // below go onto the ThirdPlatformConfig singleton instance.
                ThirdPlatformConfig.AndroidAPKSign = callBackMsg;
                break;
            case SDKCallBackType.SDKCALLBACK_GET_Android_DEVICETYPE:            // 取得当前机型：（A 线定制）
                Singleton<ThirdPlatformConfig>.Instance.AndroidDeviceName = callBackMsg;
                break;
            case SDKCallBackType.SDKCALLBACK_GET_Role_CreateTime:               // 点击 Screen 成功后，获取角色信息
                Singleton<ThirdPlatformManager>.Instance.QueryRoleCreateTime();
                break;
            case SDKCallBackType.SDKCALLBACK_JalriZoAPI:
                Singleton<TWJalriZoAPI>.Instance.SDKCallBack(callBackMsg);
                break;
            case SDKCallBackType.SDKCALLBACK_SHOW_DOWNLOADTIP:
                // byte.Parse throws on a non-numeric payload or on any value outside 0 to 255.
                Singleton<ThirdPlatformConfig>.Instance.ShowSDKDownloadTip = byte.Parse(callBackMsg);
                break;
            case SDKCallBackType.SDKCALLBACK_LoginUserInfo:
                Singleton<ThirdPlatformManager>.Instance.SetLoginUserInfo(callBackMsg);
                break;
            case SDKCallBackType.SDKCALLBACK_RefresUserCenterWin:
                CatDebugger.Log("SDKCALLBACK_RefresUserCenterWin");
                Singleton<ThirdPlatformManager>.Instance.RefresUserCenterWin();
                break;
            case SDKCallBackType.SDKCALLBACK_AccountBindState:
                Singleton<ThirdPlatformManager>.Instance.RefresAccountBindState(callBackMsg);
                break;
            case SDKCallBackType.SDKCALLBACK_BindFailTips:
                Singleton<ThirdPlatformManager>.Instance.ShowBindFailTips(callBackMsg);
                break;
            case SDKCallBackType.SDKCALLBACK_SHOW_GAME_MESSAGE:
                Singleton<ThirdPlatformManager>.Instance.showMessage2(callBackMsg);
                break;
            case SDKCallBackType.SDKCALLBACK_IsHaveBindTask:
                Singleton<ThirdPlatformManager>.Instance.SetIsHaveBindTask(callBackMsg);
                break;
            case SDKCallBackType.SDKCALLBACK_YouMi:
                Singleton<YouMiAPI>.Instance.SDKCallBack(callBackMsg);
                break;
            case SDKCallBackType.SDKCALLBACK_En_RestAPI:
                // This case reads the raw split fields instead of callBackMsg: sArray[1] is the
                // request type and sArray[2] the URL. With fewer than three fields the indexing
                // throws IndexOutOfRangeException. int.TryParse sets type to 0 when parsing fails,
                // so a non-numeric type field takes the GET branch.
                int type = -1;
                int.TryParse(sArray[1], out type);
                // Type 0 runs HTTP GET requests as coroutines through CoDelegator. Any other value
                // posts an empty form dictionary to the same URL with the argument 3.
                if (type == 0) {
                    CoDelegator.Coroutine(Singleton<PHPDataCommMgr>.Instance.RequestDataForHttpGet(sArray[2], null));
                    CoDelegator.Coroutine(Singleton<PHPDataCommMgr>.Instance.RequestDataForHttpGet(sArray[2], null));
                }
                else {
                    var conentDict = new Dictionary<string, string>();
                    CoDelegator.Coroutine(Singleton<PHPDataCommMgr>.Instance.RequestDataForWWWPost(sArray[2], conentDict, 3, null));
                }
                break;
            case SDKCallBackType.SDKCALLBACK_PayCallBack:
                Singleton<ThirdPlatformManager>.Instance.GetPayCallBack(callBackMsg);
                break;
            case SDKCallBackType.SDKCALLBACK_LemonTapjoyPushState:
                Singleton<ThirdPlatformManager>.Instance.GetLemonTapjoyPushStateCallBack(callBackMsg);
                break;
        }
    }
}
