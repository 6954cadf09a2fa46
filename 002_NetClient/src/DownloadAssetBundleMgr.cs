using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Net;
using UnityEngine;

using WorkQueue;

public partial class DownloadAssetBundleMgr : Singleton<DownloadAssetBundleMgr>
{
    public class DownloadItem : IDisposable
    {
        public string shortPath;
        public string DownloadUrl;
        public string fileName;
        public string sourcePath;
        public string targetPath;
        public int version;
        public bool isDecompressFile;
        public bool deleteSourceFile;
        public int wwwDownloadCount;
        public int httpDownloadCount;
        public bool isLocalFile;
        public int Size;
        public string Crc;

        public DownloadItem()
        {
            Reset();
        }

        public void Reset()
        {
            this.httpDownloadCount = 0;
            this.wwwDownloadCount = 0;
            this.DownloadUrl = string.Empty;
            this.sourcePath = string.Empty;
            this.targetPath = string.Empty;
            this.isDecompressFile = false;
            this.deleteSourceFile = false;
            this.Size = 0;
            this.Crc = string.Empty;
        }

        public void Dispose()
        {
            this.Reset();
        }

        public void Copy(DownloadItem _src)
        {
            this.DownloadUrl = _src.DownloadUrl;
            this.Size = _src.Size;
            this.deleteSourceFile = _src.deleteSourceFile;
            this.fileName = _src.fileName;
            this.httpDownloadCount = _src.httpDownloadCount;
            this.shortPath = _src.shortPath;
            this.sourcePath = _src.sourcePath;
            this.targetPath = _src.targetPath;
            this.isDecompressFile = _src.isDecompressFile;
            this.version = _src.version;
            this.Crc = _src.Crc;
            this.isLocalFile = _src.isLocalFile;
        }
    }

    public const int bigFileSize = 15360; // kb

    public static bool UseDisk = true;
    static private int retryCount = 10;

    public int ProcessTotalCount = 0; // 需要下载以及解压的总资源数
    public int ProcessCompleteCount = 0;

    public int DownloadTotalCount = 0;
    public int DownloadCompleteCount = 0;

    public int decompressFailCount;

    private int toDecompressCount;

    // 是否已经加载过的最大优先级
    static int sLoadedPriority = 0;

    List<string> mNeedDownloadSuffixList = new List<string>()
    {
        ".7z",  // 压缩包文件
        ".bank",    // audio资源
        ".ini",
        ".unity3d", // 其他配置资源
    };

    List<RefAssetVersion> mPriorityAssetBundle = new List<RefAssetVersion>(); // 某一优先级AB的数组
    List<RefAssetVersion> mToDownloadList = new List<RefAssetVersion>();   // 下载资源列表
    List<RefAssetVersion> mToDecompressList = new List<RefAssetVersion>(); // 解压资源列表
    List<DownloadItem> mProcessAssetList = new List<DownloadItem>();       // 需要处理的资源

    List<string> downloadCompleteList = new List<string>();

    bool isQuitGame;

    public long mDownloadAssetSize;// 需要下载的资源大小

    public float TotalDownloadSize
    {
        get
        {
            return this.totalDownloadSize;
        }
        private set
        {
            this.totalDownloadSize = value;
        }
    }

    public bool InErrorProcessing_
    {
        get
        {
            return this.InErrorProcessing;
        }
    }

