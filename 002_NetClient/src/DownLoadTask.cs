/*
 * One DownLoadTask loads the asset entries that RefAssetVersionMgr.FilterToPriority returns for
 * its priority. DownloadAndLoad sorts them into download, uncompress and preload lists. It then
 * chains Download, Uncompress and Load through their completion callbacks, each stage running as a
 * CoDelegator coroutine. curTaskNum and taskTotal are shared across the three stages and feed the
 * LoadResource window message. Any failure goes to On_Failed, which restarts DownloadAndLoad
 * unless Stop has set isQuiting. The load stage ends with CheckProrityUpdate, which reports the
 * priority through OnProrityComplete once every required bundle is present.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class DownLoadTask
{
    /// <summary>
    /// These hooks get logging delegates in the constructor only when UIWindowController exists and
    /// showProcess is true; otherwise they stay null, so each call site checks for null first.
    /// </summary>
    public Action<int, EventDelegate.Callback> OnConfirmDownload;
    public Action<int, int, float> OnProcessLoad;
    public Action<int, int, float> OnProcessUncompress;
    public Action<int, int, float, float> OnProcessDownload;

    /// <summary>
    /// Invoked without a null check from CheckProrityUpdate, so the constructor argument must be
    /// non-null.
    /// </summary>
    Action<int> OnProrityComplete;
    /// <summary>
    /// All three lists are cleared and refilled on each DownloadAndLoad run, including retries.
    /// </summary>
    List<RefAssetVersion> toDownLoads = new List<RefAssetVersion>();
    List<RefAssetVersion> toInstalls = new List<RefAssetVersion>();
    List<RefAssetVersion> toLoads = new List<RefAssetVersion>();

    /// <summary>
    /// Set by Stop; it blocks new stages and retries, but coroutines already running continue to
    /// finish.
    /// </summary>
    bool isQuiting = false;
    public int prority;
    /// <summary>
    /// Forced to at least 1 in DownloadAndLoad; curTaskNum rises by one for each finished item in
    /// any stage.
    /// </summary>
    int taskTotal;
    int curTaskNum;

    public DownLoadTask(int prority, Action<int> OnAllComplete, Action<int> OnProrityComplete, bool showProcess = true)
    {
        this.prority = prority;
        this.OnProrityComplete = OnProrityComplete;

        if (Singleton<UIWindowController>.Instance != null)
        {
            if (showProcess)
            {
                this.OnProcessLoad = delegate(int arg1, int arg2, float arg3)
                {
                    CatDebugger.LogWarning(string.Format("OnProcessLoad: {0}, {1}, {2}", arg1, arg2, arg3));
                };

                this.OnProcessUncompress = delegate(int arg1, int arg2, float arg3)
                {
                    CatDebugger.LogWarning(string.Format("OnProcessUncompress: {0}, {1}, {2}", arg1, arg2, arg3));
                };

                this.OnConfirmDownload = delegate(int arg1, EventDelegate.Callback arg2)
                {
                    CatDebugger.LogWarning(string.Format("OnConfirmDownload: {0}, {1}", arg1, arg2));
                };

                this.OnProcessDownload = delegate(int arg1, int arg2, float arg3, float arg4)
                {
                    CatDebugger.LogWarning(string.Format("OnProcessDownload: {0}, {1}, {2}, {3}", arg1, arg2, arg3, arg4));
                };
            }
        }
    }

    public IEnumerator DownloadAndLoad(bool ignoreConsume = false)
    {
        List<RefAssetVersion> all = Singleton<RefAssetVersionMgr>.Instance.FilterToPriority(prority);

        toDownLoads.Clear();
        toLoads.Clear();
        toInstalls.Clear();

        int cnt = 0;
        foreach (RefAssetVersion item in all)
        {
            cnt++;
            // Yields a frame before items 1, 6, 11 and so on, spreading the classification over
            // several frames.
            if (cnt % 5 == 1)
                yield return null;

            // Disabled entries are skipped unless they are .ini or .bank files.
            if (!item.Enable())
                if (!item.Path.EndsWith(".ini") && !item.Path.EndsWith(".bank"))
                    continue;

            // Installed entries are never downloaded; only uncompressed install bundles need the
            // uncompress stage.
            if (item.IsFromInstal())
            {
                if (item.IsUncomplessInstallAssetBundle())
                    toInstalls.Add(item);

                if (item.Path.EndsWith(".ini"))
                {
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        string fileInfo = LocalSave.readFileByWWW(item.GetUrl());
                        if (fileInfo != null && fileInfo.Length > 1)
                        {
                            LocalSave.DeleteFile(item.GetLoadUrl());
                            // The copy is written only when the read text has more than one
                            // character; the old copy is deleted first, and the text is re-encoded
                            // with Encoding.Default.
                            LocalSave.SaveFile(item.GetLoadUrl(), System.Text.Encoding.Default.GetBytes(fileInfo));
                        }
                    }
                    else
                    {
                        if (File.Exists(item.GetUrl().Substring("file://".Length)))
                        {
                            LocalSave.DeleteFile(item.GetLoadUrl());
                            LocalSave.SaveFile(item.GetLoadUrl(), System.Text.Encoding.Default.GetBytes(LocalSave.readFile(item.GetUrl().Substring("file://".Length))));
                        }
                    }
                }
            }
            else
            {
                // Non-install entries join the download list only when IsDownloadedWWW says they
                // are not already present.
                if (!item.IsDownloadedWWW())
                {
                    toDownLoads.Add(item);
                }
            }

            if (item.NeedPreload())
            {
                // .ini and .bank files are never preloaded as asset bundles.
                if (!item.Path.EndsWith(".ini") && !item.Path.EndsWith(".bank"))
                    toLoads.Add(item);
            }
        }

        // For example, 3 downloads, 0 installs and 2 loads give 5; all-empty lists give 1, so the
        // total is never 0.
        taskTotal = Mathf.Max(toDownLoads.Count + toInstalls.Count + toLoads.Count, 1);
        curTaskNum = 0;


        // Priorities above 1 close the first screen and open the uncompress window before any work
        // starts.
        if (prority > 1)
        {
            FirstScreen.CloseFirestScreen();
            Singleton<UIWindowController>.Instance.OpenUncompressWindow();
        }

        CatDebugger.LogWarning(string.Format("Download files: {0}", toDownLoads.Count));

        // Download is called even with an empty list; DoDownload then finds nothing pending and
        // reports success at once.
        Download(toDownLoads, On_DownloadComplete, ignoreConsume, true);
    }

    void On_DownloadComplete(EResult result, string failedPath)
    {
        if (result == EResult.Success)
        {
            CatDebugger.LogWarning(string.Format("Uncompress files: {0}", toInstalls.Count));
            // With nothing to uncompress, the pipeline goes straight to the load stage.
            if (toInstalls.Count == 0)
                On_UncompressComplete(EResult.Success, string.Empty);
            else
            {
                CommonUtility.ReleaseMem();

                Uncompress(toInstalls, On_UncompressComplete, true);
            }
        }
        else
            On_Failed(result, failedPath);
    }

    void On_UncompressComplete(EResult result, string failedPath)
    {
        if (result == EResult.Success)
        {
            // All loaded bundles are unloaded and memory is released before the preload stage
            // loads its bundles.
            Singleton<UnLoadAssetBundle>.Instance.UnLoadAllAssetBundle(false, false);
            CommonUtility.ReleaseMem();

            CatDebugger.LogWarning(string.Format("Load files: {0}", toLoads.Count));
            Load(toLoads, On_LoadComplete, true);
        }
        else
            On_Failed(result, failedPath);
    }

    void On_LoadComplete(EResult result, string failedPath)
    {
        // Success needs no work here, because DoLoad already ran CheckProrityUpdate before calling
        // back.
        if (result == EResult.Success)
        {
        }
        else
            On_Failed(result, failedPath);
    }

    void On_Failed(EResult result, string failedPath)
    {
        if (isQuiting)
            return;

        CatDebugger.LogError("On_Failed 加载资源文件失败");
        // The retry runs the whole pipeline again with ignoreConsume true, rebuilding every list
        // from the current entry state.
        CoDelegator.Coroutine(DownloadAndLoad(true));
    }

    /// <summary>
    /// 默认widle模式随时可以开始下载
    /// </summary>
    void Download(List<RefAssetVersion> toDownLoads, Action<EResult, string> _onComplete, bool ignoreConsume, bool oneRun)
    {
        if (isQuiting)
            return;

        // Sizes are summed in KB; the log shows total / 1024 with a floor of 1, so 3000 KB logs 2
        // MB and 500 KB logs 1 MB.
        int total = 0;
        foreach (RefAssetVersion data in toDownLoads)
        {
            total += data.Size;
            CatDebugger.LogWarning("toDownloads :" + data.GetUrl());
        }

        // Every branch starts the same DoDownload coroutine; the network and size checks only
        // decide what is logged.
        if (ignoreConsume)
            CoDelegator.Coroutine(DoDownload(toDownLoads, _onComplete, oneRun));
        else
        {
            if (Unity.IsWellNetwork())
            {
                CoDelegator.Coroutine(DoDownload(toDownLoads, _onComplete, oneRun));
            }
            else
            {
                if (total == 0)
                    CoDelegator.Coroutine(DoDownload(toDownLoads, _onComplete, oneRun));
                else
                {
                    CatDebugger.LogError(string.Format("Download 需要下载{0}MB", Mathf.Max(1, total / 1024)));
                    CoDelegator.Coroutine(DoDownload(toDownLoads, _onComplete, oneRun));
                }
            }
        }
    }

    IEnumerator DoDownload(List<RefAssetVersion> toDownLoads, Action<EResult, string> _onComplete, bool oneRun)
    {
        int totalCnt = toDownLoads.Count;
        int totalKB = 0;
        foreach (RefAssetVersion item in toDownLoads)
        {
            totalKB += item.Size;
        }

        // 这些变量不能用引用参数，因为泛型解决不了Action<T>的相关问题
        int loadedKB = 0;
        int loadedCnt = 0;
        int pending = 0;
        bool isFailed = false;
        foreach (RefAssetVersion item in toDownLoads)
        {
            pending++;
            // The closure updates the local counters that DoDownload polls below.
            DelegateAddDownload(item, (UnityEngine.WWW www, EResult result, RefAssetVersion data) =>
            {
                if (result != EResult.Success)
                {
                    // A failed item reports failure through _onComplete from inside this callback,
                    // carrying the item's path.
                    isFailed = true;
                    _onComplete(result, data.Path);
                }
                else
                {
                    loadedKB += data.Size;

                    // Stores the downloaded version under VERSION_FLAG plus the path.
                    LocalSave.SetInt(WWWDownloadUtilty.VERSION_FLAG + data.Path, data.Version);

                    CatDebugger.LogWarning(string.Format("DoDownload: {0}:{1}", data.Path, data.Version));

                    WWWDownloadUtilty.ReleaseWWW(www, false);
                }

                pending--;
                loadedCnt++;

                curTaskNum++;

                if (taskTotal == 0)
                {
                    CatDebugger.LogError("taskTotal = 0");
                    taskTotal = 1;
                }

                WinMsg.SendMsg(WinMsgType.LoadResource, curTaskNum, taskTotal);
            }, // end of OnComplete
            delegate(float pro, RefAssetVersion data)
            {
                if (data.IsFromInstal())
                {
                    // For installed entries, progress becomes overall KB progress; for example, a
                    // 200 KB item at 0.5 with 300 of 1000 KB done gives (100 + 300) / 1000 = 0.4.
                    pro = (pro * data.Size + loadedKB) / totalKB;
                    if (OnProcessLoad != null)
                        OnProcessLoad(loadedKB, totalKB, pro);
                }
                else
                {
                    // Downloaded entries report item counts plus the current file's progress, with
                    // 0 as the last argument.
                    if (OnProcessDownload != null)
                        OnProcessDownload(loadedCnt, totalCnt, pro, 0);
                }
            });

            // In oneRun mode, each item must finish before the next is queued, so downloads run
            // one at a time and stop at the first failure.
            if (oneRun)
            {
                while (pending > 0)
                    yield return null;
                if (isFailed)
                {
                    yield break;
                }
            }
        }

        // Otherwise all items are queued together and the coroutine waits until none are pending.
        if (!oneRun)
        {
            while (pending > 0)
            {
                if (isFailed)
                {
                    yield break;
                }
                yield return null;
            }
        }

        _onComplete(EResult.Success, string.Empty);
    }

    void Uncompress(List<RefAssetVersion> toInstalls, Action<EResult, string> _onComplete, bool oneRun)
    {
        if (isQuiting)
            return;
        CoDelegator.Coroutine(DoUncompress(toInstalls, _onComplete, oneRun));
    }

    IEnumerator DoUncompress(List<RefAssetVersion> toInstalls, Action<EResult, string> OnComplete, bool oneRun)
    {
        int totalKB = 0;
        foreach (RefAssetVersion item in toInstalls)
        {
            totalKB += item.Size;
        }

        // 这些变量不能用引用参数，因为泛型解决不了Action<T>的相关问题
        int loadedKB = 0;
        int loadedCnt = 0;
        int pending = 0;
        bool isFailed = false;
        foreach (RefAssetVersion item in toInstalls)
        {
            pending++;
            // Waiting on the uncompress coroutine makes items run one at a time even before the
            // pending check.
            yield return CoDelegator.Coroutine(AssetBundleMgr.CO_UncompressAssetBundleFormLocal(item.Path, null,
                delegate(bool ret)
                {
                    if (ret)
                        loadedKB += item.Size;
                    else
                    {
                        isFailed = true;
                        OnComplete(EResult.Failed, item.Path);
                    }
                    pending--;
                    loadedCnt++;

                    curTaskNum++;

                    if (taskTotal == 0)
                    {
                        CatDebugger.LogError("taskTotal = 0");
                        taskTotal = 1;
                    }

                    WinMsg.SendMsg(WinMsgType.LoadResource, curTaskNum, taskTotal);
                }
            ));
            // Reports KB done after each item; for example, 512 of 2048 KB gives 0.25.
            if (OnProcessUncompress != null)
                OnProcessUncompress(loadedKB, totalKB, loadedKB / (float)totalKB);

            if (oneRun)
            {
                while (pending > 0)
                    yield return null;
                if (isFailed)
                {
                    yield break;
                }
            }
        }

        if (!oneRun)
        {
            while (pending > 0)
            {
                if (isFailed)
                {
                    yield break;
                }
                yield return null;
            }
        }

        OnComplete(EResult.Success, string.Empty);
    }
    void Load(List<RefAssetVersion> toLoads, Action<EResult, string> _onComplete, bool oneRun)
    {
        if (isQuiting)
            return;

        CoDelegator.Coroutine(DoLoad(toLoads, _onComplete, oneRun));

    }
    IEnumerator DoLoad(List<RefAssetVersion> toLoads, Action<EResult, string> OnComplete, bool oneRun)
    {
        int totalKB = 0;
        foreach (RefAssetVersion item in toLoads)
        {
            totalKB += item.Size;
        }

        // 这些变量不能用引用参数，因为泛型解决不了Action<T>的相关问题
        int loadedKB = 0;
        int loadedCnt = 0;
        int pending = 0;
        bool isFailed = false;
        foreach (RefAssetVersion item in toLoads)
        {
            pending++;
            // Loading is not waited on here; completion is tracked through pending.
            CoDelegator.Coroutine(AssetBundleMgr.CO_LoadAssetBundleFormLocal(item.Path, 4194304,
                delegate(float per, long total)
                {
                    if (OnProcessLoad != null)
                    {
                        // Adds the current bundle's progress in KB; for example, 2097152 bytes at
                        // 0.5 gives 2048 × 0.5 = 1024 KB on top of loadedKB.
                        int loaded = loadedKB + (int)(total / 1024 * per);
                        OnProcessLoad(loaded, totalKB, loaded / (float)totalKB);
                    }
                },
            delegate(AssetBundle ab)
            {
                if (ab != null)
                    loadedKB += item.Size;
                else
                {
                    isFailed = true;
                    OnComplete(EResult.Failed, item.Path);
                }
                pending--;
                loadedCnt++;

                curTaskNum++;

                if (taskTotal == 0)
                {
                    CatDebugger.LogError("taskTotal = 0");
                    taskTotal = 1;
                }

                WinMsg.SendMsg(WinMsgType.LoadResource, curTaskNum, taskTotal);
            }));
            if (OnProcessLoad != null)
                OnProcessLoad(loadedKB, totalKB, loadedKB / (float)totalKB);

            if (oneRun)
            {
                while (pending > 0)
                    yield return null;
                if (isFailed)
                {
                    yield break;
                }
            }
        }

        if (!oneRun)
        {
            while (pending > 0)
            {
                if (isFailed)
                {
                    yield break;
                }
                yield return null;
            }
        }

        // Runs before OnComplete, so the priority is reported before the task's load stage
        // finishes.
        CheckProrityUpdate(prority);
        OnComplete(EResult.Success, string.Empty);
    }

    /// <summary>
    /// Complete means every enabled preload entry not marked IsDownloadedWWW has a local bundle in
    /// UnLoadAssetBundle; an empty list counts as complete.
    /// </summary>
    void CheckProrityUpdate(int prority)
    {
        List<RefAssetVersion> all = Singleton<RefAssetVersionMgr>.Instance.FilterToPriority(prority);

        // 当指定优先级的文件全部加载完之后，才开始下一步加载，降低IOS内存压力
        // 还有一种做法就是，如果是同一个捆绑集下的内容拆开加载，比如UI和特效
        bool complete = true;
        foreach (RefAssetVersion data in all)
        {
            if (!data.Enable())
                continue;

            if (!data.NeedPreload())
                continue;

            if (data.IsDownloadedWWW())
                continue;

            // The scan stops at the first missing bundle.
            if (null == Singleton<UnLoadAssetBundle>.Instance.GetLocalAssetBundle(data.Path, string.Empty, false, false))
            {
                complete = false;
                break;
            }
        }

        if (complete)
            OnProrityComplete(prority);
    }
    /// <summary>
    /// Adds the entry to each WWWDownloadUtilty callback; the version passed is 0 when
    /// CompressAsset_7z is set, otherwise the entry's version.
    /// </summary>
    void DelegateAddDownload(RefAssetVersion data, Action<UnityEngine.WWW, EResult, RefAssetVersion> callBack, Action<float, RefAssetVersion> process = null)
    {
        int ver = 0;
        if (!DebugAsset.CompressAsset_7z)
            ver = data.Version;

        WWWDownloadUtilty.Instance.AddDownload(data.Path, data.GetUrl(), data.GetLoadUrl(),
            delegate(UnityEngine.WWW www, EResult result)
            {
                callBack(www, result, data);
            },
            delegate(float pro)
            {
                if (process != null)
                    process(pro, data);
            }, ver);
    }
    public void Stop()
    {
        isQuiting = true;
    }

    public bool IsNeedDownLoad()
    {
        if (toDownLoads.Count > 0)
        {
            return true;
        }

        return false;
    }
}
