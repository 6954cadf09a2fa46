/*
 * Draws a right-aligned debug panel with Unity's immediate-mode GUI that switches where assets
 * load from and runs cleanup actions. Every option is a static property that reads and writes
 * LocalSave under a key equal to its own name, so the panel and any other reader share one stored
 * value; nothing is cached in the class. OnGUI draws only while the static isOpen is true. The
 * Close button clears it, and nothing in this class sets it back. Each pass applies the toggles
 * first and then enforces the all-local and all-bundle rules, so those rules override individual
 * boxes.
 */
using UnityEngine;

/// <summary>
/// 用于在安卓端进行资源加载选项配置.
/// HowToUse: 将 DebugAsset.cs 挂在 场景下 例如 Camera 对象下.更好的效果就是将这段代码复制到游戏最开始执行的类中
/// 默认释放此方法.如果开始释放,执行:isOpen = true;
/// 
/// Important !!! : DebugAsset.isOpen = true; 编译,开始Debug

/// 由于调试是在Android中展示，所以设计UI界面时，应尽量简单，且方便手指操作
/// </summary>
public class DebugAsset : MonoBehaviour {
    /// <summary>
    /// Static, so it is shared by every DebugAsset component and readable without an instance.
    /// </summary>
    public static bool isOpen = false;                          //是否开启 Debug 模式

    /// <summary>
    /// No control on the panel edits this value, and none edits CompressAsset_7z either.
    /// </summary>
    public static string Asset_Url
    {
        get { return LocalSave.GetString("Asset_Url"); }
        set { LocalSave.SetString("Asset_Url", value); }
    }
    public static bool Use_InstalAssetBundle    //是否使用安装包中自带的 AssetBundle 
    {
        get { return LocalSave.GetBool("Use_InstalAssetBundle"); }
        set { LocalSave.SetBool("Use_InstalAssetBundle", value); }
    }
    
    public static bool Use_DownloadAssetBundle  //是否使用从服务器最新下载的  AssetBundle 
    {
        get { return LocalSave.GetBool("Use_DownloadAssetBundle"); }
        set { LocalSave.SetBool("Use_DownloadAssetBundle", value); }
    }
    
    /// <summary>
    /// Whether the bundles are shipped and downloaded as .7z archives, unpacked after download
    /// (otherwise a download is the bundle itself, saved as it came).
    /// </summary>
    public static bool CompressAsset_7z
    {
        get { return LocalSave.GetBool("CompressAsset_7z"); }
        set { LocalSave.SetBool("CompressAsset_7z", value); }
    }

    /// <summary> 是否使用不用资源镜像 , 这个模式用于将资源打包进安装包</summary>
    public static bool Use_localAllAssets 
    {
        get { return LocalSave.GetBool("Use_localAllAssets"); }
        set { LocalSave.SetBool("Use_localAllAssets", value); }
    }

    /// <summary> 是否使用AssetBundle</summary>
    public static bool Use_AllAssetBundle
    {
        get { return LocalSave.GetBool("Use_AllAssetBundle"); }
        set { LocalSave.SetBool("Use_AllAssetBundle", value); }
    }

    /// <summary> 是否使用本地的Level资源 </summary>
    public static bool Use_localLevelAssets
    {
        get { return LocalSave.GetBool("Use_localLevelAssets"); }
        set { LocalSave.SetBool("Use_localLevelAssets", value); }
    }

    /// <summary> 是否使用本地Refdata的资源</summary>
    public static bool Use_localRefdataAssets
    {
        get { return LocalSave.GetBool("Use_localRefdataAssets"); }
        set { LocalSave.SetBool("Use_localRefdataAssets", value); }
    }

    /// <summary> 是否使用本地UI的资源</summary>
    public static bool Use_localUIAssets
    {
        get { return LocalSave.GetBool("Use_localUIAssets"); }
        set { LocalSave.SetBool("Use_localUIAssets", value); }
    }

    /// <summary> 是否使用本地DungeonStatic的资源</summary>
    public static bool Use_localDungeonStaticAssets
    {
        get { return LocalSave.GetBool("Use_localDungeonStaticAssets"); }
        set { LocalSave.SetBool("Use_localDungeonStaticAssets", value); }
    }

    /// <summary> 是否使用本地Mob的资源</summary>
    public static bool Use_localMobAssets
    {
        get { return LocalSave.GetBool("Use_localMobAssets"); }
        set { LocalSave.SetBool("Use_localMobAssets", value); }
    }

    /// <summary> 是否使用本地Audio的资源</summary>
    public static bool Use_localAudioAssets
    {
        get { return LocalSave.GetBool("Use_localAudioAssets"); }
        set { LocalSave.SetBool("Use_localAudioAssets", value); }
    }