    public IEnumerator DownloadProrityAssetBundle(int _prority)
    {
        if (_prority <= sLoadedPriority)
        {
            printf("当前需要下载的资源优先级小于内存已经加载的最大优先级，说明该资源已经加载过了");
            yield break;
        }

        Application.targetFrameRate = 1000;

        // 清空队列
        mPriorityAssetBundle.Clear();
        mToDownloadList.Clear();
        mToDecompressList.Clear();
        this.downloadCompleteList.Clear();

        mDownloadAssetSize = 0;

        // 清空计数器
        ProcessTotalCount = 0;
        ProcessCompleteCount = 0;
        isQuitGame = false;

        decompressFailCount = 0;

        this.progress = 0f;
        this.progressState = BundleProgressState.none;
        this.ui_item = null;
        //============================>
        //初始化 可拷贝的资源
        yield return CoDelegator.Coroutine(CopyInstallAssetToTargetPath_Android());
        //<============================
        this.mPriorityAssetBundle = Singleton<RefAssetVersionMgr>.Instance.FilterToPriority(_prority);
        DownloadAssetBundleMgr.FiltrateNonLanguageAsset(LanguageSelectedWin.currentLanguageType, ref this.mPriorityAssetBundle);

        DownloadAssetBundleMgr.FiltrateNonRegionAsset(ref mPriorityAssetBundle);

        this.progressState = BundleProgressState.prepare;
        UncompressWin.SetDownloadSpeedInfo(string.Empty, false);
        UncompressWin.SetShowTip(true);
        UncompressWin.SetTipInfo(GameMessage.GetLang("InitGameAsset"));
        yield return CoDelegator.Coroutine(CollatingDownLoadOrDecompressAsset());

        if (ProcessTotalCount > 0)
        {
            Progress = 0.3f +
                        ProcessCompleteCount * 0.6f / ProcessTotalCount;
        }
        yield return null;

        this.progressState = BundleProgressState.decompress;
        if (this.mToDecompressList.Count > 0)
        {
            UncompressWin.SetTipInfo(GameMessage.GetLang("unpacking"));
        }

        CatDebugger.Log("待解压的资源数为:" + this.toDecompressCount);

        RefAssetVersion assetVersion;
        for (int ndx = 0; ndx < this.mToDecompressList.Count; ndx++)
        {
            assetVersion = this.mToDecompressList[ndx];
            AddToCompress(assetVersion);
        }

        // 处理需要下载的文件
        if (DownloadTotalCount <= 0)
        {
            yield break;
        }

        this.progressState = BundleProgressState.downloadCompress;
        UncompressWin.SetDownloadSpeedInfo(string.Empty, false);
        UncompressWin.SetShowTip(true);
        UncompressWin.SetTipInfo(GameMessage.GetLang("ResourceUpdateTip"));

        ParseDownloadTask(this.mToDownloadList, ref this.mProcessAssetList);

        ConfirmAndBeginDownload();
    }

    public IEnumerator DownLoadMultilLangeAsset(string _selectedLanguage, System.Action<bool> _callBack)
    {
        Application.targetFrameRate = 1000;

        // 清空队列
        mPriorityAssetBundle.Clear();
        mToDownloadList.Clear();
        mToDecompressList.Clear();
        this.downloadCompleteList.Clear();

        mDownloadAssetSize = 0;

        // 清空计数器
        ProcessTotalCount = 0;
        ProcessCompleteCount = 0;
        isQuitGame = false;

        decompressFailCount = 0;

        this.progress = 0f;

        this.progressState = BundleProgressState.none;

        this.ui_item = null;

        yield return CoDelegator.Coroutine(CopyInstallAssetToTargetPath_Android());

        this.mPriorityAssetBundle = Singleton<RefAssetVersionMgr>.Instance.FilterToPriority(2);

        DownloadAssetBundleMgr.FiltrateNonLanguageAsset(_selectedLanguage, ref this.mPriorityAssetBundle);
        DownloadAssetBundleMgr.FiltrateNonRegionAsset(ref mPriorityAssetBundle);

        yield return CoDelegator.Coroutine(CollatingDownLoadOrDecompressAsset());

        RefAssetVersion assetVersion;
        for (int ndx = 0; ndx < this.mToDecompressList.Count; ndx++)
        {
            assetVersion = this.mToDecompressList[ndx];
            AddToCompress(assetVersion);
        }

        this.ParseDownloadTask(this.mToDownloadList, ref this.mProcessAssetList);

        this.ConfirmAndBeginDownloadMultilLanguage(_callBack);

        yield break;
    }

    /// <summary>
    /// exPool
    /// </summary>
    private exPool<RemoteFile> remoteFilePool;

    /// <summary>
    /// 解压队列
    /// </summary>
    WorkQueue.WorkQueue<DownloadItem> decompressWorkQueue;

    /// <summary>
    /// 重试队列,存放解压失败的，可重试的资源信息
    /// </summary>
    List<DownloadItem> retryDecompressList;
    object reDecompresslockObj = new object();

