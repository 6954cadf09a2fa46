/*
 * Fetches a jump-link configuration text over HTTP and turns it into third-party platform
 * settings. BeginGetServerListURL resets the state, picks the URL and starts the
 * RequestJumpURLInfo coroutine on CoDelegator. On success, that coroutine stores the response text
 * and calls UpdateJumpURL, which splits the text into a PHP URL, a PHP IP and a platform ID and
 * writes them into ThirdPlatformConfig. Callers poll IsDone and Error; IsDone turns true only
 * after a full parse.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 与跳转连接相关的请求管理
/// </summary>
public class JumpURLMgr : Singleton<JumpURLMgr>
{
    /// <summary>
    /// 获取一次服务器列表是否完成
    /// </summary>
    private bool isDone;
    private string error;
    /// <summary>
    /// 配置服务器返回的跳转链接数据
    /// </summary>
    private string jumpURLInfo = string.Empty;
    
    public bool IsDone
    {
        get { return isDone; }
    }

    public string JumpURLInfo { get { return jumpURLInfo; } }
    public string Error { get { return error; } }
    /// <summary>
    /// 开始获取跳转的服务器信息
    /// </summary>
    public void BeginGetServerListURL()
    {
        isDone = false;
        error = null;
        // 读取跳转连接配置
        string url = Config.GetConfig().formalJumperURL;
        // The test URL replaces the formal one only when it is non-empty; otherwise the formal
        // config value is kept.
        if (DebugNet.Use_TestJumpURL)
        {
            url = DebugNet.JumpTest_Url;
            if (string.IsNullOrEmpty(url))
            {
                url = Config.GetConfig().formalJumperURL;
            }
        }

        if (string.IsNullOrEmpty(url))
        {
            error = "jumpURL is null or empty!";
        }
        // Next Run Server List Request ,because of CoDelegator
        if (SingletonMonoBehaviour<CoDelegator>.IsValid())
        {
            // Appending the current tick count makes each request URL differ from the previous
            // one.
            string getParam = "?tickcount=" + System.Environment.TickCount.ToString();
            url += getParam;
            CoDelegator.Instance.StartCoroutine(RequestJumpURLInfo(url));
        }
        else
        {
            // Without a valid CoDelegator no request starts, so isDone stays false.
            error = "CoDelegator is null 无法启动协程获取服务器列表";
        }
    }

    /// <summary>
    /// 更新获取到的跳转链接数据
    /// </summary>
    private void UpdateJumpURL()
    {
        string phpURL = string.Empty;
        string phpIP = string.Empty;
        int PlatformID = 0;
        if (string.IsNullOrEmpty(jumpURLInfo))
        {
            error = "跳转信息为空!!!!!!!!!!!!!!!!!!";
            return;
        }
        // Only a single trailing newline is removed.
        if (jumpURLInfo.EndsWith("\n"))
        {
            jumpURLInfo = jumpURLInfo.Substring(0, jumpURLInfo.Length - 1);
        }
        // Example: "a;b||x||7" gives fields ["a;b","x","7"], so phpURL is "a", phpIP is "b" and
        // PlatformID is 7.
        string[] temParameters = jumpURLInfo.Split(new string[] { "||" }, System.StringSplitOptions.RemoveEmptyEntries);

        if (temParameters.Length > 0)
        {
            string[] paremetersEachOne;
            paremetersEachOne = temParameters[0].Split(new string[] { ";" }, System.StringSplitOptions.RemoveEmptyEntries);
            if (paremetersEachOne.Length > 0)
            {
                phpURL = paremetersEachOne[0];
                ThirdPlatformConfig.ThirdPlatform_PHPURL = phpURL;
            }
            if (paremetersEachOne.Length > 1)
            {
                phpIP = paremetersEachOne[1];
                ThirdPlatformConfig.ThirdPlatform_PHPIP = phpIP;
            }
        }
        if (temParameters.Length > 2)
        {
            // int.Parse throws if the third field is not numeric; with fewer than three fields
            // PlatformID stays 0.
            PlatformID = int.Parse(temParameters[2]);
        }

        // 转换支付地址
        // 替换 phpURL
        string reqURL = ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL;
        if (reqURL.LastIndexOf(".com/") > 0)
        {
            ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL = phpURL + reqURL.Substring(
                reqURL.LastIndexOf(".com/") + 4, reqURL.Length - reqURL.LastIndexOf(".com/") - 4);
        }

        // 替换 phpIP
        string reqIP = ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPIP;
        if (reqIP.LastIndexOf(".com/") > 0)
        {
            ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPIP = phpIP + reqIP.Substring(
                reqIP.LastIndexOf(".com/") + 4, reqIP.Length - reqIP.LastIndexOf(".com/") - 4);
        }


        ThirdPlatformConfig.ThirdPlatform_PlatformID = PlatformID;

        // The full response text, passed through StringUtil.StringBuild with ";_;_;", goes to
        // ThirdPlatformManager.
        Singleton<ThirdPlatformManager>.Instance.getSDKConfig(
            StringUtil.StringBuild(11, ";_;_;", jumpURLInfo));
        isDone = true;
        error = null;
    }

    /// <summary>
    /// 请求获取跳转的链接
    /// </summary>
    private IEnumerator RequestJumpURLInfo(string _url)
    {
        string url = _url;
        using (WWW hw = new WWW(url))
        {
            yield return hw;
            // error is null on success; on failure isDone stays false and the old jumpURLInfo is
            // kept.
            error = hw.error;
            if (hw.error != null)
            {
                Logger.Warning("RequestJumpURL Error:{0}", hw.error);
            }
            else
            {
                jumpURLInfo = hw.text;
                UpdateJumpURL();
            }
        }
    }
}