    /// <summary> 是否使用本地Effect的资源</summary>
    public static bool Use_localEffectAssets
    {
        get { return LocalSave.GetBool("Use_localEffectAssets"); }
        set { LocalSave.SetBool("Use_localEffectAssets", value); }
    }

    /// <summary> 是否使用本地Lua的资源</summary>
    public static bool Use_localLuaAssets
    {
        get { return LocalSave.GetBool("Use_localLuaAssets"); }
        set { LocalSave.SetBool("Use_localLuaAssets", value); }
    }

    /// <summary>
    /// Each top-level file in LocalSave.GetLocalPath() is deleted unless its path contains one of
    /// the four substrings; every subdirectory is then removed with all its contents, with no name
    /// exceptions. The match is case-sensitive and covers the whole returned path, folder included.
    /// So debug_log.txt survives, Debug.txt does not, and a folder path containing "debug" would
    /// keep every file. An exception from any delete ends the method and leaves the remaining
    /// entries in place.
    /// </summary>
    public static void DeleteABCache()
    {
        string[] filePathes   = System.IO.Directory.GetFiles(LocalSave.GetLocalPath());
        for( int i = 0; i < filePathes.Length; i++ )
        {
            if( filePathes[i].Contains("test.server") || filePathes[i].Contains("mechanist.server") || filePathes[i].Contains("external.server") || filePathes[i].Contains("debug") )
            {
                continue;
            }
            else
            {
                System.IO.File.Delete(filePathes[i]);
            }
        }
        string[] directoryPathes = System.IO.Directory.GetDirectories(LocalSave.GetLocalPath());
        for( int i = 0; i < directoryPathes.Length; i++ )
        {
            // The Exists check skips an entry that vanished after listing. Delete with true
            // removes the folder's contents recursively.
            if( System.IO.Directory.Exists(directoryPathes[i]) )
            {
                System.IO.Directory.Delete(directoryPathes[i], true);
            }
        }
    }

    /// <summary>
    /// Unity may call OnGUI several times per frame, once per GUI event, so the panel is rebuilt
    /// and its toggles reapplied on each call.
    /// </summary>
    public void OnGUI()
    {
        if (!isOpen)
        {
            return;
        }

        Show_Open();
    }