    IEnumerator DoDownloadAssetBundle()
    {
        // 设置下载器
        if (remoteFilePool == null)
        {
            remoteFilePool = new exPool<RemoteFile>();
            ServicePointManager.DefaultConnectionLimit = RemoteFile.MaxConnectLimit;
            ServicePointManager.Expect100Continue = false;
            ServicePointManager.MaxServicePoints = 0;

            remoteFilePool.Init(2);
        }

        RemoteFile.gStartTickcount = Environment.TickCount;

        for (int i = 0; i < mProcessAssetList.Count; ++i)
        {
            if (InErrorProcessing)
                break;

            DownloadItem downloadItem = mProcessAssetList[i];

            if (downloadCompleteList.Contains(downloadItem.fileName))
            {
                continue;
            }

            while (remoteFilePool.idx >= remoteFilePool.size)
            {
                if (InErrorProcessing)
                    break;

                yield return null;
            }

            if (InErrorProcessing)
                break;

            // 下载
            RemoteFile rf = remoteFilePool.Request(false);
            if (rf == null)
            {
                CatDebugger.LogError("无法获取下载对象");
            }
            else
            {
                if (InErrorProcessing)
                {
                    remoteFilePool.Return(rf);
                    break;
                }

                CoDelegator.Instance.StartCoroutine(DownloadFile(downloadItem, rf));
            }
        }
    }

	IEnumerator DownloadFile(DownloadItem downloadItem, RemoteFile rf)
	{
		if (rf != null)
		{
			rf.Reset();
			string tempUrl = downloadItem.DownloadUrl;
			string tempPath = downloadItem.sourcePath;

			bool downloadSucceed = false;

			downloadItem.httpDownloadCount = 1;
			while (downloadItem.httpDownloadCount <= retryCount)
			{
				yield return CoDelegator.Instance.StartCoroutine(rf.DownloadRemoteFile(tempUrl, tempPath));

                if (rf.Done && !rf.HaveError)
                {
                    Interlocked.Increment(ref DownloadCompleteCount);

					this.downloadCompleteList.Add(downloadItem.fileName);

					// 注意：需要立刻，解压，并删除
					if (downloadItem.sourcePath.EndsWith(".7z"))
					{
						AsyncDecompress(downloadItem);
					}
					else
					{
						Interlocked.Increment(ref ProcessCompleteCount);
					}

					downloadSucceed = true;

					break;
				}

				if(InErrorProcessing)
					break;

				float waitTime = UnityEngine.Time.time;
				while(UnityEngine.Time.time - waitTime < 0.01f) {
					yield return null;
				}

				if(InErrorProcessing)
					break;

				downloadItem.httpDownloadCount++;
			}

			remoteFilePool.Return(rf);

			if (!downloadSucceed && InErrorProcessing == false) {
				CatDebugger.LogError("资源[{0}]下载失败 已经尝试过{1}次 Http下载 ", downloadItem.fileName, retryCount);
				InErrorProcessing = true;

				bool inputRetryOption = false;
				bool inputExitGameOption = false;
				GameMessage.DownloadConfirmCancelBox(GameMessage.GetLang("AssetVersionRequestFail"),
					GameMessage.GetLang("QuitGame"), GameMessage.GetLang("Retry"),
					new Action(() => {
						inputExitGameOption = true;
						Singleton<UIWindowController>.Instance.CloseWindow("DownloadPromptWin", true);
						Application.Quit();
					}),
					new Action(() =>
					{
						inputRetryOption = true;
						Singleton<UIWindowController>.Instance.CloseWindow("DownloadPromptWin", true);
					}), string.Empty
				);
				while(inputRetryOption == false)//等待玩家操作
				{
					if(inputExitGameOption == true) { //退出游戏
						yield break;
					}
					yield return null;
				}

				while(RemoteFile.DownloadIsRunningCount > 0) {
					yield return null;
				}

				InErrorProcessing = false;
				remoteFilePool = null;//重置线程池
				CoDelegator.Instance.StartCoroutine(DoDownloadAssetBundle());//重新开始
			}
		}
	}

    public void RetryDecompress()
    {
        lock (reDecompresslockObj)
        {
            if (decompressWorkQueue != null && this.retryDecompressList.Count > 0)
            {
                // 重试的时候采用顺序解压的方式
                decompressWorkQueue.WorkSequential = true;//顺序工作队列

                for (int i = 0; i < this.retryDecompressList.Count; i++)
                {
                    DownloadItem item = this.retryDecompressList[i];

                    CatDebugger.Log("文件{0} 重试解压", item.sourcePath);
                    decompressWorkQueue.EnqueueItem(item);
                }
            }
        }
    }

