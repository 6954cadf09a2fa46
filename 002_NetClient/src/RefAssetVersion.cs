/*
 * Holds the asset version table and works out where each asset is fetched from and loaded from.
 * RefAssetVersion is one table row (path, version, priority, size, check value) plus the URLs the
 * manager derives for it. RefAssetVersionMgr.WaitInit optionally reads the table shipped in the
 * install package, then merges the remote table from AssetVersionMgr, where a remote row replaces
 * an installed one only if its version is higher. The merged set is grouped by priority for
 * preloading and its audio banks are handed to FMODManager. After the merge, a background thread
 * can delete local bundle files that no current entry loads from.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using System.Threading;




/// <summary>
/// 参考的资源版本
/// </summary>
public class RefAssetVersion : CatConfigDataBase<RefAssetVersion>
{

    public string Path;      //路径
    public int Version;      //版本号
    public int Priority;    //优先级
    public int Size;        //大小
    public string Crc;        //二进制检验值
    private string url;        //远程URL
    private string loadURL;        //本地加载URL

	/// <summary>
	/// Path with "_ver&lt;Version&gt;" put before its extension; left empty by InitInstal when the
	/// entry is not versioned.
	/// </summary>
	private string versionPath;        //带版本的路径

    //是否为安装包中的
    private bool fromInstal = false;
    /// <summary>
    /// Local path of the downloaded or installed .7z archive for an entry; stays empty for other
    /// entries.
    /// </summary>
    private string sevenZIPUrl = string.Empty;

    public string VersionPath {
        get
        {
            return versionPath;
        }
        set
        {
			versionPath = value;
        }
    }

    public string SevenZIPUrl {
        get
        {
            return sevenZIPUrl;
        }
        set
        {
            sevenZIPUrl = value;
        }
    }

    public string relativePath
    {
        get
        {
            // Drops only the text after the last dot, e.g. "ui/main.unity3d" becomes "ui/main"; a
            // path with no dot is returned unchanged.
            return !Path.Contains(".") ? Path : Path.Substring(0, Path.LastIndexOf("."));
        }
    }

	public string GetUrl(){
		return url;
	}

    public void SetUrl(string url)
    {
        this.url = url;
    }

	public string GetLoadUrl(){
		return loadURL;
	}
    
	public void SetLoadUrl(string url){
        loadURL = url;
	}

    public bool IsFromInstal()
    {
        return fromInstal;
    }

    public void SetFromInstal(bool fromInstal) {
        this.fromInstal = fromInstal;
    }

    /// <summary>
    /// Whether the entry belongs to this client: a voice or font bundle of another language, or a
    /// config or text table bundle of another region, is not used (the same rules the bundle
    /// downloader filters its lists by).
    /// </summary>
    public bool Enable()
    {
        List<RefAssetVersion> one = new List<RefAssetVersion>() { this };
        DownloadAssetBundleMgr.FiltrateNonLanguageAsset(LanguageSelectedWin.currentLanguageType, ref one);
        DownloadAssetBundleMgr.FiltrateNonRegionAsset(ref one);
        return one.Count == 1;
    }

    /// <summary>
    /// An archive installed with the game (its copy under the local path) that is not unpacked to
    /// its load path yet.
    /// </summary>
    public bool IsUncomplessInstallAssetBundle()
    {
        return fromInstal
            && !string.IsNullOrEmpty(sevenZIPUrl)
            && !string.IsNullOrEmpty(loadURL)
            && !System.IO.File.Exists(loadURL);
    }

    /// <summary>
    /// Whether this version of a remote entry is already downloaded to its load path.
    /// </summary>
    public bool IsDownloadedWWW()
    {
        // For install-package .unity3d entries the load URL is the jar: URL built by the manager,
        // not a plain file path.
        return !string.IsNullOrEmpty(loadURL) && System.IO.File.Exists(loadURL);
    }

    /// <summary>
    /// Entries of a loading priority (1 and up) are loaded into memory when their priority is
    /// waited for; priority 0 is loaded when first used.
    /// </summary>
    public bool NeedPreload()
    {
        return Priority > 0;
    }

    public override string GetFirstKeyName()
    {
        return "Path";
    }
    public override void LoadByLine(Dictionary<string, string> _value, int _line)
    {
        // The base call comes first; the fields below are then read by the same column names, and
        // "Path" is also the key column named by GetFirstKeyName.
        base.LoadByLine(_value, _line);
        Path = GetString("Path");
        Version = GetInt("Version");
        Priority = GetInt("Priority");
        Size = GetInt("Size");
        Crc = GetString("Crc");
    }
}

public class RefAssetVersionMgr : Singleton<RefAssetVersionMgr>
{
    /// <summary>
    /// Written by DoRefreshLocalSaveAssetBundle on the calling thread and read by the worker thread
    /// it starts.
    /// </summary>
    private static string rootPath = string.Empty;

    /// <summary>
    /// The merged entry for each table key; this is the set that priority groups, FMOD banks and
    /// the cleanup are built from.
    /// </summary>
    public Dictionary<string, RefAssetVersion> assetVersions = new Dictionary<string, RefAssetVersion>();


    /// <summary>
    /// The same entries keyed by load URL, so a file on disk can be matched back to an entry; a
    /// load URL shared by two entries makes Dictionary.Add throw.
    /// </summary>
    public Dictionary<string, RefAssetVersion> assetVersionsIncludeVer = new Dictionary<string, RefAssetVersion>();

    /// <summary>
    /// 本地安装的资源信息
    /// </summary>
	public Dictionary<string, RefAssetVersion> instalAssetVersions = new Dictionary<string, RefAssetVersion>();


    /// <summary>
    /// 按优先级的资源版本
    /// </summary>
    public Dictionary<int, Dictionary<string, RefAssetVersion>> priorityVersions = new Dictionary<int, Dictionary<string, RefAssetVersion>>();

    /// <summary>
    /// Highest Priority in assetVersions, recomputed by each grouping pass.
    /// </summary>
    public int MaxPriority = 0;


	/// <summary>
    /// 获得DownLoadURL的root
	/// </summary>
	/// <returns>The base URL.</returns>
	public static string GetRemoteBasePath()
	{
		return AssetVersionMgr.Instance.GetRemoteAssetsDownloadCDNURL();
	}


    /// <summary>
    /// 获得安装包的URL
    /// </summary>
    /// <returns>The instal asset path.</returns>
    public static string GetInstallAssetPath()
	{
		string path = string.Empty;

        // A jar:file URL into the assets folder of the archive at dataPath, the form Unity uses to
        // read files packed in an Android APK.
        path = string.Format("jar:file://{0}!/assets", UnityEngine.Application.dataPath);
        
        path = path + "/InstallAssetBundle/" + Unity.GetPlatFormName() + "/";
        return path;
	}

    /// <summary>
	/// 等待初始化
    /// </summary>
    /// <returns>The IE numerator.</returns>
    /// <param name="force">If set to <c>true</c> force.</param>
	public IEnumerator WaitInit(bool force = false)
	{
        CatDebugger.Log(TimeUtil.GetNowTimeString() + " RefAssetVersionMgr WaitInit");
		// Cleared before any loading starts; InitRemoteVersionInfo sets it again and the loop
		// below polls for it once per frame.
		AssetVersionMgr.sIsProcessOK = false;

		if (DebugAsset.Use_InstalAssetBundle)
		{
			string instalAssetInfoPath = RefAssetVersionMgr.GetInstallAssetPath() + "assetversion.txt";
            string instalAssetInfo = LocalSave.readFileByWWW(instalAssetInfoPath);  //加载安装包缓存信息
            // A missing install table is only logged; the remote pass still runs, so assetVersions
            // then holds only remote entries.
            if (instalAssetInfo == null)
			{
				CatDebugger.LogError("加载本地文件失败 assetversion.txt");
				CoDelegator.Coroutine(InitRemoteVersionInfo());
            }
            else
			{
                // Runs synchronously before the remote coroutine starts, so the installed entries
                // are in place when ReAdd merges onto them.
                InitInstal(instalAssetInfo);
                CoDelegator.Coroutine(InitRemoteVersionInfo());
            }

		}
		else
		{
			CatDebugger.Log("Not Use_InstalAssetBundle");
			CoDelegator.Coroutine(InitRemoteVersionInfo());
		}



		while (true)
		{
			if (AssetVersionMgr.sIsProcessOK)
			{
                CatDebugger.Log(TimeUtil.GetNowTimeString() + " RefAssetVersionMgr WaitInit Inited");
                break;
            }
			yield return null;
		}
	}

    /// <summary>
	/// 加载远程RefAssetVersion
    /// </summary>
    /// <returns>The remote version info.</returns>
	IEnumerator InitRemoteVersionInfo()
	{

        CatDebugger.Log(TimeUtil.GetNowTimeString() + " InitRemoteVersionInfo Start");
		// With downloads turned off, ReAdd is skipped and the installed entries from InitInstal
		// stay as the full set.
		if (!DebugAsset.Use_DownloadAssetBundle)
		{
			CatDebugger.Log("Not Use_DownloadAssetBundle");
			AssetVersionMgr.sIsProcessOK = true;
			yield break;
		}
        ReAdd();
        AssetVersionMgr.sIsProcessOK = true;

        yield break;
        

    }

    /// <summary>
    /// 初始化本地的信息
    /// </summary>
    /// <param name="assetInfo">Asset info.</param>
	void InitInstal(string assetInfo)
	{
        CatDebugger.Log("RefAssetVersionMgr InitInstal");
		// On empty input the method returns before Clear, so instalAssetVersions keeps whatever it
		// held before.
		if (assetInfo == null || string.Empty.Equals(assetInfo))
		{
			CatDebugger.LogError("RefAssetVersionMgr Init Failed");
			return;
		}
        instalAssetVersions.Clear();

        //这里不使用Csv.load, 使用定制的Load
		Dictionary<string, Dictionary<string, string>> table = D2TableMgr.LoadTableByText("RefAssetVersion", assetInfo,2, 3);
		BaseRefDataMgr<RefDataMgr>.LoadByTable<string, RefAssetVersion>(this.instalAssetVersions, table);

		string instalV = GetInstallAssetPath();
		foreach (string key in instalAssetVersions.Keys)
		{
			RefAssetVersion refAssetVersion = instalAssetVersions[key];
            string versionPath = "";
            if (refAssetVersion == null)
                continue;
            string ePath = "";
            // An index above 0 is required, so a path without a dot after its first character
            // leaves ePath empty and the entry gets no versioned name.
            if (refAssetVersion.Path.LastIndexOf(".") > 0)
            {
                ePath = refAssetVersion.Path.Substring(refAssetVersion.Path.LastIndexOf("."));
            }
            else
            {
                UnityEngine.Debug.Log("value.Path=" + refAssetVersion.Path);
            }
            if (ePath == ".unity3d" || ePath == ".7z" || ePath == ".bank" || ePath == ".ini")
            {
                if (refAssetVersion.Version > 0)
                {
                    // For example "audio/bgm.7z" at version 2 becomes "audio/bgm_ver2.7z"; version
                    // 0 keeps the plain path.
                    versionPath = refAssetVersion.Path.Substring(0, refAssetVersion.Path.LastIndexOf(".")) + "_ver" + refAssetVersion.Version + ePath;
                }
                
            }
            refAssetVersion.VersionPath = versionPath;
            // VersionPath was stored above while still empty, so only the local variable falls
            // back to Path here.
            if (versionPath == "")
            {
                versionPath = refAssetVersion.Path;
            }
            
			// Bundles are loaded straight from the package, so load URL and source URL are the
			// same.
			if (ePath == ".unity3d")
			{
                refAssetVersion.SetLoadUrl(instalV + versionPath);
                refAssetVersion.SetUrl(instalV + versionPath);
				refAssetVersion.SetFromInstal (true);
			}
            else
            {
                string lsp = LocalSave.GetLocalPath();
                
                // A packed archive is loaded as its unpacked file: "audio/bgm_ver2.7z" loads from
                // "<local>audio/bgm_ver2.bank", any other .7z as a .unity3d under the local path.
                if (versionPath.StartsWith("audio/"))
                {
                    lsp += versionPath.Replace(".7z", ".bank");
                }
                else
                {
                    lsp += versionPath.Replace(".7z", ".unity3d");
                }

                refAssetVersion.SetLoadUrl(lsp);

                refAssetVersion.SetUrl(instalV + versionPath);
                if (ePath == ".7z")
                {
                    // The archive's own local copy; IsUncomplessInstallAssetBundle checks this
                    // against the load path to see if it still needs unpacking.
                    refAssetVersion.SevenZIPUrl = LocalSave.GetLocalPath() + versionPath;
                }

                refAssetVersion.SetFromInstal (true);

			}


		}
        InitByInstal();

        RefreshAssetVersionByPriority();
	}

    /// <summary>
    /// 从安装的资源初始化信息
    /// </summary>
	void InitByInstal()
	{
        // Resets both maps to exactly the installed entries, so each ReAdd starts from the package
        // state and not from an earlier merge.
        MaxPriority = 0;
		assetVersions.Clear();
		assetVersionsIncludeVer.Clear();

		foreach (string key in instalAssetVersions.Keys)
		{
			RefAssetVersion asset = instalAssetVersions[key];
			assetVersions.Add(key, asset);
			assetVersionsIncludeVer.Add(asset.GetLoadUrl(), asset);
		}
	}

    /// <summary>
    /// 重新添加
    /// </summary>
    void ReAdd()
    {
		Dictionary<string, RefAssetVersion> cache;
		
		// Remote rows keyed like the install table; AssetVersionMgr is expected to have filled
		// this before InitRemoteVersionInfo runs.
		cache = AssetVersionMgr.sRemoteAssetVersionTxtDic;
		
        InitByInstal();
        string basePath = GetRemoteBasePath();
        foreach (string key in cache.Keys)
        {
            RefAssetVersion value = cache[key];

            if (value == null)
            {
                continue;
            }
            string localPath = value.Path;	

            string url = basePath + localPath;
            // Default for unversioned entries: source and load paths both use Path as is, with no
            // .7z renaming.
            string loadUrl = LocalSave.GetLocalPath() + localPath;

            // As in InitInstal, a remote Path without a dot after its first character leaves ePath empty.
            string ePath = value.Path.LastIndexOf(".") > 0 ? value.Path.Substring(value.Path.LastIndexOf(".")) : "";
            if (ePath == ".unity3d" || ePath == ".7z"  ||ePath == ".bank" || ePath == ".ini")
            {
                if (value.Version > 0)
                {
                        // Same renaming as InitInstal, but the source URL is on the CDN and the
                        // load URL is under the local path, e.g. version 4 of "ui/main.unity3d"
                        // loads from "<local>ui/main_ver4.unity3d".
                        localPath = value.Path.Substring(0, value.Path.LastIndexOf(".")) + "_ver" + value.Version + ePath;

                        url = basePath + localPath;
                        value.VersionPath = localPath;
                        if (localPath.StartsWith("audio/"))
                        {
                            loadUrl = LocalSave.GetLocalPath() + localPath.Replace(".7z", ".bank");
                        }
                        else
                        {
                            loadUrl = LocalSave.GetLocalPath() + localPath.Replace(".7z", ".unity3d");
                        }
                        if (ePath == ".7z")
                        {
                            value.SevenZIPUrl = LocalSave.GetLocalPath() + localPath;
                        }
                }
            }

            // The remote entry gets its URLs even if the merge below keeps the installed entry
            // instead.
            value.SetUrl(url);
			value.SetLoadUrl (loadUrl);



            //修改资源优先级
            RefAssetVersion version = null;
            if (assetVersions.TryGetValue(key, out version))
            {
                // Only a strictly newer version wins: installed v3 with remote v3 keeps the
                // package copy, while remote v4 replaces it and swaps its load-URL key.
                if (value.Version > version.Version)
                {
                    assetVersions[key] = value;
                    if (assetVersionsIncludeVer.ContainsKey(version.GetLoadUrl()))
                    {
                        assetVersionsIncludeVer.Remove(version.GetLoadUrl());
                    }
                    assetVersionsIncludeVer.Add(value.GetLoadUrl(), value);
                }
            }
            else
            {
                assetVersions.Add(key, value);
                assetVersionsIncludeVer.Add(value.GetLoadUrl(), value);
            }
        }
        //根据优先级分组
        RefreshAssetVersionByPriority();

		CatDebugger.Log(string.Format("RefAssetVersionMgr, cnt: {0}, maxPriority: {1}", assetVersions.Count, MaxPriority));
    }
    
    /// <summary>
	/// 刷新按优先级分组的资源版本
    /// </summary>
    void RefreshAssetVersionByPriority()
    {
        // Rebuilt from scratch from assetVersions; InitInstal and ReAdd both end here, so groups
        // and FMOD data follow the latest merge.
        MaxPriority = 0;
        priorityVersions.Clear();

        FMODManager.GetInstances().clearBankFileName();

        foreach (RefAssetVersion asset in assetVersions.Values)
        {
            Dictionary<string, RefAssetVersion> perPriority = null;
            if (!priorityVersions.TryGetValue(asset.Priority, out perPriority))
            {
                perPriority = new Dictionary<string, RefAssetVersion>();
                priorityVersions.Add(asset.Priority, perPriority);
            }
            // Within a group entries are keyed by Path.
            perPriority.Add(asset.Path, asset);
            if (asset.Priority > MaxPriority)
            {
                MaxPriority = asset.Priority;
            }
            
            string path = asset.Path;
            if (path.StartsWith("audio/"))
            {
                // Every "audio/" entry tells FMODManager its version and load path, after the
                // clear above removed earlier names.
                FMODManager.GetInstances().SetBankFileName(asset.Path, asset.Version);
                FMODManager.GetInstances().SetBankLoadPath(asset.Path, asset.GetLoadUrl());
            }
        }
    }


    /// <summary>
    /// 刷新本地存储的AssetBundle
    /// 资源表优先下载最新版本,如果没有下载最新版本则使用当前版本.
    /// 所以需要删除掉旧版本.
    /// </summary>
	[System.Obsolete("废弃")]
	public void refreshLocalSaveAssetBundle()
	{
		foreach (RefAssetVersion value in assetVersions.Values)
		{
			// File extension of the entry; only bundle, archive, bank and ini entries are compared
			// against files in their folder.
			string ePath = value.Path.Substring(value.Path.LastIndexOf("."));
			string curDirPath = System.IO.Path.GetDirectoryName(value.GetLoadUrl());
			
			if (ePath == ".unity3d" || ePath == ".7z" || ePath == ".bank" || ePath == ".ini")
			{
				if (Directory.Exists(curDirPath))
				{
					string curName = System.IO.Path.GetFileName(value.GetLoadUrl());
					string[] files = Directory.GetFiles(curDirPath);
					foreach (string file in files)
					{

                        string uePath = file.Substring(file.LastIndexOf("."));
						if (uePath == ".unity3d" || uePath == ".7z" || uePath == ".bank" || uePath == ".ini")
						{
							// Files are matched by the name before the last underscore: current
							// "main_ver4.unity3d" and file "main_ver3.unity3d" share "main", so
							// the older file is removed.
							if (file.LastIndexOf("_") > 0 && curName.LastIndexOf("_")>0)
							{
                                string fKey = System.IO.Path.GetFileName(file).Substring(0, System.IO.Path.GetFileName(file).LastIndexOf("_"));
								if (curName != System.IO.Path.GetFileName(file) && curName.Substring(0, curName.LastIndexOf("_")) == fKey)
								{
									if (System.IO.File.Exists(file))
									{
                                        // For these name prefixes the whole folder is emptied and
                                        // the scan of that folder stops, not only the older file
                                        // removed.
                                        if (curName.StartsWith("level_") || curName.StartsWith("effect_") || curName.StartsWith("mobbattleactor_") || curName.StartsWith("actormats_"))
                                        {
                                            foreach (string allFile in files)
                                            {
                                                LocalSave.DeleteFile(allFile);
                                            }
                                            break;
                                        }
                                        else
                                        {
                                            System.IO.File.Delete(file);
                                        }
									}
								}
							}
						}
					}
				}
			}
		}
	}










	public void DoRefreshLocalSaveAssetBundle()
	{
		// The local path is read here, before the thread starts; the worker uses only the stored
		// string.
		rootPath = LocalSave.GetLocalPath();

		// The worker reads assetVersionsIncludeVer while it runs, so this should follow the
		// finished merge.
		Thread thread = new Thread(RefreshLocalSaveAssetBundle2);
		thread.Start();

	}



	public void RefreshLocalSaveAssetBundle2()
	{

		if (string.IsNullOrEmpty(rootPath))
		{
			Debug.LogError("rootPath is error!");
			return;
		}

		IList<FileInfo> files = GetFiles(rootPath);
		for (int i = 0; i < files.Count; i++)
		{
			FileInfo file = files[i];
			string url = file.FullName.Replace('\\', '/');

			// Server marker files, debug files and version tables are never removed.
			if (file.Name.Contains("test.server") || file.Name.Contains("mechanist.server") || file.Name.Contains("external.server")||file.Name.Contains("debug") || file.Name.Contains("assetversion"))
			{
				continue;
			}

			if (assetVersionsIncludeVer.Count > 0 && !assetVersionsIncludeVer.ContainsKey(url))
			{
				try
				{
					// Only bundle, ini and bank files are removed; .7z archives and other files
					// are left, and a failed delete is ignored.
					if (file.Extension.Equals(".unity3d") || file.Extension.Equals(".ini") || file.Extension.Equals(".bank"))
					{
						Debug.Log("删除无用资源文件"+file.Name);
						file.Delete();
					}
				}
				catch
				{
				}
			}
		}
	}


	/// <summary>
	/// Depth first: each subdirectory is added before its children; a subtree that fails is
	/// skipped, but errors listing strPath itself are not caught here.
	/// </summary>
	private static void GetDirectorys(string strPath, ref List<string> lstDirect)
	{
		DirectoryInfo dir = new DirectoryInfo(strPath);
		DirectoryInfo[] subDirs = dir.GetDirectories();
		foreach (DirectoryInfo subDir in subDirs)
		{
			try
			{
				lstDirect.Add(subDir.FullName);
				GetDirectorys(subDir.FullName, ref lstDirect);
			}
			catch
			{
			}
		}
	}

	//获取所有文件目录
	private static IList<FileInfo> GetFiles(string strPath)
	{
		List<FileInfo> allFiles = new List<FileInfo>();
		List<string> lstDir = new List<string>();
		// The root itself is listed first, so files directly under it are included.
		lstDir.Add(strPath);
		DirectoryInfo dir = null;
		GetDirectorys(strPath, ref lstDir);
		foreach (string sPath in lstDir)
		{
			try
			{
				dir = new DirectoryInfo(sPath);
				allFiles.AddRange(dir.GetFiles());
			}
			catch
			{
			}
		}
		return allFiles;
	}


    /// <summary>
    /// Cumulative: cur 2 returns priorities 1 and 2 together; priority 0 is never included and cur
    /// below 1 gives an empty list.
    /// </summary>
    public List<RefAssetVersion> FilterToPriority(int cur)
    {
        List<RefAssetVersion> result = new List<RefAssetVersion>();
        for (int i = 1; i <= cur; i++)
        {
            Dictionary<string, RefAssetVersion> perPriority = null;
            if (priorityVersions.TryGetValue(i, out perPriority))
            {
                result.AddRange(perPriority.Values);
            }
        }

        return result;
    }


    /// <summary>
    /// Only the one group asked for, priority 0 included; an unknown priority gives an empty list.
    /// </summary>
    public List<RefAssetVersion> GetPriorityList(int cur)
    {
        List<RefAssetVersion> result = new List<RefAssetVersion>();
        Dictionary<string, RefAssetVersion> perPriority = null;
        if (priorityVersions.TryGetValue(cur, out perPriority))
        {
            result.AddRange(perPriority.Values);
        }

        return result;
    }
}