    /// <summary>
    /// Lays out two columns anchored to the right edge, in pixels: the first holds Close and the
    /// option toggles, the second the action buttons.
    /// </summary>
    private void Show_Open()
    {
        int left = Screen.width - 150;
        int top = 10;
        int width = 150;
        // Row height scales against a 640-pixel reference screen height, multiplying before
        // dividing so integer division loses little. At 1080 pixels, 30 * 1080 / 640 = 32400 / 640
        // = 50; dividing first would give 1080 / 640 = 1 and a height of 30.
        int height = 30 * Screen.height / 640;
        if (GUI.Button(new Rect(left, top, width, height), "Close"))
        {
            // Takes effect from the next OnGUI call; the rest of this pass still draws.
            isOpen = false;
        }

        top += height;
        //           left, top, width, height
        Use_InstalAssetBundle = GUI.Toggle(new Rect(left, top, width, height), Use_InstalAssetBundle, "Use_InstalAB");
        top += height;

        Use_DownloadAssetBundle = GUI.Toggle(new Rect(left, top, width, height), Use_DownloadAssetBundle, "Use_DownloadAB");
        top += height + 10;

        Use_localAllAssets  = GUI.Toggle(new Rect(left, top, width, height), Use_localAllAssets, "不读AssetBundle资源");
        top += height;

        Use_AllAssetBundle  = GUI.Toggle(new Rect(left, top, width, height), Use_AllAssetBundle, "不读本地资源");
        top += height + 10;

        Use_localUIAssets           = GUI.Toggle(new Rect(left, top, width, height), Use_localUIAssets,              "Use_local_UI");
        top += height;
        Use_localAudioAssets        = GUI.Toggle(new Rect(left, top, width, height), Use_localAudioAssets,           "Use_local_Audio");
        top += height;
        Use_localDungeonStaticAssets= GUI.Toggle(new Rect(left, top, width, height), Use_localDungeonStaticAssets,   "Use_local_DungeonStatic");
        top += height;
        Use_localEffectAssets       = GUI.Toggle(new Rect(left, top, width, height), Use_localEffectAssets,          "Use_local_Effect");
        top += height;
        // The Level, Map and Scene boxes are all bound to Use_localLevelAssets, so they always
        // show the same state, and clicking any one flips the shared flag.
        Use_localLevelAssets        = GUI.Toggle(new Rect(left, top, width, height), Use_localLevelAssets,           "Use_local_Level");
        top += height;
        Use_localLevelAssets        = GUI.Toggle(new Rect(left, top, width, height), Use_localLevelAssets,           "Use_local_Map");
        top += height;
        Use_localLevelAssets        = GUI.Toggle(new Rect(left, top, width, height), Use_localLevelAssets,           "Use_local_Scene");
        top += height;
        Use_localLuaAssets          = GUI.Toggle(new Rect(left, top, width, height), Use_localLuaAssets,             "Use_local_Lua");
        top += height;
        Use_localMobAssets          = GUI.Toggle(new Rect(left, top, width, height), Use_localMobAssets,             "Use_local_Mob");
        top += height;
        Use_localRefdataAssets      = GUI.Toggle(new Rect(left, top, width, height), Use_localRefdataAssets,         "Use_local_Refdata");

        // Runs after the toggles, so it overrides them in the same pass: while this is on,
        // unticking any local box is undone at once. It also clears Use_AllAssetBundle before the
        // next check, so the block below cannot run in this pass.
        if( Use_localAllAssets )
        {
            Use_AllAssetBundle              = false;

            Use_localUIAssets               = true;
            Use_localAudioAssets            = true;
            Use_localDungeonStaticAssets    = true;
            Use_localEffectAssets           = true;
            Use_localLevelAssets            = true;
            Use_localLuaAssets              = true;
            Use_localMobAssets              = true;
            Use_localRefdataAssets          = true;

            Use_InstalAssetBundle           = false;
            Use_DownloadAssetBundle         = false;
        }

        // Reached only with Use_localAllAssets already off, so when both are ticked the all-local
        // choice wins. For example, with all-local on, ticking the all-bundle box sets it true,
        // the block above sets it false again, and it cannot stay on until all-local is unticked.
        // The install and download flags are left as they are here.
        if( Use_AllAssetBundle )
        {
            Use_localAllAssets              = false;

            Use_localUIAssets               = false;
            Use_localAudioAssets            = false;
            Use_localDungeonStaticAssets    = false;
            Use_localEffectAssets           = false;
            Use_localLevelAssets            = false;
            Use_localLuaAssets              = false;
            Use_localMobAssets              = false;
            Use_localRefdataAssets          = false;
        }

        // The second column sits 300 pixels left of the first, is 250 wide, and each row is 10
        // pixels taller. Top is advanced once before the first button, so that button starts one
        // row below 10.
        left                    = Screen.width - 150 - 300;
        top                     = 10;
        width                   = 250;
        height                  = 30 * Screen.height / 640 + 10;

        top += height;
        if (GUI.Button(new Rect(left, top, width, height), "UnLoadAllAssetBundle(true,true,true)"))
        {
            // The three unload buttons differ only in the first two arguments they pass.
            Singleton<UnLoadAssetBundle>.Instance.UnLoadAllAssetBundle(true, true, true);
        }

        top += height;
        if (GUI.Button(new Rect(left, top, width, height), "UnLoadAllAssetBundle(false,true,true)"))
        {
            Singleton<UnLoadAssetBundle>.Instance.UnLoadAllAssetBundle(false, true, true);
        }

        top += height;
        if (GUI.Button(new Rect(left, top, width, height), "UnLoadAllAssetBundle(false,false,true)"))
        {
            Singleton<UnLoadAssetBundle>.Instance.UnLoadAllAssetBundle(false, false, true);
        }

        top += height;
        if (GUI.Button(new Rect(left, top, width, height), "Resources.UnloadUnusedAssets()"))
        {
            // Unity returns an AsyncOperation here that is not waited on, so the unloading can
            // finish in later frames.
            Resources.UnloadUnusedAssets();
        }

        top += height;
        if (GUI.Button(new Rect(left, top, width, height), "System.GC.Collect()"))
        {
            System.GC.Collect();
        }
        
        top                    += height;
        if (GUI.Button(new Rect(left, top, width, height), "清除本地资源文件"))
        {
            // Runs the deletion inside the GUI call, so the frame waits until every file and
            // folder has been handled.
            DeleteABCache();
        }

        top                    += height;
        if (GUI.Button(new Rect(left, top, width, height), "退出游戏"))
        {
            // Application.Quit has no effect when running in the Unity editor.
            Application.Quit();
        }
        
        top                    += height;
        if (GUI.Button(new Rect(left, top, width, height), "设置中文"))
        {
            LanguageSelectedWin.currentLanguageType = "CH";
            Singleton<RefDataMgr>.Instance.InitLanguage(true, true, null, null);
        }
        
        left                   = Screen.width - 150 - 600;
        top                    = 10;
        width                  = 100;
        height                 = 40 * Screen.height / 640;
    }
}