    private void AddToCompress(RefAssetVersion _assetversion)
    {
        RefAssetVersion refAssetVersion = _assetversion;
        DownloadItem item = new DownloadItem();

        item.shortPath = refAssetVersion.Path;
        item.DownloadUrl = string.Empty;
        item.fileName = Path.GetFileName(refAssetVersion.Path);

        if (File.Exists(refAssetVersion.SevenZIPUrl))
        {
            item.sourcePath = refAssetVersion.SevenZIPUrl;
        }
        else
        {
            Debug.LogError("7z文件压缩文件不存在 " + refAssetVersion.SevenZIPUrl);
            return;
        }

        item.targetPath = refAssetVersion.GetLoadUrl();

        item.version = refAssetVersion.Version;
        item.isLocalFile = true;

        if (!item.sourcePath.EndsWith(".7z"))
        {
            Debug.LogWarning("扩展名不是7z 无法解压!");
            return;
        }

        item.deleteSourceFile = true;
        item.Size = refAssetVersion.Size;
        item.Crc = refAssetVersion.Crc;
        AsyncDecompress(item);
    }

    /// <summary>
    /// Sorts the bundles of the priority into what must be downloaded (remote entries of a kind
    /// that is downloaded, not on this device in their version yet) and what must be unpacked
    /// (archives installed with the game, not unpacked yet), and sets the counters the progress
    /// is shown from. Spread over frames.
    /// </summary>
    IEnumerator CollatingDownLoadOrDecompressAsset()
    {
        DownloadTotalCount = 0;
        DownloadCompleteCount = 0;
        toDecompressCount = 0;
        int scanned = 0;
        foreach (RefAssetVersion asset in mPriorityAssetBundle)
        {
            scanned++;
            if (scanned % 20 == 0)
            {
                yield return null;
            }
            if (!mNeedDownloadSuffixList.Contains(Path.GetExtension(asset.Path)))
            {
                continue;
            }
            if (asset.IsFromInstal())
            {
                if (asset.IsUncomplessInstallAssetBundle())
                {
                    mToDecompressList.Add(asset);
                    toDecompressCount++;
                }
            }
            else if (!asset.IsDownloadedWWW())
            {
                mToDownloadList.Add(asset);
                mDownloadAssetSize += asset.Size;
            }
        }
        DownloadTotalCount = mToDownloadList.Count;
        ProcessTotalCount = mToDownloadList.Count + mToDecompressList.Count;
        printf(string.Format("待下载 {0} 个, 待解压 {1} 个", DownloadTotalCount, toDecompressCount));
    }

    public void ProcessFinish(int _prority)
    {
        sLoadedPriority = _prority;
    }

    /// <summary>
    /// 异步解压当前队列资源
    /// </summary>
    private void AsyncDecompress(DownloadItem item)
    {
        if (item != null)
        {
            if (decompressWorkQueue == null)
            {
                decompressWorkQueue = new WorkQueue.WorkQueue<DownloadItem>();
                this.decompressWorkQueue.UserWork += new UserWorkEventHandler<DownloadItem>(WorkQueue_DecompressWork);
                decompressWorkQueue.WorkSequential = false;
            }

            decompressWorkQueue.EnqueueItem(item);
        }
        else
        {
            Debug.LogError("待解压对象为空 无法执行解压");
        }
    }

    private void DoDecompress(object i)
    {
        DownloadItem downloadItem = (DownloadItem)i;

        Debug.Log("------------开始解压：" + downloadItem.fileName + "------------------");
        if (downloadItem == null)
        {
            return;
        }

        try
        {
            if (string.IsNullOrEmpty(downloadItem.sourcePath) || string.IsNullOrEmpty(downloadItem.targetPath))
            {
                CatDebugger.LogError("错误的路径{0}, {1}, {2}", downloadItem.fileName, downloadItem.sourcePath, downloadItem.targetPath);
                return;
            }

            string sourceFilePath = downloadItem.sourcePath;
            string targetFilePath = Path.GetDirectoryName(downloadItem.targetPath);

            if (!targetFilePath.EndsWith("/"))
            {
                targetFilePath += "/";
            }

            if (!Directory.Exists(targetFilePath))
            {
                Directory.CreateDirectory(targetFilePath);
            }

            int ret = 0;

			int retTime = 0;
			while(true)
			{
				ret = lzma.doDecompress7zip(sourceFilePath, targetFilePath,
									(downloadItem.Size > bigFileSize),
									true,
									null,
									null);
				retTime++;
				if(ret == 1 || retTime > 3)
					break;
			}

            if (ret != 1)
            {
                CatDebugger.LogError("解压 [{0}] 出错 错误号:{1} targetFilePath:{2}\r\n",
                                    downloadItem.sourcePath, ret, targetFilePath);
                this.DecompressFail(downloadItem);
            }
            else
            {
                Interlocked.Increment(ref ProcessCompleteCount);
                if (downloadItem.deleteSourceFile)
                {
                    File.Delete(downloadItem.sourcePath);
                }
            }
        }
        catch (Exception ex)
        {
            CatDebugger.LogError(string.Format("{0} 解压错误  {1}", downloadItem.sourcePath, ex.Message));
            CatDebugger.LogException(ex);
            this.DecompressFail(downloadItem);
        }
        finally
        {
            if (downloadItem != null)
            {
                downloadItem.Dispose();
                Debug.Log("------------结束解压：" + downloadItem.fileName + "------------------");

                downloadItem = null;
            }
        }
    }

