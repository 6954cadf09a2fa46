/*
 * Asks a PHP endpoint whether a newer app package exists and decides whether the player may
 * continue. RequestClientNewVersion builds the request fields once through Init and posts them.
 * OnGetPackageInfo parses the JSON reply and, on a "true" status, passes the newest version, the
 * force flag, the optional-update flag and the download address to CheckClientVersion. The outcome
 * is the static sIsUpdateSuccess: true lets the game proceed, and it stays false while a dialog
 * blocks progress. Failed or unparseable replies show a quit/retry box whose retry posts to the IP
 * endpoint.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class ClientVersionMgr : Singleton<ClientVersionMgr>
{
	/// <summary>
	/// Static guard shared by all instances; it is set after the first Init, so the request fields
	/// are built only once.
	/// </summary>
	static bool sIsInit = false;
    #region PHP请求参数
    /// <summary>
    /// 请求类型
    /// </summary>
    string mPHPRequestType = string.Empty;
        
    /// <summary>
    /// 客户端上发版本
    /// </summary>
    string mClientVersion = string.Empty;

    /// <summary>
    /// 下发强制升级的版本
    /// </summary>
    string mForceUpdateVersion = string.Empty;

    /// <summary>
    /// Filled by CheckClientVersion for the version comparison.
    /// </summary>
    string mLocalVersion = string.Empty;
    string mRemoteVersion = string.Empty;

    #endregion

    #region PHP请求返回参数
    /// <summary>
    /// 客户端升级状态
    /// </summary>
    public static bool sIsUpdateSuccess = false;

    /// <summary>
    /// Persisted through LocalSave under "LocalSaveVersion"; Init writes the current client version
    /// string into it.
    /// </summary>
    public string localSaveVersion
    {
        get
        {
            return LocalSave.GetString("LocalSaveVersion");
        }
        set
        {
            LocalSave.SetString("LocalSaveVersion", value);
        }
    }

	#endregion

    #region PHP客户端版本更新
	/// <summary>
	/// isUseDNSURL picks the URL endpoint (the default) or the IP endpoint; retries after a failed
	/// post always pass false.
	/// </summary>
	public void RequestClientNewVersion(bool isUseDNSURL = true)
    {
		Init();
		// Set after Init, so Init's guard skips the field setup on later calls.
		sIsInit = true;
        // Cleared before posting, so an earlier result is not read while the reply is pending.
        sIsUpdateSuccess = false;
        Dictionary<string, string> requestDataDic = new Dictionary<string, string>();
        requestDataDic.Add("type", mPHPRequestType);
        requestDataDic.Add("gameid", ThirdPlatformConfig.ThirdPlatform_GameID.ToString());
        requestDataDic.Add("platform", ThirdPlatformConfig.ThirdPlatform_PlatformID.ToString());
        requestDataDic.Add("channel", ThirdPlatformConfig.ThirdPlatform_Channel);
        requestDataDic.Add("clientVersion", mClientVersion);
        // forceUpdateVersion is sent only when it is non-empty; Init sets it to empty.
        if(mForceUpdateVersion != string.Empty) {
            requestDataDic.Add("forceUpdateVersion", mForceUpdateVersion);
        }
        CatDebugger.Log("发送当前客户端版本给PHP检查是否有更新");
        if (isUseDNSURL)
        {
            CoDelegator.Coroutine(PHPDataCommMgr.Instance.RequestDataForWWWPost(ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL
                    , requestDataDic
                    , 3
                    , OnGetPackageInfo
                    ));
        }
        else
        {
            CoDelegator.Coroutine(PHPDataCommMgr.Instance.RequestDataForWWWPost(ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPIP
                     , requestDataDic
                     , 3
                     , OnGetPackageInfo
                     ));
        }

    }

    void Init()
    {
		if (sIsInit)
		{
			return;
		}
        mPHPRequestType = "101";
		// Uses the same "V" plus underscores form (2.1.0 gives "V2_1_0") and stores it in both the
		// request field and the persisted value.
		localSaveVersion = mClientVersion = "V" + Config.GetConfig().version.ToString().Replace(".", "_");
        mForceUpdateVersion = string.Empty;
    }

    void OnGetPackageInfo(bool isSuccess, string _appInfo)
    {
        CatDebugger.Log(string.Format("接收到PHP客户端检查结果，isSuccess：{0}，_appInfo：{1}", isSuccess.ToString(), _appInfo));
        // Retry here always uses the IP endpoint rather than switching back and forth.
        if (!isSuccess)
        {
            string cont = GameMessage.GetLang("AppUpdateFail");
            string _leftTxt = GameMessage.GetLang("QuitGame");
            string _rightTxt = GameMessage.GetLang("Retry");
            GameMessage.DownloadConfirmCancelBox(cont, _leftTxt, _rightTxt
                                         , () => {
                GameMessage.CloseDownloadConfirmCancelBox();
                Application.Quit();
            }, () => {
                /// 切换主次地址
                GameMessage.CloseDownloadConfirmCancelBox();
                RequestClientNewVersion(false);
            }, string.Empty);
            return;
        }

		// An empty successful reply carries no update information, so the player proceeds.
		if (isSuccess && string.IsNullOrEmpty(_appInfo))
		{
			sIsUpdateSuccess = true;
			return;
		}
        
        bool isSucd = false;
        string newestVersion = string.Empty;
        bool forceUpdate = false;
        string updateUrl = string.Empty;
        bool ifShowUpdate = false;
        
        JsonData data;
        try
        {
            // A parse failure re-enters this method as a failed post, which shows the same
            // quit/retry box.
            data = JsonMapper.ToObject(_appInfo);
        }
        catch (Exception)
        {
            OnGetPackageInfo(false, _appInfo);
            return;
        }
        
        string statusMsg = string.Empty;
        if (data.Keys.Contains("status") && data["status"] != null)
        {
            statusMsg = data["status"].ToString();
            // Status "100100" shows a quit-only box with the RegionmismatchTip text and leaves
            // sIsUpdateSuccess false.
            if (statusMsg.Equals("100100"))
            {
                string _cont = GameMessage.GetLang("RegionmismatchTip");
                string _leftTxt = GameMessage.GetLang("QuitGame");
                string _rightTxt = string.Empty;
                GameMessage.ConfirmCancelBox(_cont, _leftTxt, _rightTxt
                                                     , () =>
                {
                    GameMessage.CloseDownloadConfirmCancelBox();
                    Application.Quit();
                }, null);
                return;
            }
            // Any status other than "true" lets the player proceed through the else branch below.
            if (statusMsg.Equals("true", StringComparison.OrdinalIgnoreCase)) isSucd = true; else isSucd = false;
        }
        
        if (isSucd)
        {
            if(data.Keys.Contains("newestVersion") && data["newestVersion"] != null)
            {
                newestVersion = data["newestVersion"].ToString();
            }
            if (data.Keys.Contains("forceUpdate") && data["forceUpdate"] != null)
            {
                if (data["forceUpdate"].ToString().Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    forceUpdate = true;
                }
                else
                {
                    forceUpdate = false;
                    // ifshowupdate is read only when forceUpdate is present and is not "true".
                    if (data.Keys.Contains("ifshowupdate") && data["ifshowupdate"].ToString().Equals("true", StringComparison.OrdinalIgnoreCase))
                    {
                        ifShowUpdate = true;
                    }
                }
            }
            if(data.Keys.Contains("updateUrl") && data["updateUrl"] != null)
            {
                updateUrl = data["updateUrl"].ToString();
            }
            CheckClientVersion(newestVersion, forceUpdate, updateUrl, ifShowUpdate);
        }
        else
        {
            sIsUpdateSuccess = true;
        }
    }

    void CheckClientVersion(string _version, bool _foceUpdate, string _appUrl, bool _ifShowUpdate)
    {
        mLocalVersion = mClientVersion;
        // An empty newest version counts as equal to the local one, so no update is offered.
        if (string.IsNullOrEmpty(_version))
        {
            mRemoteVersion = mLocalVersion;
        }
        else
        {
            mRemoteVersion = _version;
        }

        // This is an exact string comparison, so any difference goes on to the update branches.
        // For example, local "V1_0_2" against remote "V1_0_1" still reaches them.
        if (mLocalVersion.Equals(mRemoteVersion))
        {
            sIsUpdateSuccess = true;
            return;
        }
        
        if (_foceUpdate) /// 必须升级
        {
            // A forced update never sets success. The only button quits, after opening the
            // download address if one was given.
            sIsUpdateSuccess = false;
            if (string.IsNullOrEmpty(_appUrl))
            {
                string _cont = GameMessage.GetLang("AppUpdateTip");
                string _leftTxt = GameMessage.GetLang("QuitGame");
                string _rightTxt = string.Empty;
                GameMessage.DownloadConfirmCancelBox(_cont, _leftTxt, _rightTxt
                        , () => { Application.Quit(); }
                        , null);
            }
            else
            {
                GameMessage.DownloadConfirmCancelBox(GameMessage.GetLang("AppUpdateTip"), GameMessage.GetLang("UpdateApp"), string.Empty
                                             , () => {
                    /// 下载新包
                    Application.OpenURL(_appUrl);
                    /// 关闭当前包
                    Application.Quit();
                }
                        , null);
            }

        }
        else
        {
            // For an optional update with an address, the player may defer, which sets success;
            // without an address only quitting is offered.
            if (_ifShowUpdate)
            {
                sIsUpdateSuccess = false;
                if (string.IsNullOrEmpty(_appUrl))
                {
                    string _cont = GameMessage.GetLang("AppUpdateTip");
                    string _leftTxt = GameMessage.GetLang("QuitGame");
                    string _rightTxt = string.Empty;
                    GameMessage.DownloadConfirmCancelBox(_cont, _leftTxt, _rightTxt
                            , () => { Application.Quit(); }
                            , null);
                }
                else
                {
                    // The update button here calls Quit before OpenURL, the opposite order to the
                    // forced branch.
                    GameMessage.DownloadConfirmCancelBox(
                            GameMessage.GetLang("AppUpdateTip2"), GameMessage.GetLang("UpdateApp")
                            , GameMessage.GetLang("LaterUpdateApp")
                            , () => {
                                /// 关闭当前包
                                Application.Quit();
                                /// 下载新包
                                Application.OpenURL(_appUrl);
                            }
                            , () => {
                                /// 进入游戏
                                sIsUpdateSuccess = true;
                            }
                            );
                }
            }
            else
            {
                // Neither forced nor offered: the player continues with the current package.
                sIsUpdateSuccess = true;
            }
        }
    }
    #endregion
}
