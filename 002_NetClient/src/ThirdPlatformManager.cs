/*
 * Connects the game to a native third-party SDK. Outgoing requests go through wrapper methods to a
 * ThirdPlatformInterface component. The SDK answers by calling the public callback methods, which
 * store results in static fields or ThirdPlatformConfig, or pass them on to the message sender,
 * Lua or UI windows. Init must run before any wrapper, because it creates the component they
 * forward to; unless the access type is NORMAL, it adds a ThirdPlatformForAndroid component to a
 * new persistent GameObject. Requests are strings made of a numeric command code, optionally
 * followed by arguments joined with CONST.SPLIT_INFO, and most callbacks split their input on the
 * same separator.
 */
using UnityEngine;
using System;
using LuaFramework;
using System.Runtime.InteropServices;
using NetClient;
using LitJson;

public class ThirdPlatformManager : Singleton<ThirdPlatformManager>
{
	//=========================================================
	//===================== SDK Callback =======================
	//=========================================================
	
	public static int sdkInitFinishFlag = -2;//SDK是否初始化完成
	public static string sdkUserConterList           = string.Empty;//用户中心列表
	public static string sdkCheckProcessContent      = string.Empty;//进程名称
	public static string sdkUDID                     = string.Empty;//获取设备唯一标识码
	/// <summary>
	/// Changed only by onOpenPHPSignLoginCallBack: an exact "0" sets it to false, and any other
	/// string sets it back to true.
	/// </summary>
	public static bool OpenPHPSignLogin               = true;
	
	/// <summary>
	/// LaunchGame resets this to false, and only onPlatformInfoCallBack sets it to true, after a
	/// well-formed seven-field platform message has been stored.
	/// </summary>
	public static bool thirdplatforminitFinish = false;
	/// <summary>
	/// Set to true by OnSDKVersionUpdateFinishCallBack and never reset in this class.
	/// </summary>
	public static bool sdkUpdateFinish         = false;
	public static bool copyAssetsFileFinish    = false;//资源拷贝完成
	public static bool copyAssetsFileFailed    = false;//资源拷贝失败
	/// <summary>
	/// Stays 0 until onSDCardMemorySizeCallBack compares free disk space with the space needed to
	/// decompress, then becomes 1 or 2.
	/// </summary>
	static int m_DecompressSpaceCheckResult = 0;//解压缩空间检测结果：0-未检测 1-检测正常 2-空间不足
	public static int decompressSpaceCheckResult
	{
		get{ return m_DecompressSpaceCheckResult;}
		set{ m_DecompressSpaceCheckResult=value;}
	}
	//更改登录账号信息
	public delegate void ThirdPlatformEven();
	/// <summary>
	/// Raised at the end of SetLoginUserInfo after ThirdPlatformConfig.loginUserInfo is updated,
	/// including when the text was cleared to empty.
	/// </summary>
	public event ThirdPlatformEven ChangeLoginUserInfo;
	
	//刷新用户中心窗口显示
	public event ThirdPlatformEven RefresUserCenterWinInfo;
	
	
	/// <summary>
	/// Null until Init runs, and stays null when the access type is NORMAL.
	/// </summary>
	private ThirdPlatformInterface thridPlatform = null;
	
	public void Init()
	{
		// With NORMAL access, no GameObject is created and thridPlatform stays null.
		if (ThirdPlatformConfig.Instance.GetThirdPlatformAccessType() == ThirdPlatformAccessType.ThirdPlatformAccessType_NORMAL)
		{
			return;
		}
		
		thridPlatform = CreatePlatformInstance();
		if (thridPlatform == null)
		{
			CatDebugger.LogWarning("ThirdPlatformMgr.Init this third platform access has no supported.");
		}
	}
	
	//创建第三方平台对象
	ThirdPlatformInterface CreatePlatformInstance()
	{
		ThirdPlatformInterface _AccessInstance = null;
		
			// DontDestroyOnLoad keeps this object and its SDK component alive across scene loads.
			GameObject _GameObjct = new GameObject();
			_GameObjct.name = "ThirdPlatformAccess";
			UnityEngine.Object.DontDestroyOnLoad(_GameObjct);
		
			// The Android implementation is the only one this method creates, whatever the runtime
			// platform.
			_AccessInstance = UGUITool.AddMissingComponent<ThirdPlatformForAndroid>(_GameObjct);
		return _AccessInstance;
	}
	