    void WorkQueue_DecompressWork(object sender, WorkQueue<DownloadItem>.EnqueueEventArgs e)
    {
        DoDecompress(e.Item);
    }

    void printf(string log, bool isError = false)
    {
        if (isError)
        {
            CatDebugger.LogError("-------------------------------" + log);
            return;
        }
        CatDebugger.Log(" download assetbundle ----------" + log);
    }

    void DownloadFail(DownloadItem _item)
    {
        GameMessage.DownloadConfirmCancelBox(GameMessage.GetLang("DownloadFailTips"), GameMessage.GetLang("QuitGame"), GameMessage.GetLang("Continue"),
                    new Action(() =>
                    {
                        this.isQuitGame = true;
                        Application.Quit();
                    }), null
                );
    }

    void DecompressFail(DownloadItem _item)
    {
        CatDebugger.Log(" {0} 资源解压失败处理, {1}, {2}", _item.fileName, _item.sourcePath, _item.targetPath);

        lock (reDecompresslockObj)
        {
            if (File.Exists(_item.targetPath))
            {
                File.Delete(_item.targetPath);
            }

            DownloadItem item = new DownloadItem();
            item.Copy(_item);

            if (this.retryDecompressList == null)
            {
                this.retryDecompressList = new List<DownloadItem>();
            }

            this.retryDecompressList.Add(item);

            System.Threading.Interlocked.Increment(ref decompressFailCount);
        }
    }

    public bool ReadyNextDecompress()
    {
        if (decompressWorkQueue != null)
        {
            return this.DownloadCompleteCount == this.DownloadTotalCount && decompressWorkQueue.IsEmpty() &&
                    !decompressWorkQueue.InWorking();
        }

        return this.DownloadCompleteCount == this.DownloadTotalCount;
    }

    private DownloadItem ui_item;
    private List<DownloadItem> bigFileList;

    /// <summary>
    /// UI需要优先解压，所以单独拿出来
    /// </summary>
    public bool ReadyForUIDecompress()
    {
        if (ui_item == null)
        {
            return false;
        }

        if (decompressWorkQueue != null)
        {
            return this.DownloadCompleteCount == this.DownloadTotalCount && decompressWorkQueue.IsEmpty() && !decompressWorkQueue.InWorking();
        }

        return this.DownloadCompleteCount == this.DownloadTotalCount;
    }

    public void DecompressUI()
    {
        if (ui_item != null)
        {
            if (decompressWorkQueue == null)
            {
                decompressWorkQueue = new WorkQueue.WorkQueue<DownloadItem>();
                this.decompressWorkQueue.UserWork += new UserWorkEventHandler<DownloadItem>(WorkQueue_DecompressWork);
            }

            decompressWorkQueue.WorkSequential = true;//顺序工作队列

            DownloadItem _item = new DownloadItem();
             _item.Copy(ui_item);

            decompressWorkQueue.EnqueueItem(_item);

            ui_item = null;
        }
    }

