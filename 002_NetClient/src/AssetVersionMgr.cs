/*
 * Fetches the remote asset version table that lists the downloadable bundles. RequestAssetVersion
 * posts client details to a PHP endpoint, and OnGetAssetInfo reads the JSON reply and passes the
 * resource version, an optional inline table text and the CDN address list to
 * DownloadAssetVersion. That method parses the inline text if there is one. Otherwise it downloads
 * the assetversion text from each CDN base in turn, blocking on the download thread. Results live
 * in static fields (sRemoteAssetVersionTxtDic, sIsDownloadOK, sIsProcessOK), and a successful load
 * starts RefAssetVersionMgr.WaitInit. Failures show a quit/retry box whose retry either switches
 * between the URL and IP endpoints or repeats the CDN download.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class AssetVersionMgr : Singleton<AssetVersionMgr>
{
	#region PHP  请求AssetVersion参数

	/// <summary>
	/// Makes Init run only once per instance, so the request parameters are built only on the first
	/// RequestAssetVersion.
	/// </summary>
	private bool mIsInit = false;

	/// <summary>
	/// Set by SetNextCDNURLIndex when the index wraps past the last CDN base; this ends the retry
	/// loop in DownloadAssetVersion.
	/// </summary>
	private bool mIsUsedAllCDNURL = false;

	/// <summary>
	/// 请求类型
	/// </summary>
	private string mPHPRequestType = string.Empty;
	/// <summary>
	/// 客户端版本
	/// </summary>
	private string mClientVersion = string.Empty;
	/// <summary>
	/// 客户端系统。 android || iOS
	/// </summary>
	private string mClientSystem = string.Empty;
	/// <summary>
	/// PHP拉取最低资源版本号
	/// </summary>
	private string mForceUpdateResVersion = string.Empty;
	/// <summary>
	/// Asset版本文件的版本号
	/// </summary>
	public string mAssetVersionTxtVersion = string.Empty;

	#endregion

	#region PHP  响应AssetVersion参数

	/// <summary>
	/// CDN base addresses split from DebugAsset.Asset_Url on "||". The list is filled only while it
	/// is empty, so a later Asset_Url change does not reach it once it holds entries.
	/// </summary>
	public List<string> mAssetsDownloadCDNURLList = new List<string>();
	/// <summary>
	/// 资源版本
	/// </summary>
	public string resVersion = string.Empty;
	#endregion

	#region AssetVersion下载URL 和 指针
	/// <summary>
	/// 下载错误时，切换下载地址重新下载IndexOf mAssetsDownloadCDNURLList
	/// </summary>
	public static int mCurrentCDNURLIndex = 0;
	#endregion

	#region AssetVersion if Success
	/// <summary>
	/// True once sRemoteAssetVersionTxtDic holds at least one entry; reset to false at each PHP
	/// request.
	/// </summary>
	public static bool sIsDownloadOK = false;
	/// <summary>
	/// In this code it is set true only when the PHP status is not "true", which means no remote
	/// table is fetched; it is reset together with sIsDownloadOK.
	/// </summary>
	public static bool sIsProcessOK = false;
	#endregion

	/// <summary>
	/// Raw text of the last table passed to SetRemoteAssetVersionInfo.
	/// </summary>
	public static string sAssetVersionTxt = string.Empty;

    #region asset_version
    /// <summary>
    /// key:bundle 名称
    /// </summary>
    public static Dictionary<string, RefAssetVersion> sRemoteAssetVersionTxtDic = new Dictionary<string, RefAssetVersion>();
    #endregion

	/// <summary>
	/// Chooses the PHP host form: true posts to the URL endpoint and false to the IP endpoint; each
	/// retry from a failure dialog flips it.
	/// </summary>
	private bool m_UseDNSURL = true;

	public bool useDNSURL
	{
		get { return m_UseDNSURL; }

		set { m_UseDNSURL = value; }
	}

	#region PHP请求资源版本
	/// <summary>
	/// PHP请求资源版本
	/// 发送 等
	/// code=1000&type=201&gameid=110&platform=10002&channel=default&clientVersion=V1_0_0_0_0
	/// 返回
	/// {"newestVolume":"0", "resVersion":"0", "versionTxt":"", "cdnUrl":"", "rawUrl":""}
	/// </summary>
	/// <returns></returns>
    public void RequestAssetVersion()
	{
        // With all assets local, no request is sent and neither flag changes.
        if (DebugAsset.Use_localAllAssets)
        {
            return;
        }

        // When the update check is disabled or bundles are not downloaded, ClosePHPAssetVersion
        // loads the table from the configured test address instead of asking PHP.
        if (DebugNet.CloseAssetVersionUpdate == false && DebugAsset.Use_DownloadAssetBundle)
		{
			Init();
			// Both flags are cleared before the asynchronous post, so code waiting on them does
			// not see the previous round's result.
			sIsDownloadOK = false;
			sIsProcessOK = false;
			Dictionary<string, string> requestDataDic = new Dictionary<string, string>();
			requestDataDic.Add("type", mPHPRequestType);
            requestDataDic.Add("gameid", ThirdPlatformConfig.ThirdPlatform_GameID.ToString());
            requestDataDic.Add("platform", ThirdPlatformConfig.ThirdPlatform_PlatformID.ToString());
            requestDataDic.Add("channel", ThirdPlatformConfig.ThirdPlatform_Channel);
            requestDataDic.Add("clientVersion", mClientVersion);
			requestDataDic.Add("clientPlatform", mClientSystem);
			requestDataDic.Add("forceResVersion", mForceUpdateResVersion);

            if (useDNSURL)
            {
                CoDelegator.Coroutine(PHPDataCommMgr.Instance.RequestDataForWWWPost(ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL
                        , requestDataDic
                        , 3
                        , OnGetAssetInfo
                        ));
            }
            else
            {
                CoDelegator.Coroutine(PHPDataCommMgr.Instance.RequestDataForWWWPost(ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPIP
                        , requestDataDic
                        , 3
                        , OnGetAssetInfo
                        ));
            }
		}
		else
		{
			CoDelegator.Coroutine(AssetVersionMgr.Instance.ClosePHPAssetVersion());
		}
	}

	private void Init()
	{
		if (mIsInit)
		{
			return;
		}
		mIsInit = true;
		// 这里可以调这个接口
		mPHPRequestType = "201";
		// For example, config version 1.0.2 becomes "V1_0_2".
		mClientVersion = "V" + Config.GetConfig().version.ToString().Replace(".", "_");
		mForceUpdateResVersion = string.Empty;
		mClientSystem = "android";
	}
    #endregion
        

    #region PHP请求AssetVersion回调
    void OnGetAssetInfo(bool isSuccess, string _assetInfo)
	{
		CatDebugger.Log(string.Format("接收PHP检查资源版本结果：isSuccess：{0} _assetInfo：{1}", isSuccess.ToString(), _assetInfo));
		// A failed post offers quit or retry; retry flips useDNSURL so that the next attempt goes
		// to the other endpoint.
		if (!isSuccess)
		{
			string cont = GameMessage.GetLang("AssetVersionRequestFail");
			string _leftTxt = GameMessage.GetLang("QuitGame");
			string _rightTxt = GameMessage.GetLang("Retry");
			GameMessage.DownloadConfirmCancelBox(cont, _leftTxt, _rightTxt
			                             , () => {
				GameMessage.CloseDownloadConfirmCancelBox();
				Application.Quit();
			}, () => {
				/// 切换主次地址
				GameMessage.CloseDownloadConfirmCancelBox();
				useDNSURL = !useDNSURL;
				RequestAssetVersion();
			}, string.Empty);
			return;
		}
		
		// A reply that is empty or is not a JSON object (an array, a scalar or malformed text) is
		// handled like a failed post.
		if (isSuccess && (string.IsNullOrEmpty(_assetInfo) || !IsJsonObject(_assetInfo)))
		{
			string cont = GameMessage.GetLang("AssetVersionRequestFail");
			string _leftTxt = GameMessage.GetLang("QuitGame");
			string _rightTxt = GameMessage.GetLang("Retry");
			GameMessage.DownloadConfirmCancelBox(cont, _leftTxt, _rightTxt
			                             , () => {
				GameMessage.CloseDownloadConfirmCancelBox();
				Application.Quit();
			}, () => {
				/// 切换主次地址
				GameMessage.CloseDownloadConfirmCancelBox();
				useDNSURL = !useDNSURL;
				RequestAssetVersion();
			}, string.Empty);
			return;
		}

        bool isSucd = false;
        string versionTxt = string.Empty;
        string cdnUrl = string.Empty;
        string rawUrl = string.Empty;

        JsonData data = JsonMapper.ToObject(_assetInfo);

        // Only a status whose text is "true", in any letter case, counts as success; a missing
        // status leaves isSucd false.
        if (data.Keys.Contains("status") && data["status"] != null)
        {
			if(data["status"].ToString().Equals("true", StringComparison.OrdinalIgnoreCase))
				isSucd = true;
			else
				isSucd = false;
        }

		if (isSucd)
		{
            if (data.Keys.Contains("resVersion") && data["resVersion"] != null)
	        {
				// If resVersion is missing, the field keeps the value from an earlier reply,
				// because it is not reset here.
				resVersion = data["resVersion"].ToString();
	        }
			if (data.Keys.Contains("versionTxt") && data["versionTxt"] != null)
	        {
				versionTxt = data["versionTxt"].ToString();
	        }
	        if (data.Keys.Contains("cdnUrl") && data["cdnUrl"] != null)
	        {
				cdnUrl = data["cdnUrl"].ToString();
	        }
			if (data.Keys.Contains("rawUrl") && data["rawUrl"] != null)
	        {
				rawUrl = data["rawUrl"].ToString();
	        }
			string _resVersion = resVersion == null ? string.Empty : resVersion.ToString();
            UncompressWin.SetResourceVersion(_resVersion);
            string _versionTxt = versionTxt == null ? string.Empty : versionTxt.ToString();
            string _assetUrl = cdnUrl == null ? string.Empty : cdnUrl.ToString();
            /// 防止PHP没有配置CDN下载地址
            if(string.IsNullOrEmpty(rawUrl) == false
                && rawUrl.Length > 5)
            {
				// rawUrl is added as a second base after "||" only when it is longer than five
				// characters. For example, cdnUrl "A" and rawUrl "BBBBBB" give "A||BBBBBB", which
				// GetRemoteAssetsDownloadCDNURL later splits into two bases.
				_assetUrl += "||" + rawUrl;
            }

            CatDebugger.Log(string.Format("assetVersion:{0}  asset url:{1}", _resVersion, _assetUrl));
			// Runs synchronously, so sIsDownloadOK already holds its final value for this round
			// when it is checked below.
			DownloadAssetVersion(_resVersion, _versionTxt, _assetUrl);

			/// 加上这个为了在资源拉取下来时，第一时间兼容老包
			if (sIsDownloadOK)
			{
				CoDelegator.Coroutine(RefAssetVersionMgr.Instance.WaitInit(false));
			}
		}
		else
		{
			// With a non-success status no table is fetched and only sIsProcessOK is raised.
			sIsProcessOK = true;
			return;
		}
	}




	#endregion
    
    #region Asset下载版本信息
    void DownloadAssetVersion(string _versionNum, string _versionTxt, string _assetUrl)
	{
		// An empty version selects plain "assetversion.txt" below instead of
		// "assetversion_<version>.txt".
		mAssetVersionTxtVersion = _versionNum;
        /// 设置CDN下载地址
        mCurrentCDNURLIndex = 0;
        mIsUsedAllCDNURL = false;
        if (string.IsNullOrEmpty(_assetUrl) == false)
        {
            // Only a non-empty address replaces Asset_Url; an empty one keeps the previous bases.
            DebugAsset.Asset_Url = _assetUrl;
        }

		/// 优先从PHP后台获取，如果没有配置版本信息文本，则通过后台更新，防止大量与CDN交互
		if(_versionTxt != null && _versionTxt.Length > 0)
		{
			// Inline table text from PHP avoids any CDN request, provided it parses to at least
			// one entry.
			SetRemoteAssetVersionInfo(_versionTxt);
		}

		// The CDN is used only while the table is empty. Entries left by an earlier call also skip
		// the download, because the static dictionary is cleared only inside
		// SetRemoteAssetVersionInfo.
		if (sRemoteAssetVersionTxtDic.Count <= 0)
		{
            /// 如果不需要更新，则下载最新的asset_version.txt，做例会使用。
            /// 如果需要更新，则需要下载指定版本_assetversionTxtVersion的资源版本信息文件
			string downloadURL = GetRemoteAssetsDownloadCDNURL() + "assetversion.txt";
			if (string.IsNullOrEmpty(mAssetVersionTxtVersion) == false)
			{
				downloadURL = GetRemoteAssetsDownloadCDNURL() + "assetversion_" + mAssetVersionTxtVersion + ".txt";
			}
			HttpDownLoadAssetVersion(downloadURL);

			// Trace with bases [A, B]: A fails, index 1 tries B, and if B fails the index wraps to
			// 0, the used flag is set, A is tried once more and the loop ends. With a single base,
			// that base is tried twice.
			while (mIsUsedAllCDNURL == false && sIsDownloadOK == false)
			{
				Debug.LogError("downloadURL:" + downloadURL + " 资源下载失败，正在尝试下一个CDN地址");
				/// 尝试下一个CDN地址
				SetNextCDNURLIndex();
				downloadURL = GetRemoteAssetsDownloadCDNURL() + "assetversion.txt";
				if (string.IsNullOrEmpty(mAssetVersionTxtVersion) == false)
				{
					downloadURL = GetRemoteAssetsDownloadCDNURL() + "assetversion_" + mAssetVersionTxtVersion + ".txt";
				}
				HttpDownLoadAssetVersion(downloadURL);
			}

			// If every base has failed, Quit leaves the box open. Retry either repeats the PHP
			// request against the other endpoint or, without PHP, downloads again from the same
			// bases.
			if (sIsDownloadOK == false)
			{
				string cont = GameMessage.GetLang("AssetVersionRequestFail");
				string _leftTxt = GameMessage.GetLang("QuitGame");
				string _rightTxt = GameMessage.GetLang("Retry");
				GameMessage.DownloadConfirmCancelBox(cont, _leftTxt, _rightTxt
				                             , () => {
					Application.Quit();
				}, () => {
					if (DebugNet.CloseAssetVersionUpdate == false && DebugAsset.Use_DownloadAssetBundle)
					{
						GameMessage.CloseDownloadConfirmCancelBox();
						useDNSURL = !useDNSURL;
						RequestAssetVersion();
					}
					else
					{
						GameMessage.CloseDownloadConfirmCancelBox();
						SingletonMonoBehaviour<CoDelegator>.Instance.StartCoroutine(ReDownloadAssetVersion(_assetUrl));
					}
				}, string.Empty);
			}
		}
	}
	
	IEnumerator ReDownloadAssetVersion(string _url)
	{
		// Defers the retry by one frame; the empty version and text make it fetch plain
		// assetversion.txt from the CDN.
		yield return null;
		DownloadAssetVersion(string.Empty, string.Empty, _url);
	}

	private static bool IsJsonObject(string _text)
	{
		try
		{
			// Only a JSON object passes; parse exceptions are caught and return false.
			return JsonMapper.ToObject(_text).IsObject;
		}
		catch (Exception)
		{
			return false;
		}
	}

	void SetRemoteAssetVersionInfo(string _assetversionInfo)
	{
		sAssetVersionTxt = _assetversionInfo;
		// 解析下载来的assetversion.txt
		sRemoteAssetVersionTxtDic.Clear();
		// The dictionary is cleared first, so each call replaces the whole table with what this
		// text yields.
		var dict = D2TableMgr.LoadTableByText("RefAssetVersion", _assetversionInfo, 2, 3);
		RefDataMgr.LoadByTable(sRemoteAssetVersionTxtDic, dict);
		// An empty parse leaves sIsDownloadOK unchanged rather than setting it false.
		if (sRemoteAssetVersionTxtDic.Count > 0)
		{
			sIsDownloadOK = true;
		}
	}

	void HttpDownLoadAssetVersion(string _downloadURL)
	{
		CatDebugger.Log("使用Http下载 assetversion.txt 开始 _downloadURL:" + _downloadURL);
		bool isSuccess = false;
		// The callback only records whether the result was EResult.OK; the file itself is saved to
		// LocalSave's path as "assetversion.txt".
		DownloadAssetBundle.Instance.DownloadAllFile(_downloadURL, LocalSave.GetLocalPath() + "assetversion.txt", (_result) => {
			if (_result == EResult.OK)
			{
				CatDebugger.Log("使用Http下载 assetversion.txt Use_DownloadAssetBundle 下载版本文件成功");
				isSuccess = true;
			}
			else
			{
				CatDebugger.LogError("使用Http下载 assetversion.txt Use_DownloadAssetBundle 下载版本文件失败");
			}
		}, false);
		// 挂起等待线程下载assetversion.txt文件
		DownloadAssetBundle.th1.Join();
		// Reached after Join has waited for DownloadAssetBundle.th1 to finish; isSuccess is then
		// read as the callback left it.
		if (isSuccess)
		{
			// The saved copy is read back and parsed. An empty file counts as a failure and leaves
			// the dictionary as it was.
			string assetVersionInfo = LocalSave.readFile(LocalSave.GetLocalPath() + "assetversion.txt");
			if (string.IsNullOrEmpty(assetVersionInfo) == false)
			{
				SetRemoteAssetVersionInfo(assetVersionInfo);
                CatDebugger.Log(TimeUtil.GetNowTimeString() + " InitRemoteVersionInfo End");
			}
			else
			{
				CatDebugger.LogError("使用Http下载assetversion.txt 成功，但是加载失败！");
			}
		}
		else
		{
			CatDebugger.LogError("使用Http下载assetversion.txt 失败！");
		}
	}

	public string GetRemoteAssetsDownloadCDNURL()
	{
		// Asset_Url is split lazily on the first call after the list was emptied, and empty
		// segments are dropped.
		if (mAssetsDownloadCDNURLList.Count == 0 && string.IsNullOrEmpty(DebugAsset.Asset_Url) == false)
		{
			mAssetsDownloadCDNURLList.Clear();
			mAssetsDownloadCDNURLList.AddRange(
				DebugAsset.Asset_Url.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries));
		}
		string DownloadCDNURL;
		// An index past the end falls back to the first base, and an empty list falls back to a
		// built-in default.
		if (mCurrentCDNURLIndex < mAssetsDownloadCDNURLList.Count)
		{
			DownloadCDNURL = mAssetsDownloadCDNURLList[mCurrentCDNURLIndex];
		}
		else if (mAssetsDownloadCDNURLList.Count > 0)
		{
			DownloadCDNURL = mAssetsDownloadCDNURLList[0];
		}
		else
		{
			DownloadCDNURL = "http://assets.example/assetbundle";
		}
		if (DownloadCDNURL.EndsWith("/") == false)
		{
			DownloadCDNURL += "/";
		}
		// For example, bases "A||B" with index 1 give "B/" plus the platform name and "/".
		return DownloadCDNURL + Unity.GetPlatFormName() + "/";
	}

	private void SetNextCDNURLIndex()
	{
		// Wraps to 0 after the last base and marks that all bases were tried; with an empty list
		// the first call already wraps.
		mCurrentCDNURLIndex++;
		if(mCurrentCDNURLIndex < mAssetsDownloadCDNURLList.Count)
		{
			mIsUsedAllCDNURL = false;
		}
		else
		{
			mIsUsedAllCDNURL = true;
			mCurrentCDNURLIndex = 0;
		}
	}
	#endregion

    /// <summary>
    /// 不使用资源服务器， 没有AssetVersion // 自己打包，直接用本地配置的URL下载AssetVersion
    /// </summary>
    /// <param name="_forRemote">If set to <c>true</c> for remote.</param>
	public IEnumerator ClosePHPAssetVersion(bool _forRemote = false)
	{
		// _forRemote forces the download even when bundle download is off. Otherwise the flag is
		// set directly and no table is loaded.
		if (DebugAsset.Use_DownloadAssetBundle || _forRemote)
		{
			CatDebugger.Log("关闭php，则下载assetVersion.txt地址为：" + DebugNet.TestAssetBundleDownloadUrl);
            /// Load AssetVersion from URL
            DownloadAssetVersion(
                string.Empty,
                string.Empty,
                DebugNet.TestAssetBundleDownloadUrl);
		}
		else
		{
			sIsDownloadOK = true;
		}

		/// Wait Resolve assetversion.txt file
		while (!sIsDownloadOK)
		{
			// DownloadAssetVersion returns only after its attempts have ended. If all of them
			// failed, this loop yields every frame until a retry from the dialog sets
			// sIsDownloadOK.
			yield return null;
		}

        /// Resolve asset_version
        CatDebugger.Log("分析需要解压 和 需要下载的资源列表");
		// Starts the analysis of which resources to unpack and which to download, now that the
		// table is in place.
		CoDelegator.Coroutine(RefAssetVersionMgr.Instance.WaitInit(false));
	}
}
