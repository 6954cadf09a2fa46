/*
 * Queues asset downloads and runs them as coroutines on one component; the file also holds a set
 * of binary message bodies and a vertical drag detector. Callers go through AddDownloadInSeconds,
 * which merges requests by short URL into processingDownloads and appends new ones to
 * pendingDownloads. Update starts queued entries while downloadThreads is below maxDownloads,
 * choosing between the WWW path and the HTTP path. A failure puts its entry back in the queue
 * until its retries run out, and each ending path removes the entry and frees its slot. Each
 * message body reports its byte Size, then writes and reads its fields in one fixed order through
 * ProtoBodyStream.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

#region WWWDownloadUtilty

public class WWWDownloadUtilty : MonoBehaviour
{
    public static readonly string VERSION_FLAG = "ABVER_";
    /// <summary>
    /// Given back to callers as a record of the arguments they passed. It holds no link to the live
    /// DownloadInfo, so changing it affects no download.
    /// </summary>
    public class DownloadID
    {
        public string shortURL = string.Empty;
        public string url = string.Empty;
        public System.Action<WWW, EResult> onComplete;
        public System.Action<float> onProgressUpdate;
        public int version;

        public DownloadID(string _shortURL, string _url,
            System.Action<WWW, EResult> _completeCallback,
            System.Action<float> _progressCallback,
            int _version = 0)
        {
            shortURL = _shortURL;
            url = _url;
            onComplete = _completeCallback;
            onProgressUpdate = _progressCallback;
            version = _version;

        }
    }

    /// <summary>
    /// Live state of one download, shared by the queue, the dictionary and whichever coroutine is
    /// running it. Callbacks from merged requests are combined into its delegates.
    /// </summary>
    public class DownloadInfo
    {
        public string shortURL = string.Empty;
        public string url = string.Empty;
        public string loadUrl = string.Empty;
        /// <summary>
        /// Zero or less means Download never times out. A positive value is a limit in seconds of
        /// polling.
        /// </summary>
        public float timeout = -1f;
        public System.Action<WWW, EResult> onComplete;
        public System.Action<float> onProgressUpdate;
        public int version;
        /// <summary>
        /// Failures allowed before the final Failed result. DownloadFailed counts it down from 3,
        /// so one entry gets up to four attempts.
        /// </summary>
        public int retry = 3;
        public bool wwwFail = false;//表示是否使用www.load加载失败
        public string recordUrl = string.Empty;//用来记录url,www.load和http加载使用
        public DownloadInfo(string _shortURL, string _url, string _loadUrl, float _timeout,
            System.Action<WWW, EResult> _completeCallback,
            System.Action<float> _progressCallback,
            int _version = 0)
        {
            shortURL = _shortURL;
            url = _url;
            loadUrl = _loadUrl;
            timeout = _timeout;
            onComplete = _completeCallback;
            onProgressUpdate = _progressCallback;
            version = _version;
            recordUrl = _url;
        }

        /// <summary>
        /// Restores url to the constructor value. DownloadWithHttp calls it before each HTTP
        /// attempt.
        /// </summary>
        public void ResetUrl()
        {
            url = recordUrl;
        }
    }

    private static WWWDownloadUtilty _instance;
    public static bool initialized = false;
    public static bool quitting = false;
    /// <summary>
    /// Coroutines currently holding a slot. Each start raises it, and each ending path (success,
    /// failure, retry, timeout, cancel) lowers it once. Update and WaitStopAll read it.
    /// </summary>
    protected int downloadThreads = 0;

    /// <summary>
    /// Keyed by short URL. It holds both queued and running entries, so a second request for the
    /// same short URL is merged into the first instead of starting again. An entry leaves only when
    /// its download ends for good.
    /// </summary>
    protected Dictionary<string, DownloadInfo> processingDownloads = new Dictionary<string, DownloadInfo>();
    protected List<DownloadInfo> pendingDownloads = new List<DownloadInfo>();
    public int maxDownloads = 10;//default is 10

    #region instance
    public static WWWDownloadUtilty Instance
    {
        get
        {
            if (null == _instance)
            {
                // On first access the component is attached to the Launch singleton's object and
                // then marked initialized.
                _instance = UGUITool.AddMissingComponent<WWWDownloadUtilty>(SingletonMonoBehaviour<Launch>.Instance);
                _instance.Init();
            }
            return _instance;
        }
    }

    void Awake()
    {
        // Claims the instance however the component was added.
        _instance = this;
    }
    #endregion instance

    public bool Init()
    {
        if (initialized)
            return true;

        initialized = true;
        return true;
    }

    void Update()
    {
        if (pendingDownloads.Count > 0)
        {
            // Free slots: with maxDownloads 10 and 7 running, at most 3 queued entries start in
            // this call. StartCoroutine runs each coroutine up to its first yield, so
            // downloadThreads is already raised before the next count is taken.
            int canUse = maxDownloads - downloadThreads;
            for (int i = 0; i < canUse; i++)
            {
                if (pendingDownloads.Count > 0)
                {
                    DownloadInfo dinfo = pendingDownloads[0];
                    pendingDownloads.RemoveAt(0);
                    // wwwFail is set after the second failure. Entries whose url begins with the
                    // install asset path keep using WWW, and all others switch to the HTTP path.
                    if (dinfo.wwwFail)
                    {
                        if (dinfo.url.StartsWith(RefAssetVersionMgr.GetInstallAssetPath()))
                        {
                            CatDebugger.Log("本地www下载失败了，仍然使用www尝试");
                            StartCoroutine(Download(dinfo));
                        }
                        else
                        {
                            CatDebugger.Log("远程下载失败了，仍然使用http尝试");
                            StartCoroutine(DownloadWithHttp(dinfo));
                        }
                    }
                    else
                    {
                        StartCoroutine(Download(dinfo));
                    }
                }
            }
        }
    }

    void OnDestroy()
    {
        // Running downloads stop here without their callbacks being invoked.
        StopAllCoroutines();
        CancelInvoke();
    }
    /// <summary>
    /// Fetches the file through DownloadAssetBundle straight to disk. Its callback only sets two
    /// flags, which this coroutine polls once per frame.
    /// </summary>
    IEnumerator DownloadWithHttp(DownloadInfo _info)
    {
        if (quitting)     // Don't start if the application is quitting
            yield break;

        bool isDownLoadFinish = false;
        bool isSuccess = false;
        _info.ResetUrl();
        downloadThreads++;
        CatDebugger.Log("http Download Start :" + _info.url + "/version:" + _info.version);
        string saveLocalPath = _info.loadUrl;
        // In 7z mode a .7z file is saved under LocalSave's path by short URL, then decompressed
        // into loadUrl after success. Other files go straight to loadUrl.
        if (DebugAsset.CompressAsset_7z)
        {
            if (_info.shortURL.EndsWith(".7z"))
            {
                saveLocalPath = LocalSave.GetLocalPath() + _info.shortURL;
            }
        }
        Singleton<DownloadAssetBundle>.Instance.DownloadAllFile(_info.url,  saveLocalPath , delegate(EResult _result)
        {
            if (EResult.Success == _result)
            {
                CatDebugger.Log(string.Format("使用Http下载 {0} 成功",_info.shortURL));
                isSuccess = true;
            }
            else
            {
                CatDebugger.LogError(string.Format("使用Http下载 {0} 失败",_info.shortURL));
            }
            isDownLoadFinish = true;
        } , true);
        while (!isDownLoadFinish)
        {
            if(_info.onProgressUpdate != null)
            {                
                // Progress is halved, so this path reports values from 0 to 0.5.
                _info.onProgressUpdate(Singleton<DownloadAssetBundle>.Instance.progress / 2);
            }
            yield return null;
        }

        if (!isSuccess)
        {
            //都失败了
            CatDebugger.Log("http Failed Done" + _info.url);
            // No WWW exists here, so DownloadFailed logs an empty error. It also frees this slot
            // or re-queues the entry.
            DownloadFailed(_info, null);
            yield break;
        }

        processingDownloads.Remove(_info.shortURL);
        downloadThreads--;

        if (DebugAsset.CompressAsset_7z)
        {
            if(_info.shortURL.EndsWith(".7z"))
                Singleton<DecompressAssetBundle>.Instance.ProcessDecompress(LocalSave.GetLocalPath() + _info.shortURL , _info.loadUrl , true);
        }

        if (_info.onComplete != null)
        {
            _info.onComplete(null, EResult.Success);
        }
    }

    /// <summary>
    /// Runs one WWW request and polls it each frame for errors, cancellation, progress and timeout.
    /// Afterwards it saves the bytes where needed and reports success.
    /// </summary>
    IEnumerator Download(DownloadInfo _info)
    {
        if (quitting)     // Don't start if the application is quitting
            yield break;
 
        WWW www ;
        // Versioned bundles go through Unity's cache, keyed by url and version. .bank and .ini
        // files, and version 0, use a plain request.
        if (_info.version > 0 && !_info.shortURL.EndsWith(".bank") && !_info.shortURL.EndsWith(".ini"))
        {
            www = WWW.LoadFromCacheOrDownload(_info.url, _info.version);
        }
        else
            www = new WWW(_info.url);

        downloadThreads++;

        float _timer = 0;
        CatDebugger.Log("Download Start :" + _info.url);
        while (!www.isDone)
        {
            if (www.error != null)
            {
                CatDebugger.Log("Failed not Done" + _info.url);
                DownloadFailed(_info, www);
                www = null;
                yield break;
            }

            // A null onComplete means CancelDownload cleared it. The request then gets up to about
            // five seconds at low priority. The wait ends early once progress passes 10% or a new
            // caller adds a callback. Afterwards the download is cancelled unless a callback is
            // present.
            if (_info.onComplete == null)
            {
                //五秒钟如果进度小于10%，则认为取消下载
                www.threadPriority = ThreadPriority.Low;
                for (float _time = 0; _time <= 5f; _time += Time.deltaTime)
                {
                    if (www.progress > 0.1f )
                        break;
                    if (_info.onComplete != null )
                        break;

                    yield return null;
                }
            }
            if (_info.onComplete == null)
            {
                DownloadCancelled(_info, www);
                www = null;
                yield break;
            }
            if (_info.onProgressUpdate != null)
            {               
                // After wwwFail, progress is mapped into 0.5 to 1: 40% reports 0.7. Otherwise the
                // raw progress is passed.
                _info.onProgressUpdate(_info.wwwFail ? (0.5f + www.progress / 2.0f) : www.progress);
            }

            yield return null;
            _timer += Time.deltaTime;

            // Timeouts are active only when positive; AddDownload passes -1. After the limit, a
            // request at or below 10% progress gets one more 5-second wait at low priority, and
            // then TimeOut is reported.
            if (_info.timeout > 0 && _timer >= _info.timeout)
            {
                www.threadPriority = ThreadPriority.Low;
                if (www.progress <= 0.1f)
                {
                    yield return new WaitForSeconds(5f);
                }
                DownloadTimeout(_info, www);
                www = null;
                yield break;
            }
        }

        yield return www;
        if (www.error != null)
        {
            CatDebugger.Log("Failed Done"+_info.url);
            DownloadFailed(_info, www);
            www = null;
            yield break;
        }
        // Without 7z mode only .bank and .ini files are written here. Other bundles reach the
        // onComplete handlers through the WWW object.
        if (!DebugAsset.CompressAsset_7z)
        {
            if (_info.onProgressUpdate != null)
            {
                _info.onProgressUpdate(_info.wwwFail ? (0.5f + www.progress / 2.0f) : www.progress);
            }

            yield return null;

            if (_info.shortURL.EndsWith(".bank") || _info.shortURL.EndsWith(".ini"))
            {
                AssetBundleMgr.SaveBankToLocal(_info.shortURL, www);
            }
        }
        else
        {
            if (_info.onProgressUpdate != null)
            {
                // Scaled by 0.99, so this path reports just under full progress before saving.
                _info.onProgressUpdate(www.progress*0.99f);
            }
            yield return null;
            AssetBundleMgr.SaveAssetBundleToLocal(_info.shortURL, www);
        }
        yield return null;
        // The slot and the dictionary entry are released before the callbacks run. A handler that
        // requests the same short URL therefore starts a fresh download instead of merging into
        // this one.
        processingDownloads.Remove(_info.shortURL);
        downloadThreads--;

        if (_info.onComplete != null)
        {
            _info.onComplete(www, EResult.Success);
        }
    }



    /// <summary>
    /// Reports TimeOut at once with no retry, unlike DownloadFailed, then frees the slot and the
    /// request.
    /// </summary>
    protected void DownloadTimeout(DownloadInfo _info, WWW _www)
    {
        CatDebugger.LogError("Failed to download " + _info.url + ", Time Out.");
        if (_info.onComplete != null)
        {
            _info.onComplete(null, EResult.TimeOut);
        }
        processingDownloads.Remove(_info.shortURL);
        downloadThreads--;
        ReleaseWWW(_www);
    }

    /// <summary>
    /// Re-queues the entry while retries remain. With retry starting at 3 the counts go 2, 1, 0,
    /// and wwwFail turns true when the count reaches 1. Attempts one and two use WWW; three and
    /// four use the path Update picks. The entry stays in processingDownloads during retries, so
    /// new requests still merge into it.
    /// </summary>
    protected void DownloadFailed(DownloadInfo _info, WWW  _www)
    {
        string error = _www != null ? _www.error : string.Empty;
        if (_info.retry > 0)
        {
            _info.retry--;
            if(!_info.wwwFail)
                _info.wwwFail = _info.retry <= 1;

            this.pendingDownloads.Add(_info);
            downloadThreads--;
            CatDebugger.LogError("Failed to download retry: " + _info.url + ", " + error);
            ReleaseWWW(_www);
            return;
        }
        CatDebugger.LogError("Failed to download " + _info.url + ", " + error);
        if (_info.onComplete != null)
        {
            _info.onComplete(null, EResult.Failed);
        }
        processingDownloads.Remove(_info.shortURL);
        downloadThreads--;
        ReleaseWWW(_www);
    }

    /// <summary>
    /// Ends with no callback. Download reaches this only when every callback has been cleared.
    /// </summary>
    protected void DownloadCancelled(DownloadInfo _info, WWW _www)
    {
        processingDownloads.Remove(_info.shortURL);
        downloadThreads--;
        ReleaseWWW(_www);
    }

    public bool IsIdle()
    {
        // Entries waiting for a retry sit in both collections, so they keep this false.
        return pendingDownloads.Count == 0 && processingDownloads.Count == 0;
    }

    /// <summary>
    /// Passes -1, so a new entry made here has no timeout.
    /// </summary>
    public DownloadID AddDownload(string _shortURL, string _url, string _loadUrl, System.Action<WWW, EResult> _onComplete, System.Action<float> _onProgressUpdate = null, int _version = 0)
    {
        return AddDownloadInSeconds(_shortURL, _url, _loadUrl, -1, _onComplete, _onProgressUpdate, _version);
    }

    //check the coroutine by your own.
    public IEnumerator AddDownloadAndWait(string _shortURL, string _url, string _loadUrl, System.Action<WWW, EResult> _onComplete, System.Action<float> _onProgressUpdate = null, int _version = 0, float _timeout = 0, float _interval = 0f)
    {
        // _finished is set by the wrapped callback. The loop polls every frame, or every _interval
        // seconds when that is positive. The default _timeout of 0 means no timeout.
        bool _finished = false;
        AddDownloadInSeconds(_shortURL, _url, _loadUrl, _timeout
            , delegate(WWW _result1, EResult _result2)
            {
                _onComplete(_result1, _result2);
                _finished = true;
            }, _onProgressUpdate, _version
        );
        while (!_finished)
        {
            if (_interval <= 0f)
                yield return null;
            else
                yield return new WaitForSeconds(_interval);
        }
    }

    public DownloadID AddDownloadInSeconds(string _shortURL, string _url, string _loadUrl, float _timeout, System.Action<WWW, EResult> _onComplete, System.Action<float> _onProgressUpdate = null, int _version = 0)
    {
        if (_onComplete == null)
        {
            CatDebugger.LogError("The _onComplete can not be null");
            return null;
        }
        DownloadInfo _info;
        // A duplicate short URL joins the existing entry. A positive existing timeout is replaced
        // by a longer one or by no timeout: existing 10 with new 20 becomes 20, and with new -1 it
        // becomes -1. An entry with no timeout keeps none.
        if (processingDownloads.TryGetValue(_shortURL, out _info))
        {
            if (_info.timeout > 0)
            {
                if (_timeout <= 0 || _info.timeout < _timeout)
                    _info.timeout = _timeout;
            }
            _info.onComplete += _onComplete;
            if (_onProgressUpdate != null)
                _info.onProgressUpdate += _onProgressUpdate;

            // The returned DownloadID carries this caller's arguments, not the merged state.
            return new DownloadID(_shortURL, _url, _onComplete, _onProgressUpdate, _version);
        }
        _info = new DownloadInfo(_shortURL, _url, _loadUrl, _timeout, _onComplete, _onProgressUpdate, _version);
        processingDownloads[_shortURL] = _info;
        pendingDownloads.Add(_info);
        // Calling Update directly starts the download in this frame if a slot is free.
        Update();
        return new DownloadID(_shortURL, _url, _onComplete, _onProgressUpdate, _version);
    }

    /// <summary>
    /// Clears the callbacks of every entry, so each running WWW download cancels itself on a later
    /// poll, after about five seconds at most. The method then waits until no slot is held.
    /// </summary>
    public IEnumerator WaitStopAll()
    {
        foreach (WWWDownloadUtilty.DownloadInfo info in processingDownloads.Values)
        {
            CancelDownload(info);
        }

        while (downloadThreads > 0)
            yield return null;
    }
    public void CancelDownload(DownloadInfo info)
    {
        info.onComplete = null;
        info.onProgressUpdate = null;
    }

    /// <summary>
    /// Unloads any asset bundle the request holds, passing unload on to AssetBundle.Unload (true
    /// also destroys objects loaded from it), then disposes the request. Exceptions from the bundle
    /// access are swallowed, so Dispose still runs.
    /// </summary>
    public static void ReleaseWWW(WWW www , bool unload = false)
    {
        if(null != www)
        {
            try
            {
                if(www.assetBundle != null)
                    www.assetBundle.Unload(unload);
            }
            catch(Exception)
            {
            }
            www.Dispose();
            www = null;
        }
    }
}
#endregion WWWDownloadUtilty
namespace NetClient
{
/// <summary>
/// Request body holding one 2-byte boss id. Size is the fixed 2 bytes, and Unpack returns false
/// when the stream ends early.
/// </summary>
public class BossGetScoreRewards:IProtoBody
{
    public ushort _boss_id;
    public BossGetScoreRewards()
    {
    }
    internal override int Size
    {
        get
        {
            int size = 0;
            size += 2;
            return size;
        }
    }
    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt16(_boss_id);
    }
    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _boss_id = ps.ReadUInt16();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}

}
namespace NetClient
{
/// <summary>
/// Item list body: a 2-byte count, then each OtherItem2 in order. Size is 2 plus the sum of the
/// item sizes. The count is cast to ushort, so only lists of up to 65535 items round-trip.
/// </summary>
public class BossGetScoreRewardsOk:IProtoBody
{
    public List<OtherItem2> _gain_items = new List<OtherItem2>();
    public BossGetScoreRewardsOk()
    {
    }
    internal override int Size
    {
        get
        {
            int size = 0;
            for (int i = 0; i < _gain_items.Count; i++)
            {
                size += _gain_items[i].Size;
            }
            size += 2;
            return size;
        }
    }
    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt16((ushort)(_gain_items.Count));
        for (int i = 0; i < _gain_items.Count; i++)
        {
            _gain_items[i].Pack(ps);
        }
    }
    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            // Items are appended to the existing list, so unpacking into a reused object keeps the
            // earlier items. A failed item stops the read with false and leaves the list partly
            // filled.
            ushort _gain_items_cnt = ps.ReadUInt16();
            for (int i = 0; i < _gain_items_cnt; i++)
            {
                OtherItem2 _gain_items__ = new OtherItem2();
                if (!_gain_items__.Unpack(ps))
                    return false;
                _gain_items.Add(_gain_items__);
            }
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}

}
namespace NetClient
{
/// <summary>
/// Fields are written and read in the same order: 4-byte id, 2-byte level, name, then two single
/// bytes.
/// </summary>
public class BossInvitee:IProtoBody
{
    public uint _player_id;
    public ushort _level;
    public string _name;
    public byte _assist_times_left;
    public byte _relation;
    public BossInvitee()
    {
    }
    internal override int Size
    {
        get
        {
            int size = 0;
            if (_name != null)
            {
                size += System.Text.Encoding.UTF8.GetByteCount(_name);
            }
            // The fixed fields add up to 8 bytes, and the ninth is counted with the name on top of
            // its UTF-8 byte count. Name "abc" gives 3 + 9 = 12, and a null name adds nothing
            // beyond the 9.
            size += 9;
            return size;
        }
    }
    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt32(_player_id);
        ps.WriteUInt16(_level);
        ps.WriteUtf8StringZ(_name);
        ps.WriteByte(_assist_times_left);
        ps.WriteByte(_relation);
    }
    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _player_id = ps.ReadUInt32();
            _level = ps.ReadUInt16();
            _name = ps.ReadUtf8StringZ();
            _assist_times_left = ps.ReadByte();
            _relation = ps.ReadByte();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}

}
namespace NetClient
{
/// <summary>
/// Notify body holding one 2-byte flag value.
/// </summary>
public class BossListRedPointNotify:IProtoBody
{
    public ushort _boss_rank_flag;
    public BossListRedPointNotify()
    {
    }
    internal override int Size
    {
        get
        {
            int size = 0;
            size += 2;
            return size;
        }
    }
    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt16(_boss_rank_flag);
    }
    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _boss_rank_flag = ps.ReadUInt16();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}

}
namespace NetClient
{
/// <summary>
/// Empty body: zero bytes, nothing is written, and Unpack always succeeds.
/// </summary>
public class BossQueryInviteeList:IProtoBody
{
    public BossQueryInviteeList()
    {
    }
    internal override int Size
    {
        get
        {
            return 0;
        }
    }
    internal override void Pack(ProtoBodyStream ps)
    {
    }
    internal override bool Unpack(ProtoBodyStream ps)
    {
        return true;
    }
}

}
namespace NetClient
{
/// <summary>
/// Same count-prefixed layout as BossGetScoreRewardsOk, but its BossInvitee entries each have a
/// variable size.
/// </summary>
public class BossQueryInviteeListOk:IProtoBody
{
    public List<BossInvitee> _invitees = new List<BossInvitee>();
    public BossQueryInviteeListOk()
    {
    }
    internal override int Size
    {
        get
        {
            int size = 0;
            for (int i = 0; i < _invitees.Count; i++)
            {
                size += _invitees[i].Size;
            }
            size += 2;
            return size;
        }
    }
    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt16((ushort)(_invitees.Count));
        for (int i = 0; i < _invitees.Count; i++)
        {
            _invitees[i].Pack(ps);
        }
    }
    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            ushort _invitees_cnt = ps.ReadUInt16();
            for (int i = 0; i < _invitees_cnt; i++)
            {
                BossInvitee _invitees__ = new BossInvitee();
                if (!_invitees__.Unpack(ps))
                    return false;
                _invitees.Add(_invitees__);
            }
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}

}
namespace NetClient
{
public class BossRank:IProtoBody
{
    public string _name;
    public ushort _level;
    public ushort _score;
    public ushort _icon;
    public BossRank()
    {
    }
    internal override int Size
    {
        get
        {
            int size = 0;
            if (_name != null)
            {
                size += System.Text.Encoding.UTF8.GetByteCount(_name);
            }
            // 6 bytes for the three ushort fields, plus one more counted with the name.
            size += 7;
            return size;
        }
    }
    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUtf8StringZ(_name);
        ps.WriteUInt16(_level);
        ps.WriteUInt16(_score);
        ps.WriteUInt16(_icon);
    }
    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _name = ps.ReadUtf8StringZ();
            _level = ps.ReadUInt16();
            _score = ps.ReadUInt16();
            _icon = ps.ReadUInt16();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}

}
namespace NetClient
{
/// <summary>
/// Same empty layout as BossQueryInviteeList.
/// </summary>
public class BossRefreshBestRewards:IProtoBody
{
    public BossRefreshBestRewards()
    {
    }
    internal override int Size
    {
        get
        {
            return 0;
        }
    }
    internal override void Pack(ProtoBodyStream ps)
    {
    }
    internal override bool Unpack(ProtoBodyStream ps)
    {
        return true;
    }
}

}
namespace NetClient
{
/// <summary>
/// Same empty layout as BossQueryInviteeList.
/// </summary>
public class BossRefreshRewards:IProtoBody
{
    public BossRefreshRewards()
    {
    }
    internal override int Size
    {
        get
        {
            return 0;
        }
    }
    internal override void Pack(ProtoBodyStream ps)
    {
    }
    internal override bool Unpack(ProtoBodyStream ps)
    {
        return true;
    }
}

}
namespace NetClient
{
/// <summary>
/// One byte holding the quality value.
/// </summary>
public class BossRefreshRewardsNotify:IProtoBody
{
    public byte _quality;
    public BossRefreshRewardsNotify()
    {
    }
    internal override int Size
    {
        get
        {
            int size = 0;
            size += 1;
            return size;
        }
    }
    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteByte(_quality);
    }
    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _quality = ps.ReadByte();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}

}
namespace NetClient
{
public class BossRefreshRewardsOk:IProtoBody
{
    public uint _refresh_cost;
    public byte _quality;
    public BossRefreshRewardsOk()
    {
    }
    internal override int Size
    {
        get
        {
            int size = 0;
            // 4-byte cost plus 1-byte quality, written in that order.
            size += 5;
            return size;
        }
    }
    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt32(_refresh_cost);
        ps.WriteByte(_quality);
    }
    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _refresh_cost = ps.ReadUInt32();
            _quality = ps.ReadByte();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}

}
namespace NetClient
{
/// <summary>
/// One 4-byte cost value.
/// </summary>
public class BossUpdateSummonCostNotify:IProtoBody
{
    public uint _next_time_cost;
    public BossUpdateSummonCostNotify()
    {
    }
    internal override int Size
    {
        get
        {
            int size = 0;
            size += 4;
            return size;
        }
    }
    internal override void Pack(ProtoBodyStream ps)
    {
        ps.WriteUInt32(_next_time_cost);
    }
    internal override bool Unpack(ProtoBodyStream ps)
    {
        try
        {
            _next_time_cost = ps.ReadUInt32();
        }
        catch (ProtoBodyStream.EosException)
        {
            return false;
        }
        return true;
    }
}

}
/// <summary>
/// Turns a vertical drag across this RectTransform into one up or down callback, then ignores drags
/// for a set time.
/// </summary>
public class UGCCardSettingRollProcessor : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{ 
    private Action moveUpAction = null;
    private Action moveDownAction = null;
	//移动距离进度条件
	[SerializeField]
    private float m_Sensitiveness;

	/// <summary>
	/// Time.time before which every drag event is ignored. It is set only after a callback fires.
	/// </summary>
	private float interactableTime = 0;
	/// <summary>
	/// Lockout length added to Time.time after each triggered move. A change takes effect on the
	/// next triggered move.
	/// </summary>
	private float forbidTime = 0;//禁止上下拖动的时间

    public RectTransform mRectTransform
    {
        get { return transform as RectTransform; }
    }
    
	//起点距离
    private Vector2 startMousePosition = Vector2.zero;
	//终点距离
    private Vector2 endMousePosition = Vector2.zero;

    /// <summary>
    /// 注册滚动操作
    /// </summary>
    /// <param name="_callBack"></param>
    public void RegMoveUpAction(Action _callBack)
    {
        moveUpAction = _callBack;
    }
    /// <summary>
    /// 注册滚动操作
    /// </summary>
    /// <param name="_callBack"></param>
    public void RegMoveDownAction(Action _callBack)
    {
        moveDownAction = _callBack;
    }

    public void UnRegAction()
    {
        moveDownAction = null;
        moveUpAction = null;
    }
    public void SetUnInteractable(float _time)
    {
        forbidTime = _time;
    }

    //拖拽开始纪录起点
    public void OnBeginDrag(PointerEventData eventData)
    {
		if (eventData.button != PointerEventData.InputButton.Left || Time.time < interactableTime)
            return;

		// Both points are measured in the rect's local space, using the camera of the press.
		if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(mRectTransform, eventData.position, eventData.pressEventCamera, out  startMousePosition))
			return;
    }

    //拖拽结束纪录终点，根据起点和终点的距离判断拖拽方向
    public void OnEndDrag(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left || Time.time < interactableTime)
            return;

		if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(mRectTransform, eventData.position, eventData.pressEventCamera, out  endMousePosition))
			return;

		// Only the y difference is used. With start y 10, end y 80 and sensitivity 50, the
		// difference is 70, which calls moveUpAction. Horizontal movement is ignored.
		Vector2 dragDelta = endMousePosition - startMousePosition;

		float fratio = dragDelta.y;

		if (Mathf.Abs(fratio) > m_Sensitiveness)
		{
            if (fratio > 0)
            {
                if (moveUpAction != null)
                {
                    moveUpAction();
                    // The lockout starts only when a callback actually ran.
                    interactableTime = Time.time + forbidTime;
                }
            }
            else
            {
                if (moveDownAction != null)
                {
                    moveDownAction();
                    interactableTime = Time.time + forbidTime;
                }
            }
		}
    }

    /// <summary>
    /// Unity's event system delivers begin and end drag only to objects that also handle drag, so
    /// this handler must stay.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left || Time.time < interactableTime)
            return;
    }
}