	//初始化PHP服务器类型
	public void InitPHPServerType()
	{
		// The marker files are checked in priority order. If both exist, test.server wins and the
		// type is 2; mechanist.server alone gives 1; neither gives 0. onPlatformInfoCallBack can
		// later overwrite this value.
		if (LocalSave.ExistFile("test.server"))
		{
			ThirdPlatformConfig.PHPServerType = 2;
		}
		else if (LocalSave.ExistFile("mechanist.server"))
		{
			ThirdPlatformConfig.PHPServerType = 1;
		}
		else
		{
			ThirdPlatformConfig.PHPServerType = 0;
		}
	}
	
	
	
	//---------------------------------------游戏-------------------------------------
	
	//游戏启动
	public void LaunchGame()
	{
		thirdplatforminitFinish = false;
		// The server type is read here, so InitPHPServerType has to run first for the marker files
		// to matter. This argument is joined with the literal ";_;_;", not CONST.SPLIT_INFO; with
		// type 2 the command is "8;_;_;2".
		getSDKConfig(8+";_;_;"+ThirdPlatformConfig.PHPServerType);
	    getSDKConfig("7");
	    getSDKConfig("2");
	    getSDKConfig("4");
	    // The debug flag is sent as 1 or 0, so with isShowDebug true the command is "12", the
	    // separator and "1".
	    getSDKConfig(12 + CONST.SPLIT_INFO + (ThirdPlatformConfig.isShowDebug ? 1 : 0));
	    NotifiyCurrentLanguage(LanguageSelectedWin.currentLanguageType);
	}
	
	//检测手机卡允许游戏最少空间
	public void CheckDeviceSize()
	{
		// Sends the game's local storage path as the argument, for the SDK's device space check.
		getSDKConfig(5+CONST.SPLIT_INFO+LocalSave.GetLocalPath());
	}
	
