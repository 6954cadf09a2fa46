using System;
using System.IO;
using System.Net;
using System.Threading;

/// <summary>
/// Downloads a file on its own thread (th1), for callers that wait for it with th1.Join()
/// (AssetVersionMgr and assetversion.txt).
/// </summary>
public class DownloadAssetBundle : Singleton<DownloadAssetBundle>
{
    /// <summary>
    /// The thread of the last DownloadAllFile.
    /// </summary>
    public static Thread th1;

    /// <summary>
    /// Fetches _url into _path on th1; _onComplete gets EResult.OK or EResult.Failed on that
    /// thread. _isBackground marks the thread as one that does not keep the process alive.
    /// </summary>
    public void DownloadAllFile(string _url, string _path, Action<EResult> _onComplete, bool _isBackground)
    {
        th1 = new Thread(() =>
        {
            EResult result = EResult.Failed;
            try
            {
                string directory = Path.GetDirectoryName(_path);
                if (!string.IsNullOrEmpty(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_url);
                request.Method = "GET";
                request.Timeout = 10000;
                request.ReadWriteTimeout = 10000;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                using (FileStream file = new FileStream(_path, FileMode.Create, FileAccess.Write))
                {
                    stream.CopyTo(file);
                }
                result = EResult.OK;
            }
            catch (Exception e)
            {
                CatDebugger.LogWarning(string.Format("DownloadAssetBundle 下载失败 {0} : {1}", _url, e.Message));
            }
            if (_onComplete != null)
            {
                _onComplete(result);
            }
        });
        th1.IsBackground = _isBackground;
        th1.Start();
    }
}