    /// <summary>
    /// 解压大文件
    /// </summary>
    public void DecompressLargeFile()
    {
        CatDebugger.Log("=====begin DecompressLargeFile");
        if (this.bigFileList == null || this.bigFileList.Count == 0)
        {
            return;
        }

        if (decompressWorkQueue == null)
        {
            decompressWorkQueue = new WorkQueue.WorkQueue<DownloadItem>();
            this.decompressWorkQueue.UserWork += new UserWorkEventHandler<DownloadItem>(WorkQueue_DecompressWork);
        }

        decompressWorkQueue.WorkSequential = true; // 顺序工作队列

        for (int ndx = 0; ndx < this.bigFileList.Count; ndx++)
        {
            DownloadItem downloadItem = this.bigFileList[ndx];
            CatDebugger.Log("=====DecompressLargeFile:{0}, size: {1}", downloadItem.fileName, downloadItem.Size);
            decompressWorkQueue.EnqueueItem(downloadItem);
        }

        this.bigFileList.Clear();
        this.bigFileList = null;
    }

    /// <summary>
    /// 进度(0~1)
    /// </summary>
    float progress;

    float totalDownloadSize;

    public float Progress
    {
        get
        {
            return this.progress;
        }
        set
        {
            if (float.IsNaN(value) || value < 0f)
            {
                CatDebugger.LogWarning("错误的进度!");
                return;
            }

            this.progress = value;
            UncompressWin.UpdateProgress2(this.progress);

            string content = string.Format("{0:F}%", this.progress * 100);

            int finishTaskCount = Singleton<DownloadAssetBundleMgr>.Instance.ProcessCompleteCount;
            int totalTaskCount = Singleton<DownloadAssetBundleMgr>.Instance.ProcessTotalCount;

            if ((totalTaskCount != 0) && finishTaskCount != totalTaskCount)
            {
                content += string.Format(" ({0}/{1})", finishTaskCount, totalTaskCount);
            }

            UncompressWin.UpdateProgressTip(content);
        }
    }

    bool InErrorProcessing;

    BundleProgressState progressState;
    public BundleProgressState ProgressState
    {
        get
        {
            return this.progressState;
        }
    }

    IEnumerator CopyInstallAssetToTargetPath_Android()
    {
        // 检查设备可用内存
		#if !UNITY_EDITOR
			if (DebugAsset.Use_InstalAssetBundle && !LocalSave.GetBool("copyAssetFinished"))

		#else
        if (DebugAsset.Use_InstalAssetBundle)
		#endif
        {
			#if !UNITY_EDITOR
				ThirdPlatformManager.decompressSpaceCheckResult	= 0;

				CatDebugger.Log("开始调用SDK接口检测用户磁盘空间！");
				Singleton<ThirdPlatformManager>.Instance.CheckDeviceSize();
				float startTime = 0f;
				float progress = 0f;
				while (ThirdPlatformManager.decompressSpaceCheckResult != 1)
				{
					yield return null;
				}
				Debug.Log("------------------- 开始执行Android拷贝Asset资源至目标路径 -------------------");
				{
					startTime = Time.realtimeSinceStartup;
					progress = 0f;
					Singleton<ThirdPlatformManager>.Instance.getSDKConfig(StringUtil.StringBuild((int)SDKConfigId.CopyApkFile, ";_;_;", "0", ";_;_;",
				"InstallAssetBundle/android", ";_;_;", LocalSave.GetLocalPath()));
					while (!ThirdPlatformManager.copyAssetsFileFinish)
					{
						progress = 0.1f + (Time.realtimeSinceStartup - startTime)/300;
						if (progress > 0.2f)
							progress = 0.2f;
						Progress = progress;
						yield return null;
					}
					startTime = Time.realtimeSinceStartup - startTime;
					Debug.Log("------------------- 拷贝完毕, 用时 : " + startTime + " -------------------");
				}
			#endif
        }
        yield break;
    }

    void ParseDownloadTask(List<RefAssetVersion> _assetList, ref List<DownloadItem> _processAssetList)
    {
        mProcessAssetList.Clear();

        this.totalDownloadSize = 0;

        for (int i = 0; i < _assetList.Count; i++)
        {
            RefAssetVersion refAssetVersion = _assetList[i];
            DownloadItem item = new DownloadItem();

            item.shortPath = refAssetVersion.Path;
            item.DownloadUrl = refAssetVersion.GetUrl();
            item.fileName = Path.GetFileName(refAssetVersion.Path);
            item.targetPath = refAssetVersion.GetLoadUrl();

            item.version = refAssetVersion.Version;
            item.sourcePath = LocalSave.GetLocalPath() + refAssetVersion.VersionPath;
            item.isDecompressFile = refAssetVersion.GetUrl().EndsWith(".7z");
            item.deleteSourceFile = true;
            item.Size = refAssetVersion.Size;
            this.totalDownloadSize += refAssetVersion.Size;
            item.Crc = refAssetVersion.Crc;

            _processAssetList.Add(item);
        }
    }