	//SDK版本升级
	public int processSDKVersionUpdate()
	{
		int result = 0;
		// This guard reduces to IsThirdPlatform() || IsHaveThirdInterface(), and most wrappers
		// below use it. When it fails, this method returns 0 without calling the SDK.
		if (ThirdPlatformConfig.Instance.IsThirdPlatform() || (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
		{
			result = thridPlatform.processSDKVersionUpdate();
		}
		return result;
	}
	
	//SDK登录
	public void processSDKLogin(string _loginCallBack = "")
	{
		// An empty callback string on a COM (own-login) build does nothing and keeps the stored
		// login token. Any other call clears the token before the SDK login starts.
		if (_loginCallBack == string.Empty && ThirdPlatformConfig.Instance.GetLoginPlatformName() == LoginPlatformName.LoginPlatformName_COM)
		{
			return;
		}
		
		Singleton<LoginMgr>.Instance.ClearLoginToken();
		thridPlatform.processSDKLogin(_loginCallBack);
	}
	
	
	
	//切换账号
	public void processSDKReLogin(int isSwitchAccount)//1.0：切换账号  2.0：从论剑场跳转至首页自动注销再登录  3.0：断线重连
	{
		// Runs only on non-COM builds that report a third platform; unlike the other wrappers,
		// IsHaveThirdInterface alone is not enough.
		if ((ThirdPlatformConfig.Instance.GetLoginPlatformName() != LoginPlatformName.LoginPlatformName_COM) && ThirdPlatformConfig.Instance.IsThirdPlatform())
		{
			Singleton<LoginMgr>.Instance.ClearLoginToken();
			thridPlatform.processSDKReLogin(isSwitchAccount);
		}
	}
	
	public void processGameRetureLoginScreen()
	{
		if (ThirdPlatformConfig.Instance.IsThirdPlatform() || (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
		{
			thridPlatform.processGameRetureLoginScreen();
		}
	}
	
	public void processEnterGame(string accountMSG)
	{
		if (ThirdPlatformConfig.Instance.IsThirdPlatform() || (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
		{
			thridPlatform.processEnterGame(accountMSG);
		}
	}
	
	//游戏切换账号，返回登录界面
	public int processGameLogout()
	{
		// Returns 0 when neither a third platform nor a third interface is present.
		if (ThirdPlatformConfig.Instance.IsThirdPlatform() || (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
		{
			return thridPlatform.processGameLogout();
		}
		return 0;
	}
	
	//-----------------------------------------------用户中心------------------------------------
	
	//获取平台用户中心入口数量
	public int getSDKUserCenterAmount()
	{
		int result = 0;
		if (ThirdPlatformConfig.Instance.IsThirdPlatform() || (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
		{
			result = thridPlatform.getSDKUserCenterAmount();
		}
		return result;
	}
	
	//点击第三方平台中心的按钮触发后续系统操作
	public void processSDKUserCenterForIndex(int index)
	{
		if (ThirdPlatformConfig.Instance.IsThirdPlatform() || (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
		{
			thridPlatform.processSDKUserCenterForIndex(index);
		}
	}
	
	
	//-----------------------------------------------支付相关------------------------------------
	
	public int getIsOpenPlatformScreen(string payMSG)
	{
		int result = 0;
		if (ThirdPlatformConfig.Instance.IsThirdPlatform() || (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
		{
			result = thridPlatform.getIsOpenPlatformScreen(payMSG);
		}
		return result;
	}
	
	//第三方平台充值币商城准备
	public void processPlatformPay(string payMSG)
	{
		if (ThirdPlatformConfig.Instance.IsThirdPlatform() || (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
		{
			thridPlatform.processPlatformPay(payMSG);
		}
	}
	
	//-----------------------------------------------退出相关------------------------------------
	
	//第三方平台显示退出框
	public void processExitGame()
	{
		if (ThirdPlatformConfig.Instance.IsThirdPlatform() || (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
		{
			thridPlatform.processExitGame();
		}
	}
	
	
	//---------------------------------------mainGcunch-------------------------------------
	
	//数据统计
	public void statisticalInterface(string statisticalMSG)
	{
		if (ThirdPlatformConfig.Instance.IsThirdPlatform() || (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
		{
			thridPlatform.statisticalInterface(statisticalMSG);
		}
	}
	
	//获取SDK的一些配置
	public void getSDKConfig(string content)
	{
		if (ThirdPlatformConfig.Instance.IsThirdPlatform() || (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
		{
			thridPlatform.getSDKConfig(content);
		}
	}
	
	//获取SDK的一些配置信息
	public string getSDKConfigInfo(string content)
	{
		// Returns string.Empty when the guard fails, so callers that test for "1" read a missing
		// SDK as false.
		if (ThirdPlatformConfig.Instance.IsThirdPlatform() || (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
		{
			return thridPlatform.getSDKConfigInfo(content);
		}
		return string.Empty;
	}
	
	//发送订阅消息
	public void pushLocalNotification(string content)
	{
		if (ThirdPlatformConfig.Instance.IsThirdPlatform() || (!ThirdPlatformConfig.Instance.IsThirdPlatform() && ThirdPlatformConfig.Instance.IsHaveThirdInterface()))
		{
			thridPlatform.pushLocalNotification(content);
		}
	}
	
	
	//-----------------------------------------------接收回调------------------------------------
	
	public void OnSDKInitFinishCallBack(string _callBack)
	{
		// int.Parse throws FormatException on a non-numeric reply, and the flag then keeps its
		// earlier value, -2 at startup.
		sdkInitFinishFlag = int.Parse(_callBack);
	}
	public void OnSDKVersionUpdateFinishCallBack(string _callBack)
	{
		sdkUpdateFinish = true;
	}
	
	/// <summary>
	/// LitJson's JsonMapper fills these fields by matching JSON keys to the field names.
	/// </summary>
	public struct PhpLoginCallBackData
    {
		public int  state;			   	//登录状态  -1 无数据    0：账号有误    1：账号存中   2：判断是否在黑白名单中，处于白名单中，需要跳转到相关页面  
		public string  msg;            	//登录失败返回码  
		public int    id;              	//用户账号唯一ID  
		public string token;  		 	//软登录token，判断是否已经通过了平台登录  
		public string player_info;		//黑白名单信息  
    }
    
	//登录回调
	public void OnSDKLoginCallBack(string _callBack)
	{
		// 解析login服务器返回的数据
        PhpLoginCallBackData loginData = JsonMapper.ToObject<PhpLoginCallBackData>(_callBack);
        	
		// All five parsed fields are passed, in order and unchanged, as an AccountLoginCallBack
		// message.
		MsgSender.SendMsg(SendType.AccountLoginCallBack, loginData.state, loginData.msg, loginData.id, loginData.token, loginData.player_info);
	}
    
    //登出账号祥光
    public void OnSDKLogoutAccountCallBack(string _callBack)
    {
    	// A logout reported by the SDK restarts the login flow through CatGame.ReLogin.
    	SingletonMonoBehaviour<CatGame>.Instance.ReLogin();
    }
	
	//语音弹框协议
	public void ShowVoicePrompt(string _showMSG)
	{
		// Regex.Split treats CONST.SPLIT_INFO as a regular expression, unlike the String.Split
		// callbacks further down. The message needs exactly six fields: ok title, message type,
		// content title, content type, ok index and cancel index.
		string[] showList = System.Text.RegularExpressions.Regex.Split(_showMSG, CONST.SPLIT_INFO);
		if (showList == null || showList.Length != 6)
		{
			CatDebugger.LogError("回调参数解析错误");
			return;
		}
		
		string okTitle = showList[0];
		string msgType = showList[1];
		string contentTitle = showList[2];
		string contentType = showList[3];
		int okCallBackIndex		 = int.Parse(showList[4]);//回调索引
		int cancelCallBackIndex	 = int.Parse(showList[5]);//回调索引
		
		System.Action cancelCallBack = null;
		System.Action okCallBack	 = null;
		
		// Index 0 gives a button action that does nothing, -1 gives a null action, and any other
		// value sends that index back to the SDK when pressed; for example an ok index of 3 runs
		// getSDKConfig("3").
		if (okCallBackIndex == 0)
		{
			okCallBack = ()=>{return;};
		}
		else if(okCallBackIndex == -1)//由框架层本身自己处理业务逻辑
		{
			okCallBack = null;
		}
		else
		{
			okCallBack = ()=>{
											getSDKConfig(okCallBackIndex.ToString());
									 };
		}
		
		if (cancelCallBackIndex == 0)
		{
			cancelCallBack = ()=>{return;};
		}
		else if(cancelCallBackIndex == -1)//由框架层本身自己处理业务逻辑
		{
			cancelCallBack = null;
		}
		else
		{
			cancelCallBack = ()=>{
											getSDKConfig(cancelCallBackIndex.ToString());
									};
		}
		
		
		
		// The literal text "null" means an empty string; any other value is used as a language key
		// and replaced by its translated content.
		if (okTitle == "null")
		{
			okTitle = string.Empty;
		}
		else
		{
			okTitle = RefLanguage.GetLanguage(okTitle).Content;
		}
		
		if (contentTitle == "null")
		{
			contentTitle = string.Empty;
		}
		else
		{
			contentTitle = RefLanguage.GetLanguage(contentTitle).Content;
		}
		
		if (msgType == "null")
		{
			msgType = string.Empty;
		}
		else
		{
			msgType = RefLanguage.GetLanguage(msgType).Content;
		}
		
		if (contentType == "null")
		{
			contentType = string.Empty;
		}
		else
		{
			contentType = RefLanguage.GetLanguage(contentType).Content;
		}
		

		// The arguments go in a different order from the parsed fields: message type, content
		// type, content title, cancel action, ok action, ok title, then false.
		GameMessage.ConfirmCancelBox(msgType, contentType, contentTitle, cancelCallBack, okCallBack, okTitle, false);
	}
	
	
	//显示弹框相关协议
	public void showMessage(string _showMSG)
	{
		// Parses and translates exactly as ShowVoicePrompt does, but shows the download confirm
		// box, which takes no final flag.
		string[] showList = System.Text.RegularExpressions.Regex.Split(_showMSG, CONST.SPLIT_INFO);
		if (showList == null || showList.Length != 6)
		{
			CatDebugger.LogError("回调参数解析错误");
			return;
		}
		
		string okTitle = showList[0];
		string msgType = showList[1];
		string contentTitle = showList[2];
		string contentType = showList[3];
		int okCallBackIndex		 = int.Parse(showList[4]);//回调索引
		int cancelCallBackIndex	 = int.Parse(showList[5]);//回调索引
		
		System.Action cancelCallBack = null;
		System.Action okCallBack	 = null;
		
		if (okCallBackIndex == 0)
		{
			okCallBack = ()=>{return;};
		}
		else if(okCallBackIndex == -1)//由框架层本身自己处理业务逻辑
		{
			okCallBack = null;
		}
		else
		{
			okCallBack = ()=>{
											getSDKConfig(okCallBackIndex.ToString());
									 };
		}
		
		if (cancelCallBackIndex == 0)
		{
			cancelCallBack = ()=>{return;};
		}
		else if(cancelCallBackIndex == -1)//由框架层本身自己处理业务逻辑
		{
			cancelCallBack = null;
		}
		else
		{
			cancelCallBack = ()=>{
											getSDKConfig(cancelCallBackIndex.ToString());
									};
		}
		
		
		
		if (okTitle == "null")
		{
			okTitle = string.Empty;
		}
		else
		{
			okTitle = RefLanguage.GetLanguage(okTitle).Content;
		}
		
		if (contentTitle == "null")
		{
			contentTitle = string.Empty;
		}
		else
		{
			contentTitle = RefLanguage.GetLanguage(contentTitle).Content;
		}
		
		if (msgType == "null")
		{
			msgType = string.Empty;
		}
		else
		{
			msgType = RefLanguage.GetLanguage(msgType).Content;
		}
		
		if (contentType == "null")
		{
			contentType = string.Empty;
		}
		else
		{
			contentType = RefLanguage.GetLanguage(contentType).Content;
		}
		

		GameMessage.DownloadConfirmCancelBox(msgType, contentType, contentTitle, cancelCallBack, okCallBack, okTitle);
	}
	
	
	//显示弹框相关协议
	public void showMessage2(string _showMSG)
	{
		string[] showList = System.Text.RegularExpressions.Regex.Split(_showMSG, CONST.SPLIT_INFO);
		if (showList == null || showList.Length != 6)
		{
			CatDebugger.LogError("回调参数解析错误");
			return;
		}
		
		string okTitle = showList[0];
		string msgType = showList[1];
		string contentTitle = showList[2];
		string contentType = showList[3];
		int okCallBackIndex		 = int.Parse(showList[4]);//回调索引
		int cancelCallBackIndex	 = int.Parse(showList[5]);//回调索引
		
		System.Action cancelCallBack = null;
		System.Action okCallBack	 = null;
		
		if (okCallBackIndex == 0)
		{
			okCallBack = ()=>{return;};
		}
		else if(okCallBackIndex == -1)//由框架层本身自己处理业务逻辑
		{
			okCallBack = null;
		}
		else
		{
			okCallBack = ()=>{
											getSDKConfig(okCallBackIndex.ToString());
									 };
		}
		
		if (cancelCallBackIndex == 0)
		{
			cancelCallBack = ()=>{return;};
		}
		else if(cancelCallBackIndex == -1)//由框架层本身自己处理业务逻辑
		{
			cancelCallBack = null;
		}
		else
		{
			cancelCallBack = ()=>{
											getSDKConfig(cancelCallBackIndex.ToString());
									};
		}
		
		// Unlike showMessage, these four texts are shown exactly as received, with no language
		// lookup; only the literal "null" is changed to empty.
		if (okTitle == "null")
		{
			okTitle = string.Empty;
		}
		
		if (contentTitle == "null")
		{
			contentTitle = string.Empty;
		}
		
		if (msgType == "null")
		{
			msgType = string.Empty;
		}
		
		if (contentType == "null")
		{
			contentType = string.Empty;
		}
		
		GameMessage.DownloadConfirmCancelBox(msgType, contentType, contentTitle, cancelCallBack, okCallBack, okTitle);
	}
	
	
	
	public void onThirdPlatformPayOrderIDCallBack(string _orderIDCallBack)
	{
	}
	
	//拒绝非法运行回调
	public void OnCheckAppProcessCallBack(string _callBack)
	{
	}
	
	//获取用户中心列表内容
	public void onUserCenterContentList(string _callBack)
	{
		// Stores the SDK's raw reply unparsed.
		sdkUserConterList = _callBack;
	}	
	
	//获取设备唯一标识码
	public void onGetDeviceUDIDCallBack(string _callBack)
	{
		sdkUDID = _callBack;
	}	
	
	//是否开启游戏内PHP服务器登录模式
	public void onOpenPHPSignLoginCallBack(string _callBack)
	{
		// Only the exact string "0" turns the PHP sign-in mode off.
		if (_callBack == "0")
		{
			OpenPHPSignLogin = false;
		}
		else
		{
			OpenPHPSignLogin = true;
		}
	}	
	
	//sd卡 磁盘大小回调 用来计算解压资源空间是否充足
	public void onSDCardMemorySizeCallBack(string _callBack)
	{
		// Field 1 holds the free space in MB; field 0 is not read here.
		string[] showList = System.Text.RegularExpressions.Regex.Split(_callBack, CONST.SPLIT_INFO);
		
		long needSpace = BundleSizeConfig.Get().decompressABSpace;//解压需要的空间（单位：MB）
		long currentApaceSpace = long.Parse(showList[1]);//当前磁盘可用的空间（单位：MB）
		CatDebugger.Log(string.Format("磁盘剩余空间 :{0} MB;资源解压需要的空间大小为：{1} MB", currentApaceSpace, needSpace));
		// The comparison is strict, so equal values count as too little space; for example needing
		// 500 MB with 500 MB free gives result 2 and the dialog.
		if (needSpace < currentApaceSpace)
		{
			decompressSpaceCheckResult = 1;
		}
		else
		{
			decompressSpaceCheckResult = 2;
			
			string title = GameMessage.GetLang("DescompressSpaceInsufficient", needSpace);
			string okButtonTitle = GameMessage.GetLang("QuitGame");
			string cancelButtonTitle = GameMessage.GetLang("Continue");
			// The first action closes the box and calls Application.Quit. The second action is
			// null, so choosing the other button just lets the game go on.
			GameMessage.DownloadConfirmCancelBox(title, okButtonTitle, cancelButtonTitle, () => { GameMessage.CloseDownloadConfirmCancelBox(); Application.Quit(); }, null, string.Empty);
		}
	}	
	
	//是否设置登录用户账号信息显示窗口
	public void onShowGameLoading(string _callBack)
	{
		// Only "1" turns the SDK session on; any other value turns it off.
		if (_callBack == "1")
		{
			NetClient.Session.SetSDKSession(true);
		}
		else
		{
			NetClient.Session.SetSDKSession(false);
		}
	}
	
	
	//返回游戏登录界面
	public void onReturnGameLoginSceen()
	{
			SingletonMonoBehaviour<CatGame>.Instance.ReLogin();
	}
	
	public void onClearToken()
	{
		Singleton<LoginMgr>.Instance.ClearLoginToken();
	}
	
	//获取平台ＩＤ等
	public void onPlatformInfoCallBack(string _callBack)
	{
		// RemoveEmptyEntries drops empty fields, so a message with an empty field fails the
		// seven-field check and is logged instead of stored.
		string[] showList = _callBack.Split(new string[]{CONST.SPLIT_INFO}, StringSplitOptions.RemoveEmptyEntries);
		if (showList.Length != 7)
		{
			CatDebugger.LogError("获取平台参数 数据结构错误："+_callBack);
			return;
		}
		ThirdPlatformConfig.ThirdPlatform_GameID = int.Parse(showList[0]);
		ThirdPlatformConfig.ThirdPlatform_PlatformID = int.Parse(showList[1]);
		ThirdPlatformConfig.ThirdPlatform_Carrier = showList[2];
		// The channel does not come from the message; it is the name of the configured access
		// type.
		ThirdPlatformConfig.ThirdPlatform_Channel = Singleton<ThirdPlatformManager>.Instance.GetThirdPlatformName();
		ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL = showList[3];
		// This replaces the server type chosen earlier from local marker files.
		ThirdPlatformConfig.PHPServerType = int.Parse(showList[4]);
		ThirdPlatformConfig.ThirdPlatform_Adfrom1 = showList[5];
		ThirdPlatformConfig.ThirdPlatform_Adfrom2 = showList[6];
		// Set only after every field parsed; if an int.Parse throws above, the flag stays false.
		thirdplatforminitFinish = true;
	}
	
	//保存文件到本地
	public void onSaveLocalFile(string _callBack)
	{
		// Field 0 is a file name appended to the local path and field 1 is the file content; any
		// further fields are ignored.
		string[] showList = _callBack.Split(new string[]{CONST.SPLIT_INFO}, StringSplitOptions.RemoveEmptyEntries);
		if (showList.Length < 2)
		{
			return;
		}
		LocalSave.SaveFile(LocalSave.GetLocalPath()+showList[0], System.Text.UTF8Encoding.Default.GetBytes(showList[1]));
	}
	
	//游戏客户端退出
	public void QuitGame()
	{
		getSDKConfig("9");
	}
	
	//是否个包针对菲律宾专属 渠道方要求需要加此功能
	public bool IsHaveSDKExitBox()
	{
		// Only an exact "1" counts; an empty reply from a missing SDK gives false.
		string isHaveSDKExitBox = getSDKConfigInfo("24");
		if (isHaveSDKExitBox.Equals("1"))
		{
			return true;
		}
		return false;
	}	
	
	public void OpenRechargeScreen()
	{
			// Opens the recharge UI through the facade only when function 55 is reported open;
			// otherwise nothing happens.
			if (RefFunctionOpen.IsFunctionOpen(55))
			{
				AppFacade.Instance.SendMessageCommand("UIMessage", "Recharge", null);
			}
	}

	//计算游戏运行开始后的内存(Android系统)
	public long GetRunMemory()
	{	
		
		// An empty reply gives 0; a non-numeric reply makes long.Parse throw.
		string memoryText = Singleton<ThirdPlatformManager>.Instance.getSDKConfigInfo("17");
		if(string.IsNullOrEmpty(memoryText))
			return 0;
		return long.Parse(memoryText);
	}
	
	public string GetCPUInfo()
	{	
		return Singleton<ThirdPlatformManager>.Instance.getSDKConfigInfo("18");
	}
	
	public string GetThirdPlatformName()
	{
		// The same string fills ThirdPlatform_Channel in onPlatformInfoCallBack.
		return Singleton<ThirdPlatformConfig>.Instance.GetThirdPlatformAccessType().ToString();
	}
	
	public string GetPHPURL()
	{
		return ThirdPlatformConfig.ThirdPlatform_PHPURL;
	}
    
    //给服务器发送创建角色时间 用于给SDK调用 SDK需要限制未成年创建账号和时间
    public void QueryRoleCreateTime()
    {
    	CatDebugger.Log("请求获取 创建角色时间");
        QueryCreateTime protoMsg = new QueryCreateTime();
        // The reply comes back through QueryCreateTimeResponse, which passes it on to the SDK.
        ProtoSend protoSend = new ProtoSend(OutCodes.QueryCreateTime, MessageType.Request, (byte)OpcodeDefine.Res_QuerryCreateTime, protoMsg, true);
        LogicSession.Instance.Send(protoSend, QueryCreateTimeResponse, false);
    }
    public void QueryCreateTimeResponse(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
		// Only the QueryCreateTimeOk code is handled; other replies are ignored. On success,
		// command 23 sends year, month, day, hour, minute and second, in that order.
		if (_protoRecv.InCode == InCodes.QueryCreateTimeOk)
	 	{
			CatDebugger.Log("服务端下发创建角色时间 成功");
			QueryCreateTimeOk query = new QueryCreateTimeOk();
			_protoRecv.UnPack(query);
			getSDKConfig(23+CONST.SPLIT_INFO+query._year+CONST.SPLIT_INFO+query._month+CONST.SPLIT_INFO+query._day+CONST.SPLIT_INFO+query._hour+CONST.SPLIT_INFO+query._minute+CONST.SPLIT_INFO+query._second);
     	} 
    }

    public void UnlockAchievementsID(AchievementsType _AchievementsType)
    {
        string _achievementsID = "";
        if (string.IsNullOrEmpty(_achievementsID))
        {
            return;            
        }
        getSDKConfig(28 + CONST.SPLIT_INFO + _achievementsID);
    }

    public bool IsHaveIcon1()
    {
        bool _isHave = false;
        string _str1 = getSDKConfigInfo("30");
        // True only for an exact "1"; an empty reply or no SDK gives false.
        if (!string.IsNullOrEmpty(_str1)&&_str1.Equals("1"))
        {
            _isHave = true;
        }
        return _isHave;
    }

    public void ClickIcon1()
    {
        // The reply is discarded; the query itself is the action.
        getSDKConfigInfo("31");
    }

    public bool IsHaveIcon2()
    {
        bool _isHave = false;
        string _str1 = getSDKConfigInfo("32");
        if (!string.IsNullOrEmpty(_str1) && _str1.Equals("1"))
        {
            _isHave = true;
        }
        return _isHave;
    }

    public void ClickIcon2()
    {
        getSDKConfigInfo("33");
    }
    public string GetKRSnid()
    {
        return getSDKConfigInfo("34");
    }
    
    public void SetIsBrazilianRegion()
    {
        getSDKConfig("35");
    }
    public void SetLoginUserInfo(string loginUserInfo)
    {
        // Null, empty or the literal "null" clears the text, and so does any input that does not
        // split into exactly two non-empty fields.
        if (string.IsNullOrEmpty(loginUserInfo) || loginUserInfo.Equals("null"))
        {
            Singleton<ThirdPlatformConfig>.Instance.loginUserInfo = string.Empty;
        }
        else
        {
            string[] showList = loginUserInfo.Split(new string[] { CONST.SPLIT_INFO }, StringSplitOptions.RemoveEmptyEntries);
            if (showList.Length != 2)
            {
                Singleton<ThirdPlatformConfig>.Instance.loginUserInfo = string.Empty;
            }
            else
            {
                // "Guest" or "guest" shows a translated guest label, the bound variant when field
                // 1 is "1". Any other pair becomes "name:value"; for example "abc" and "123" give
                // "abc:123".
                if (showList[0].Equals("Guest") || showList[0].Equals("guest"))
                {
                    if (showList[1].Equals("1"))
                    {
                        Singleton<ThirdPlatformConfig>.Instance.loginUserInfo = GameMessage.GetLang("LoginInfoGuestBlind");
                    }
                    else
                    {
                        Singleton<ThirdPlatformConfig>.Instance.loginUserInfo = GameMessage.GetLang("LoginInfoGuest");
                    }
                }
                else
                {
                    Singleton<ThirdPlatformConfig>.Instance.loginUserInfo = showList[0] + ":" + showList[1];
                }
            }
        }
        Debug.Log("loginUserInfo" + Singleton<ThirdPlatformConfig>.Instance.loginUserInfo);
        // The null check skips the call when nothing has subscribed.
        if (ChangeLoginUserInfo != null)
        {
            ChangeLoginUserInfo();
        }        
    }
    
    public void RefresUserCenterWin()
    {
        if (RefresUserCenterWinInfo != null)
        {
            RefresUserCenterWinInfo();
        }
    }
    
    public void RefresAccountBindState(string state)
    {
        // Only "1" marks the account as bound, but the message below is sent whichever value was
        // stored.
        if (!string.IsNullOrEmpty(state) && state.Equals("1"))
        {
            Singleton<ThirdPlatformConfig>.Instance.accountIDIsBind = true;
        }else
        {
            Singleton<ThirdPlatformConfig>.Instance.accountIDIsBind = false;
        }
        MsgSender.SendMsg(SendType.SDKBindingSucceedCallBack);
    }

    public bool GetAccountBindState()
    {
        return Singleton<ThirdPlatformConfig>.Instance.accountIDIsBind;
    }

    public void ShowBindScene()
    {
        getSDKConfig("37");
    }
    
    public void ShowBindFailTips(string bindFailData)
    {

        // Empty data keeps the previously stored bindFailData, and the failure message is still
        // sent; forceBind later sends the stored value back as command 36.
        if (!string.IsNullOrEmpty(bindFailData))
        {
            Singleton<ThirdPlatformConfig>.Instance.bindFailData = bindFailData;

        }
        MsgSender.SendMsg(SendType.SDKBindingFailuredCallBack);
    }

    public void forceBind()
    {
        getSDKConfig(36 + CONST.SPLIT_INFO + Singleton<ThirdPlatformConfig>.Instance.bindFailData);
    }
    
    public void SetIsHaveBindTask(string _isHaveBindTask)
    {
        if (!string.IsNullOrEmpty(_isHaveBindTask) && _isHaveBindTask.Equals("1"))
        {
            Singleton<ThirdPlatformConfig>.Instance.isHaveBindTask = true;
        }
        else
        {
            Singleton<ThirdPlatformConfig>.Instance.isHaveBindTask = false;
        }
    }
    
    public bool GetIsHaveBindTask()
    {
        return Singleton<ThirdPlatformConfig>.Instance.isHaveBindTask;
    }

    public void EfunSDKFacebookFanPages()
    {
        // The query form is used here only for its effect; the reply is ignored, as in
        // EfunSDKFacebookShare below.
        getSDKConfigInfo(38 + CONST.SPLIT_INFO + "0");
    }

    public void EfunSDKFacebookShare(int type)
    {
        getSDKConfigInfo(38 + CONST.SPLIT_INFO + "1" + CONST.SPLIT_INFO + type);
    }
    
    //上报当前游戏界面应该显示的语言类型 传过去的是："en-us"、"ko"、"en-us-th"、"zh-cn"四种格式之一
    public void NotifiyCurrentLanguage(string _language)
    {
        string language = _language;
        getSDKConfigInfo(39 + CONST.SPLIT_INFO + language);
    }

    public void GetPayCallBack(string _callBack)
    {
         // The first two fields are parsed as ints and passed to the Lua RefActivityData.AddInfo;
         // with fewer than two fields the callback is ignored.
         string[] showList = _callBack.Split(new string[]{CONST.SPLIT_INFO}, StringSplitOptions.RemoveEmptyEntries);
            if (showList.Length < 2)
        {
            return;
        }
        LuaFramework.Util.CallMethod("RefActivityData", "AddInfo", int.Parse(showList[0]), int.Parse(showList[1]));
    }
    
    public void GetLemonTapjoyPushStateCallBack(string _callBack)
    {
        // The state reaches SystemSettingWin only when that window is open; otherwise the reply is
        // dropped.
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("SystemSettingWin"))
        {
            SystemSettingWin _systemSettingWin = Singleton<UIWindowController>.Instance.GetWindow<SystemSettingWin>("SystemSettingWin");
            if (_systemSettingWin != null)
            {
                _systemSettingWin.GetLemonTapjoyPushStateCallback(int.Parse(_callBack));
            }
        }
    }

	/// <summary>
	/// Login platforms as GetLoginPlatformName reports them. The game's own login (COM, also
	/// called Local) is the build with no third platform: its login window, not an SDK.
	/// </summary>
	public static class LoginPlatformName
	{
		public const ThirdPlatformAccessType LoginPlatformName_COM = ThirdPlatformAccessType.None;
		/// <summary>
		/// Local is an alias with the same value as LoginPlatformName_COM, so a comparison with
		/// either name matches.
		/// </summary>
		public const ThirdPlatformAccessType Local = LoginPlatformName_COM;
	}
}
