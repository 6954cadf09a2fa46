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
    /// How far the last DownloadAllFile is (0 to 1; 1 once done), from the bytes read against the
    /// reply's length.
    /// </summary>
    public volatile float progress;

    /// <summary>
    /// Fetches _url into _path on th1; _onComplete gets EResult.OK or EResult.Failed on that
    /// thread. _isBackground marks the thread as one that does not keep the process alive.
    /// </summary>
    public void DownloadAllFile(string _url, string _path, Action<EResult> _onComplete, bool _isBackground)
    {
        progress = 0f;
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
                    long length = response.ContentLength;
                    long read = 0;
                    byte[] buffer = new byte[81920];
                    int n;
                    while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        file.Write(buffer, 0, n);
                        read += n;
                        if (length > 0)
                        {
                            progress = Math.Min(1f, read / (float)length);
                        }
                    }
                }
                progress = 1f;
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