    void ConfirmAndBeginDownload()
    {
        if (DownloadTotalCount > 0 && this.totalDownloadSize < 2049 || Unity.IsWellNetwork())
        {
            CoDelegator.Coroutine(DoDownloadAssetBundle());
        }
        else if (DownloadTotalCount > 0)
        {
            string size = (this.totalDownloadSize / 1024f).ToString("#0.00");

            GameMessage.DownloadConfirmCancelBox(GameMessage.GetLang("DownloadTips01", new object[] { size }),
                GameMessage.GetLang("QuitGame"), GameMessage.GetLang("Continue"),
                new Action(() =>
                {
                    GameMessage.CloseDownloadConfirmCancelBox();
                    this.isQuitGame = true;
                    Application.Quit();
                }),
                new Action(() =>
                {
                    GameMessage.CloseDownloadConfirmCancelBox();
                    CoDelegator.Coroutine(DoDownloadAssetBundle());
                })
                );
        }
    }

    void ConfirmAndBeginDownloadMultilLanguage(System.Action<bool> _callBack)
    {
        if (DownloadTotalCount > 0 && this.totalDownloadSize > 0)
        {
            string size = (this.totalDownloadSize / 1024f).ToString("#0.00");

            GameMessage.DownloadConfirmCancelBox(GameMessage.GetLang("LanguagetSwitchTip", new object[] { size }),
                GameMessage.GetLang("Confirm"), GameMessage.GetLang("Cancel"),
                new Action(() =>
                {
                    GameMessage.CloseDownloadConfirmCancelBox();
                    CoDelegator.Coroutine(DoDownloadAssetBundle());

                    this.progressState = BundleProgressState.downloadCompress;

                    if (_callBack != null)
                    {
                        _callBack(true);
                        _callBack = null;
                    }
                }),
                new Action(() =>
                {
                    GameMessage.CloseDownloadConfirmCancelBox();

                    if (_callBack != null)
                    {
                        _callBack(false);
                        _callBack = null;
                    }
                })
            );
        }
        else
        {
            if (_callBack != null)
            {
                _callBack(true);
                _callBack = null;
            }
        }
    }

    public static void FiltrateNonLanguageAsset(string _language, ref List<RefAssetVersion> _assetList)
    {
        string voice = VoiceConfig.GetVoice(_language);
        int total = _assetList.Count;
        RefAssetVersion info;
        string[] paths;
        char[] param = { '/' };

        FontConfig.Fonts fonts = FontConfig.GetFontConfig().GetFonts(_language);
        bool _excludeFont = _language.Equals(Config.GetConfig().LanguageType);

        for (int i = total - 1; i >= 0; i--)
        {
            info = _assetList[i];
            paths = info.Path.Split(param);

            if (paths == null || paths.Length < 2)
                continue;

            string first = paths[0];
            switch (first)
            {
                case "audio":
                    if (paths.Length >= 3 && !paths[1].Equals(voice.ToLower()))
                    {
                        _assetList.Remove(info);
                    }
                    break;

                case "ui":
                    if (paths[1].Equals("font") && paths.Length >= 3)
                    {
                        if (_excludeFont)
                        {
                            _assetList.Remove(info);
                        }
                        else
                        {
                            string fontName = paths[2].Contains(".") ? paths[2].Substring(0, paths[2].LastIndexOf(".")) : paths[2];
                            if (!fontName.Equals(fonts.NormalIcon) && !fontName.Equals(fonts.ReturnIcon)
                                && !fontName.Equals(fonts.MainBody))
                            {
                                _assetList.Remove(info);
                            }
                        }
                    }

                    break;
            }
        }
    }

    public static void FiltrateNonRegionAsset(ref List<RefAssetVersion> _assetList)
    {
        int total = _assetList.Count;
        string region = Config.GetConfig().releaseRegion;

        for(int index = total - 1; index >= 0; index--) {
            RefAssetVersion info = _assetList[index];
            if(info.Path.Contains("CatConfigData") && !info.Path.Contains(string.Format("CatConfigData_{0}", region))) {
                _assetList.Remove(info);
            }

            if(info.Path.Contains("refdata") && !info.Path.Contains(string.Format("refdata_{0}", region))) {
                _assetList.Remove(info);
            }
        }
    }
}
