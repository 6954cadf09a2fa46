/*
 * Loads named assets and scenes out of asset bundles on disk, using a per-category dependency
 * table that maps each asset name to the bundle files it needs. For a category (effect, level,
 * mobmats, mobprefab) the table is parsed lazily from a text file whose path comes from
 * RefAssetVersionMgr. GetAssetBundle walks the asset's list in order, reusing bundles cached in
 * UnLoadAssetBundle and loading missing ones from the path a version record gives, and registers
 * the last entry as the asset's main bundle. LoadAsset, LoadAssetAsync and Co_LoadAsset then pull
 * the asset from that main bundle, while LoadLevel loads a scene's bundles the same way before
 * asking Unity to load the scene.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class LoadAssetBundle : Singleton<LoadAssetBundle>
{
    /// <summary>
    /// Category keys; the first four select a dependency table in GetLoadSomeAssetBundleDic, and a
    /// category key is also the first key under which UnLoadAssetBundle caches bundles.
    /// </summary>
    public static string EFFECT_ASSETBUNDLE_NAME     = "effect";
    public static string LEVELS_ASSETBUNDLE_NAME     = "level";
    public static string MOB_MATS_ASSETBUNDLE_NAME   = "mobmats";
    public static string MOB_PREFAB_ASSETBUNDLE_NAME = "mobprefab";
    public static string SHARED_ASSETBUNDLE_NAME     = "shared.unity3d";

    /// <summary>
    /// Table paths used as keys into RefAssetVersionMgr.assetVersions, e.g.
    /// "effect/effect_loadSomeAssetBundle.ini".
    /// </summary>
    private string mEffect_LoadSomeAssetBundle_ShortPath   = EFFECT_ASSETBUNDLE_NAME + "/effect_loadSomeAssetBundle.ini";
    private string mLevels_LoadSomeAssetBundle_ShortPath   = LEVELS_ASSETBUNDLE_NAME + "/level_loadSomeAssetBundle.ini";
    private string mMobMats_LoadSomeAssetBundle_ShortPath  = MOB_MATS_ASSETBUNDLE_NAME + "/mobmats_loadSomeAssetBundle.ini";
    private string mMobPrefab_LoadSomeAssetBundle_ShortPath= MOB_PREFAB_ASSETBUNDLE_NAME + "/mobprefab_loadSomeAssetBundle.ini";
    /// <summary>
    /// Parsed tables: asset name to the ordered list of bundle entries it needs. They are filled on
    /// first use while empty, so a table that failed to load (and stays empty) is re-parsed on
    /// every lookup.
    /// </summary>
    public Dictionary<string, List<string>> mEffect_LoadSomeAssetBundleDic   = new Dictionary<string, List<string>>();
    public Dictionary<string, List<string>> mLevels_LoadSomeAssetBundleDic   = new Dictionary<string, List<string>>();
    public Dictionary<string, List<string>> mMobMats_LoadSomeAssetBundleDic  = new Dictionary<string, List<string>>();
    public Dictionary<string, List<string>> mMobPrefab_LoadSomeAssetBundleDic= new Dictionary<string, List<string>>(); 

	/// <summary>
	/// Synchronous load from a full path produced by RefAssetVersion.GetLoadUrl; callers check the
	/// result for null.
	/// </summary>
	public static AssetBundle LoadABFromFile(string _shortUrl)
	{
        return AssetBundle.CreateFromFile(_shortUrl);
	}

    public void InitLoadAssetBundleDic(ref Dictionary<string, List<string>> _dic, string _shortPath)
    {
        RefAssetVersion version = null;
        // A missing version record only logs and returns, leaving the table empty so the next
        // lookup retries.
        if (!RefAssetVersionMgr.Instance.assetVersions.TryGetValue(_shortPath, out version))
        {
            CatDebugger.LogError("RefAssetVersionMgr not exist info for " + _shortPath);
            return;
        }
        string filePath = version.GetLoadUrl();
        // The ref parameter lets a null field be replaced with a fresh dictionary before filling.
        if (_dic == null)
        {
            _dic = new Dictionary<string, List<string>>();
        }
        if (filePath == null||filePath.Length < 1)
        {
            CatDebugger.LogError("加载本地加载资源配置表失败，原因 filePath==null");
            return;
        }
        string fileContent = null;
        // Tries LocalSave.readFile first and falls back to readFileByWWW when it returns nothing.
        fileContent = LocalSave.readFile(filePath);
        if (fileContent == null || fileContent.Length < 1)
        {
            fileContent = LocalSave.readFileByWWW(filePath);
            if (fileContent == null || fileContent.Length < 1)
            {
                CatDebugger.LogError("加载本地加载资源配置表失败，原因 fileContent == null");
                return;
            }
        }
        var cut = fileContent.Split(new[] { "@_dps_num_@" }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string fileLineCut in cut)
        {
            var args = fileLineCut.Split(new[] { "@_dps_key_@" }, StringSplitOptions.RemoveEmptyEntries);
            // A name with no list part, or an empty one, maps to an empty list, so GetAssetBundle
            // loads nothing for it from this table.
            if (args.Length < 2 || args[1] == string.Empty)
            {
                List<string> values = new List<string>();
                _dic.Add(args[0], values);
            }
            else
            {
                var importAsset = args[1].Split(new[] { "@_dps_info_@" }, StringSplitOptions.RemoveEmptyEntries);
                List<string> values = new List<string>(importAsset);
                _dic.Add(args[0], values);
            }
        }
    }
    /// <summary>
    /// Maps a category key to its table, parsing the file on first use. An unrecognized key returns
    /// null, which GetAssetBundle treats like a name missing from the table.
    /// </summary>
    private Dictionary<string, List<string>> GetLoadSomeAssetBundleDic(string _shortUrl)
    {
        Dictionary<string, List<string>> loadSomeABDic = null;
        if (_shortUrl == EFFECT_ASSETBUNDLE_NAME)
        {
            if (mEffect_LoadSomeAssetBundleDic.Count < 1)
            {
                InitLoadAssetBundleDic(ref mEffect_LoadSomeAssetBundleDic, mEffect_LoadSomeAssetBundle_ShortPath);//init
            }
            loadSomeABDic = mEffect_LoadSomeAssetBundleDic;
        }
        else if (_shortUrl == LEVELS_ASSETBUNDLE_NAME)
        {
            if (mLevels_LoadSomeAssetBundleDic.Count < 1)
            {
                InitLoadAssetBundleDic(ref mLevels_LoadSomeAssetBundleDic, mLevels_LoadSomeAssetBundle_ShortPath);//init
            }
            loadSomeABDic = mLevels_LoadSomeAssetBundleDic;
        }
        else if (_shortUrl == MOB_MATS_ASSETBUNDLE_NAME)
        {
            if (mMobMats_LoadSomeAssetBundleDic.Count < 1)
            {
                InitLoadAssetBundleDic(ref mMobMats_LoadSomeAssetBundleDic, mMobMats_LoadSomeAssetBundle_ShortPath);//init
            }

            loadSomeABDic = mMobMats_LoadSomeAssetBundleDic;
        }
        else if (_shortUrl == MOB_PREFAB_ASSETBUNDLE_NAME)
        {
            if (mMobPrefab_LoadSomeAssetBundleDic.Count < 1)
            {
                InitLoadAssetBundleDic(ref mMobPrefab_LoadSomeAssetBundleDic, mMobPrefab_LoadSomeAssetBundle_ShortPath);//init
            }
            loadSomeABDic = mMobPrefab_LoadSomeAssetBundleDic;
        }
        return loadSomeABDic;
    }
    /// <summary>
    /// Returns the main bundle for _name. A cached main bundle is returned at once; otherwise each
    /// listed entry is taken from the cache or loaded from disk, and the final cache lookup returns
    /// whatever was registered as main. The table must therefore list the bundle that holds the
    /// asset last, after its dependencies.
    /// </summary>
    private AssetBundle GetAssetBundle(string _shortUrl, string _name, bool _logError = true)
    {
        string assetName = _name;
        Dictionary<string, List<string>> loadSomeABDic = GetLoadSomeAssetBundleDic(_shortUrl);
        var assetBundle_key = _shortUrl;
        var ab = Singleton<UnLoadAssetBundle>.Instance.GetLocalAssetBundle(assetBundle_key, assetName, true, false);
        if (ab != null)
        {
            return ab;
        }
        List<string> needOtherLoadAssetBundle = null;
        // When the name is not in the table the list is empty, the loop does nothing, and the
        // result is just the second cache lookup.
        if (loadSomeABDic != null && loadSomeABDic.ContainsKey(assetName))
        {
            needOtherLoadAssetBundle = loadSomeABDic[assetName];
        }
        else
        {
            if (_logError)
            {
                CatDebugger.LogError(string.Format("----------assetbundle:{0}加载失败，原因：加载配置表里面没有该项！", assetName));
            }
            needOtherLoadAssetBundle = new List<string>();
        }

        int loopNum = 0;
        foreach (var needOtherShortUrl in needOtherLoadAssetBundle)
        {
            loopNum++;
            string fileShortName = string.Empty;
            // Entries carry a "_ver" suffix that is cut off to get the file's short name, e.g.
            // "fx_a_ver3" becomes "fx_a". If "_ver" is absent or starts at index 0 or 1, the short
            // name stays empty.
            if (needOtherShortUrl.LastIndexOf("_ver") > 1)
            {
                fileShortName = needOtherShortUrl.Substring(0, needOtherShortUrl.LastIndexOf("_ver"));
            }
            var oneAB = Singleton<UnLoadAssetBundle>.Instance.GetOneAssetBundle(assetBundle_key, assetName, fileShortName);
            if (oneAB != null)
            {
                // loopNum equals Count only on the last entry, which is registered as the main
                // bundle even when it came from the cache.
                if (loopNum == needOtherLoadAssetBundle.Count)
                {
                    Singleton<UnLoadAssetBundle>.Instance.saveLocalMainAssetBundle(assetBundle_key, assetName, oneAB);
                }
                continue;
            }
            else
            {
                StringBuilder bb = new StringBuilder();
                bb.Append(assetBundle_key);
                bb.Append("/");
                bb.Append(fileShortName);
                RefAssetVersion version = null;
                // The version record key is "category/short.unity3d", with "category/short.7z"
                // tried next, e.g. "effect/fx_a.unity3d" then "effect/fx_a.7z". If neither exists
                // the whole call returns null, while bundles already loaded earlier in this loop
                // stay cached.
                RefAssetVersionMgr.Instance.assetVersions.TryGetValue(string.Format("{0}.unity3d", bb.ToString()), out version);
                if (version == null)
                {
                    RefAssetVersionMgr.Instance.assetVersions.TryGetValue(string.Format("{0}.7z", bb.ToString()), out version);
                    if (version == null)
                    {
                        CatDebugger.LogError(string.Format("-----RefAssetVersionMgr.Instance.assetVersions.TryGetValue AssetBundle is Null name={0}", bb.ToString()));
                        return null;
                    }
                }
                string filePath = version.GetLoadUrl();
                
                filePath = version.GetLoadUrl();
                // A failed load is only logged and the loop goes on; if it was the last entry, no
                // main bundle is registered and the final lookup may return null.
                AssetBundle needOtherAb = LoadABFromFile(filePath);
                if (needOtherAb != null)
                {
                    if (loopNum == needOtherLoadAssetBundle.Count)
                    {
                        Singleton<UnLoadAssetBundle>.Instance.saveLocalMainAssetBundle(assetBundle_key, assetName, needOtherAb);
                    }
                    Singleton<UnLoadAssetBundle>.Instance.saveLocalAssetBundle(assetBundle_key, assetName, fileShortName, needOtherAb, false, true);
                }
                else
                {
                    CatDebugger.LogError(filePath);
                }
                continue;
            }
        }
        ab = Singleton<UnLoadAssetBundle>.Instance.GetLocalAssetBundle(assetBundle_key, assetName, true, false);
        return ab;
    }

    /// <summary>
    /// Same walk as GetAssetBundle but for the level category and without registering a main
    /// bundle, because the scene is then loaded by name through Application. Nothing is loaded when
    /// DebugAsset.Use_localLevelAssets is set.
    /// </summary>
    private void LoadSceneAssetBundle(string _levelName)
    {
        if (DebugAsset.Use_localLevelAssets)
        {
            return;
        }
        string assetName = _levelName;
        Dictionary<string, List<string>> loadSomeABDic = GetLoadSomeAssetBundleDic(LEVELS_ASSETBUNDLE_NAME);
        // The level name must be in the level table; the indexer throws KeyNotFoundException
        // otherwise, and a null table (failed parse is not null, but an unknown category would be)
        // is not checked here.
        List<string> needOtherLoadAssetBundle = loadSomeABDic[assetName];
        int loopNum = 0;
        foreach (var needOtherShortUrl in needOtherLoadAssetBundle)
        {
            loopNum++;
            string fileShortName = string.Empty;
            if (needOtherShortUrl.LastIndexOf("_ver") > 1)
            {
                fileShortName = needOtherShortUrl.Substring(0, needOtherShortUrl.LastIndexOf("_ver"));
            }
            var oneAB = Singleton<UnLoadAssetBundle>.Instance.GetOneAssetBundle(LEVELS_ASSETBUNDLE_NAME, assetName, fileShortName);
            if (oneAB != null)
            {
                continue;
            }
            else
            {
                StringBuilder bb = new StringBuilder();
                bb.Append(LEVELS_ASSETBUNDLE_NAME);
                bb.Append("/");
                bb.Append(fileShortName);
                RefAssetVersion version = null;
                RefAssetVersionMgr.Instance.assetVersions.TryGetValue(string.Format("{0}.unity3d", bb.ToString()), out version);
                if (version == null)
                {
                    RefAssetVersionMgr.Instance.assetVersions.TryGetValue(string.Format("{0}.7z", bb.ToString()), out version);
                    if (version == null)
                    {
                        CatDebugger.LogError(string.Format("-----RefAssetVersionMgr.Instance.assetVersions.TryGetValue AssetBundle is Null name={0}", bb.ToString()));
                        return ;
                    }
                }
                string filePath = version.GetLoadUrl();
                
                filePath = version.GetLoadUrl();
                AssetBundle needOtherAb = LoadABFromFile(filePath);
                if (needOtherAb != null)
                {
                    Singleton<UnLoadAssetBundle>.Instance.saveLocalAssetBundle(LEVELS_ASSETBUNDLE_NAME, assetName, fileShortName, needOtherAb, false, true);
                }
                else
                {
                    CatDebugger.LogError(string.Format("-----CreateFormFile AssetBundle is Null name={0}", needOtherShortUrl));
                }
                continue;
            }
        }
    }

    /// <summary>
    /// Synchronous path: resolve the main bundle, then Load by name and type. Returns null when
    /// either step fails, logging only when _logError is true.
    /// </summary>
    private T LoadAssetForDependencies<T>(string _shortUrl, string _name, bool _logError = true) where T : UnityEngine.Object
    {
        var ab = GetAssetBundle(_shortUrl, _name, _logError);
        if (null == ab)
        {
            if (_logError)
            {
                CatDebugger.LogError(string.Format(" LoadAset {0}  name={1}  ab == null", _shortUrl, _name));
            }
            return null;
        }
        T the_obj = null;
        the_obj = ab.Load(_name, typeof(T)) as T;
        if (null == the_obj)
        {
            if (_logError)
            {
                CatDebugger.LogError(string.Format(" Failed to load {0}  name={1}  ab == null", _shortUrl, _name));
            }
        }
        return the_obj;
    }
    /// <summary>
    /// Returns null when no bundle is found, so callers must check before yielding on the request;
    /// this failure is always logged.
    /// </summary>
    private AssetBundleRequest LoadAssetAsyncForDependencies<T>(string _shortUrl, string _name)
    {
        var ab = GetAssetBundle(_shortUrl, _name);
        if (null == ab)
        {
            CatDebugger.LogError(string.Format(" LoadAset {0}  name={1}  ab == null", _shortUrl, _name));
            return null;
        }
   
        return ab.LoadAsync(_name, typeof(T));
    }

    /// <summary>
    /// Only the asset load is asynchronous; the bundle is resolved synchronously on the coroutine's
    /// first step. _onComplete is called exactly once on every path, with null on failure.
    /// </summary>
    private IEnumerator Co_LoadAssetForDependencies<T>(Action<T> _onComplete, string _shortUrl, string _name, bool _logError = true) where T : UnityEngine.Object
    {
        AssetBundle ab = GetAssetBundle(_shortUrl, _name); ;

        if (null == ab)
        {
            _onComplete(null);
            yield break;
        }

        T the_obj = null;
        // The empty-name check runs after the bundle lookup, so bundles listed under an empty name
        // may already have been loaded.
        if (_name == string.Empty)
        {
            CatDebugger.LogError("Co_LoadAsset Failed to load name = '' from " + _shortUrl);
            _onComplete(the_obj);
            yield break;
        }
        AssetBundleRequest request = ab.LoadAsync(_name, typeof(T));
        yield return request;

        the_obj = request.asset as T;

        if (null == the_obj && _logError)
        {
            CatDebugger.LogError("Co_LoadAsset Failed to load " + _name + " from " + _shortUrl);
        }
        _onComplete(the_obj);
    }

    /// <summary>
    /// Scene bundles are loaded first so the following Application.LoadLevel call can find the
    /// scene. An AsyncOperation is returned only when _async is true; the synchronous branches
    /// return null.
    /// </summary>
    public AsyncOperation LoadLevel(string _levelName, bool _additive = false, bool _async = false)
    {
        LoadSceneAssetBundle(_levelName);
        if (_async)
        {
            if (_additive)
            {
                return Application.LoadLevelAdditiveAsync(_levelName);
            }
            else
            {
                return Application.LoadLevelAsync(_levelName);
            }
        }
        else
        {
            if (_additive)
            {
                Application.LoadLevelAdditive(_levelName);
            }
            else
            {
                Application.LoadLevel(_levelName);
            }
            return null;
        }
    }
    public T LoadAsset<T>(string _shortUrl, string _name, bool _logError = true) where T : UnityEngine.Object
    {
        return LoadAssetForDependencies<T>(_shortUrl, _name, _logError);
    }
    public AssetBundleRequest LoadAssetAsync<T>(string _shortUrl, string _name)
    {
        return LoadAssetAsyncForDependencies<T>(_shortUrl, _name);
    }
    public IEnumerator Co_LoadAsset<T>(Action<T> _onComplete, string _shortUrl, string _name, bool _logError = true) where T : UnityEngine.Object
    {
        return Co_LoadAssetForDependencies<T>(_onComplete, _shortUrl, _name, _logError);
    }

    /// <summary>
    /// Loads the shared bundle through AssetBundleMgr with a null asset name, then warms up every
    /// shader; each step is timed with Environment.TickCount and logged in milliseconds.
    /// </summary>
    public void LoadAllSharedAssets()
    {
        int ticks = System.Environment.TickCount;
        AssetBundleMgr.Instance.LoadAsset<UnityEngine.Object>("shared.unity3d", null, true);
        CatDebugger.Log("-------------LoadAsset Shaders :" + (System.Environment.TickCount - ticks).ToString() + "ms");

        ticks = System.Environment.TickCount;
        Shader.WarmupAllShaders();
        CatDebugger.Log("-------------WarmupAllShaders :" + (System.Environment.TickCount - ticks).ToString() + "ms");
    }
}
