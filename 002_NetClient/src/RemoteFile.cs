using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Threading;

/// <summary>
/// Downloads one file over HTTP to a local path (DownloadAssetBundleMgr keeps a pool of these).
/// The transfer runs on the thread pool; DownloadRemoteFile yields each frame until it is done.
/// The static counters give the number of running downloads and the speed since gStartTickcount.
/// </summary>
public class RemoteFile
{
    /// <summary>
    /// Connections allowed to one host at a time.
    /// </summary>
    public const int MaxConnectLimit = 8;
    /// <summary>
    /// Environment.TickCount when the current batch of downloads started; 0 before any.
    /// </summary>
    public static int gStartTickcount = 0;

    private static int s_downloadIsRunningCount = 0;
    private static long s_downloadedBytes = 0;

    public static int DownloadIsRunningCount
    {
        get { return s_downloadIsRunningCount; }
    }

    /// <summary>
    /// Bytes per second since gStartTickcount, as "12.3KB/s" or "1.2MB/s".
    /// </summary>
    public static string DownloadSpeed
    {
        get
        {
            double seconds = Math.Max(1, Environment.TickCount - gStartTickcount) / 1000.0;
            double speed = Interlocked.Read(ref s_downloadedBytes) / seconds;
            if (speed >= 1024 * 1024)
            {
                return string.Format("{0:F1}MB/s", speed / (1024 * 1024));
            }
            return string.Format("{0:F1}KB/s", speed / 1024);
        }
    }

    private volatile bool b_done;
    private volatile bool b_haveError;

    public bool Done
    {
        get { return b_done; }
    }

    public bool HaveError
    {
        get { return b_haveError; }
    }

    public void Reset()
    {
        b_done = false;
        b_haveError = false;
    }

    /// <summary>
    /// Fetches _url into _path (through a temporary file, so a broken transfer leaves no partial
    /// file under _path).
    /// </summary>
    public IEnumerator DownloadRemoteFile(string _url, string _path)
    {
        Reset();
        Interlocked.Increment(ref s_downloadIsRunningCount);
        ThreadPool.QueueUserWorkItem(delegate(object _state)
        {
            Download(_url, _path);
        });
        while (!b_done)
        {
            yield return null;
        }
    }

    private void Download(string _url, string _path)
    {
        string tempPath = _path + ".download";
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
            using (FileStream file = new FileStream(tempPath, FileMode.Create, FileAccess.Write))
            {
                byte[] buffer = new byte[16 * 1024];
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    file.Write(buffer, 0, read);
                    Interlocked.Add(ref s_downloadedBytes, read);
                }
            }
            if (File.Exists(_path))
            {
                File.Delete(_path);
            }
            File.Move(tempPath, _path);
        }
        catch (Exception e)
        {
            b_haveError = true;
            CatDebugger.LogWarning(string.Format("RemoteFile 下载失败 {0} : {1}", _url, e.Message));
            if (File.Exists(tempPath))
            {
                File.Delete(tempPath);
            }
        }
        finally
        {
            Interlocked.Decrement(ref s_downloadIsRunningCount);
            b_done = true;
        }
    }
}
