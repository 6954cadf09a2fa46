/*
 * Loads asset bundles and the assets in them from local storage, and writes downloaded bundles to
 * disk. Each bundle loader first asks the UnLoadAssetBundle singleton for a cached bundle under
 * the short url. On a miss it loads from a file and stores the result back under the same short
 * url, so later calls hit the cache. File locations come from the RefAssetVersionMgr entry for the
 * url, except for fonts, whose path is built from the local path. LoadAsset, LoadFont,
 * Co_LoadAsset and LoadAssetAsync sit on top of the two static bundle loaders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 资源管理器
/// </summary>
public class AssetBundleMgr : Singleton<AssetBundleMgr> {

    /// <summary>
    /// Both extensions come from ZipProxy; the loaders swap one for the other with string.Replace,
    /// which changes every occurrence in the url, not only the suffix.
    /// </summary>
    private static readonly string UNITYFILE_EXT = ZipProxy.UNITYFILE_EXT;
    private static readonly string ZIPFILE_EXT = ZipProxy.ZIPFILE_EXT;

    /// <summary>
    /// Version entries are looked up under the zip-extension form, so a + UNITYFILE_EXT is looked
    /// up as a + ZIPFILE_EXT, while the cache key stays the url as given. Returns null if the entry
    /// is missing or the file can't be loaded.
    /// </summary>
    public static AssetBundle LoadAssetBundleFormLocal(string _shortUrl, bool _isAsync)
    {
        var bundle = Singleton<UnLoadAssetBundle>.Instance.GetLocalAssetBundle(_shortUrl, string.Empty, false, _isAsync);
        if (bundle == null)
        {
            var originalUrl = _shortUrl.Replace(UNITYFILE_EXT, ZIPFILE_EXT);
            RefAssetVersion refAssetVer = null;
            if (!Singleton<RefAssetVersionMgr>.Instance.assetVersions.TryGetValue(originalUrl, out refAssetVer))
            {
                CatDebugger.LogError("LoadAssetBundleFormLocal: RefAssetVersionMgr not exist info for " + originalUrl);
                return null;
            }

            
            // toAssetUrl only feeds the log line; the bundle itself is read from the entry's load
            // url.
            var toAssetUrl = originalUrl;
            if (originalUrl.EndsWith(ZIPFILE_EXT))
            {
                toAssetUrl = originalUrl.Replace(ZIPFILE_EXT, UNITYFILE_EXT);
            }
            CatDebugger.Log(TimeUtil.GetNowTimeString() + " LoadAssetBundleFormLocal : " + toAssetUrl);
            bundle = LoadAssetBundle.LoadABFromFile(refAssetVer.GetLoadUrl());

            //保存到本地的数据结构里面
            if (bundle != null)
            {
                Singleton<UnLoadAssetBundle>.Instance.saveLocalAssetBundle(_shortUrl, string.Empty, string.Empty,bundle, _isAsync, false);
            }
            
        }
        return bundle;
    }

    /// <summary>
    /// Loads a font bundle synchronously, with the same cache lookup and store as
    /// LoadAssetBundleFormLocal but a path built without the version table.
    /// </summary>
    public static AssetBundle LoadFontAssetBundleFormLocal(string _shortUrl)
    {
        var bundle = Singleton<UnLoadAssetBundle>.Instance.GetLocalAssetBundle(_shortUrl, string.Empty, false, false);
        if (bundle == null)
        {
            string assetUrl = string.Empty;
            
            // Each branch ends with the unity extension and '_ver1' inserted before the first '.'
            // in the whole string, so a dot in a folder name would take it; with the extension
            // holding the first dot, fonts/main + ZIPFILE_EXT becomes fonts/main_ver1 +
            // UNITYFILE_EXT.
            if (_shortUrl.EndsWith(ZIPFILE_EXT))
            {
                assetUrl = _shortUrl.Replace(ZIPFILE_EXT, UNITYFILE_EXT);
                assetUrl = assetUrl.Insert(assetUrl.IndexOf("."), "_ver1");
            }
            else if (_shortUrl.EndsWith(UNITYFILE_EXT))
            {
                assetUrl = _shortUrl;
                assetUrl = assetUrl.Insert(assetUrl.IndexOf("."), "_ver1");
            }
            else
            {
                assetUrl = StringUtil.StringBuild(_shortUrl, UNITYFILE_EXT);
                assetUrl = assetUrl.Insert(assetUrl.IndexOf("."), "_ver1");
            }

            CatDebugger.Log(TimeUtil.GetNowTimeString() + " LoadAssetBundleFormLocal : " + assetUrl);
            // The local path is prefixed only after logging, so the log shows the relative name.
            assetUrl = StringUtil.StringBuild(LocalSave.GetLocalPath(), assetUrl);
            bundle = LoadAssetBundle.LoadABFromFile(assetUrl);
            
            //保存到本地的数据结构里面
            if (bundle != null)
            {
                Singleton<UnLoadAssetBundle>.Instance.saveLocalAssetBundle(_shortUrl, string.Empty, string.Empty,bundle, false, false);
            }
        }
        return bundle;
    }

    /// <summary>
    /// With blockSize &gt; 0 a bundle not found locally is loaded from the version entry, looked up
    /// by shortUrl unchanged, and progress is reported once as 1 with the full size. completeFunc
    /// receives null when the entry is missing.
    /// </summary>
    public static IEnumerator CO_LoadAssetBundleFormLocal(string shortUrl, int blockSize, Action<float, long> processFunc = null, Action<AssetBundle> completeFunc = null)
    {
        // This call already tries the entry under the zip-extension key; the fallback below
        // retries with shortUrl unchanged, and only when blockSize is positive.
        AssetBundle bundle = LoadAssetBundleFormLocal(shortUrl, true);
        if (blockSize > 0 && bundle == null)
        {
            RefAssetVersion refAssetVer = null;
            if (!Singleton<RefAssetVersionMgr>.Instance.assetVersions.TryGetValue(shortUrl, out refAssetVer))
            {
                CatDebugger.LogError("CO_LoadAssetBundleFormLocal: RefAssetVersionMgr not exist info for " + shortUrl);
                if (completeFunc != null)
                {
                    completeFunc(null);
                }
                yield break; ;
            }
            bundle = LoadAssetBundle.LoadABFromFile(refAssetVer.GetLoadUrl());
            // If this load fails, no frame is yielded and completeFunc is called with null at
            // once.
            if (bundle != null)
            {
                Singleton<UnLoadAssetBundle>.Instance.saveLocalAssetBundle(shortUrl, string.Empty, string.Empty, bundle, true, false);
                if (processFunc != null)
                {
                    processFunc(1f, refAssetVer.Size);
                }
                yield return null;
            }
        }
        else
        {
            // The bundle was found or no fallback is wanted; one frame passes before completeFunc
            // gets the bundle, which may be null.
            yield return null;
        }
        if (completeFunc != null)
        {
            completeFunc(bundle);
        }
    }

    /// <summary>
    /// Unpacks the archive of an entry installed with the game (its copy under the local path,
    /// SevenZIPUrl) to the entry's load path, a frame later; completeFunc gets whether that worked.
    /// processFunc gets the progress (0 before, 1 after).
    /// </summary>
    public static IEnumerator CO_UncompressAssetBundleFormLocal(string shortUrl, Action<float> processFunc, Action<bool> completeFunc)
    {
        RefAssetVersion refAssetVer = null;
        bool ok = false;
        // A missing entry leaves ok false and ends in the same frame, with processFunc never
        // called.
        if (!Singleton<RefAssetVersionMgr>.Instance.assetVersions.TryGetValue(shortUrl, out refAssetVer))
        {
            CatDebugger.LogError("CO_UncompressAssetBundleFormLocal: RefAssetVersionMgr not exist info for " + shortUrl);
        }
        else
        {
            if (processFunc != null)
            {
                processFunc(0f);
            }
            // Yielding returns control for a frame so the 0 can be shown before ProcessDecompress,
            // which returns its result only when done, holds the frame.
            yield return null;
            ok = Singleton<DecompressAssetBundle>.Instance.ProcessDecompress(refAssetVer.SevenZIPUrl, refAssetVer.GetLoadUrl(), true);
            if (processFunc != null)
            {
                processFunc(1f);
            }
        }
        if (completeFunc != null)
        {
            completeFunc(ok);
        }
    }

    /// <summary>
    /// Keeps a downloaded sound bank or ini file (the WWW's bytes) at its entry's load path.
    /// </summary>
    public static bool SaveBankToLocal(string _shortUrl, WWW _www)
    {
        RefAssetVersion refAssetVer = null;
        if (!Singleton<RefAssetVersionMgr>.Instance.assetVersions.TryGetValue(_shortUrl, out refAssetVer))
        {
            CatDebugger.LogError("SaveBankToLocal: RefAssetVersionMgr not exist info for " + _shortUrl);
            return false;
        }
        return LocalSave.SaveFile(refAssetVer.GetLoadUrl(), _www.bytes);
    }

    /// <summary>
    /// Keeps a downloaded bundle at its entry's load path; a .7z archive is kept under the local
    /// path and unpacked to the load path.
    /// </summary>
    public static bool SaveAssetBundleToLocal(string _shortUrl, WWW _www)
    {
        RefAssetVersion refAssetVer = null;
        if (!Singleton<RefAssetVersionMgr>.Instance.assetVersions.TryGetValue(_shortUrl, out refAssetVer))
        {
            CatDebugger.LogError("SaveAssetBundleToLocal: RefAssetVersionMgr not exist info for " + _shortUrl);
            return false;
        }
        // Archives are written under the local path with their short url, e.g. local path + a +
        // ZIPFILE_EXT, and unpacked to the entry's load url; a failed write returns false without
        // unpacking.
        if (_shortUrl.EndsWith(ZIPFILE_EXT))
        {
            string archive = LocalSave.GetLocalPath() + _shortUrl;
            if (!LocalSave.SaveFile(archive, _www.bytes))
            {
                return false;
            }
            return Singleton<DecompressAssetBundle>.Instance.ProcessDecompress(archive, refAssetVer.GetLoadUrl(), true);
        }
        return LocalSave.SaveFile(refAssetVer.GetLoadUrl(), _www.bytes);
    }

    /// <summary>
    /// Gets the bundle synchronously through the cache. A null _name returns null with no log, an
    /// empty _name returns the main asset, and any other name is loaded by name and type; _logError
    /// only controls the log.
    /// </summary>
    public T LoadAsset<T>(string _shortUrl, string _name, bool _logError = true) where T : UnityEngine.Object
    {
        AssetBundle bundle = LoadAssetBundleFormLocal(_shortUrl, false);

        if(null==bundle)
        {
            return null;
        }

        T result=null;

        if (_name == null)
        {
            return null;
        }
        else if(_name==string.Empty)
        {
            result = bundle.mainAsset as T;

            if (null == result)
            {
                if (_logError)
                {
                    CatDebugger.LogError("Failed to load " + _name + " from " + _shortUrl);
                }
            }
            return result;
        }

        result = bundle.Load(_name, typeof(T)) as T;
        if (null == result)
        {
            if (_logError)
            {
                CatDebugger.LogError("Failed to load " + _name + " from " + _shortUrl);
            }
        }
        return result;
    }

    /// <summary>
    /// Same rules as LoadAsset for Font, but the bundle comes from the '_ver1' font path and
    /// failures are always logged; the IsNullOrEmpty branch can only see an empty name.
    /// </summary>
    public Font LoadFont(string _shortUrl, string _name)
    {
        AssetBundle bundle = LoadFontAssetBundleFormLocal(_shortUrl);

        if (null == bundle)
        {
            return null;
        }

        Font result = null;

        if (_name == null)
        {
            return null;
        }
        else if (string.IsNullOrEmpty(_name))
        {
            result = bundle.mainAsset as Font;

            if (null == result)
            {
                CatDebugger.LogError("Failed to load " + _name + " from " + _shortUrl);
            }
            return result;
        }

        result = bundle.Load(_name, typeof(Font)) as Font;
        if (null == result)
        {
            CatDebugger.LogError("Failed to load " + _name + " from " + _shortUrl);
        }
        return result;
    }

    /// <summary>
    /// _onComplete receives the asset, or null when the bundle is missing or _name is empty; the
    /// empty-name error is logged even when _logError is false, and there is no main-asset path
    /// here.
    /// </summary>
    public IEnumerator Co_LoadAsset<T>(Action<T> _onComplete, string _shortUrl, string _name, bool _logError = true) where T : UnityEngine.Object 
    {
        AssetBundle bundle = LoadAssetBundleFormLocal(_shortUrl, true);

        if (null == bundle)
        {
            _onComplete(null);
        }
        else
        {
            T result = null;

            if (_name == string.Empty)
            {
                CatDebugger.LogError("Co_LoadAsset Failed to load name = '' from " + _shortUrl);
                _onComplete(result);
                yield break;
            }

            AssetBundleRequest req = bundle.LoadAsync(_name, typeof(T));
            // Yielding the request suspends until the asynchronous load finishes, so req.asset is
            // ready on the next line.
            yield return req;
            result = req.asset as T;
            if (null == result)
            {
                if (_logError)
                {
                    CatDebugger.LogError("Co_LoadAsset Failed to load " + _name + " from " + _shortUrl);
                }
            }

            _onComplete(result);
        }
    }

    /// <summary>
    /// Returns the request without waiting; the caller yields on it or polls isDone before reading
    /// asset.
    /// </summary>
    public AssetBundleRequest LoadAssetAsync<T>(string _shortUrl, string _name, bool _logError = true) where T : UnityEngine.Object
    {
        AssetBundle bundle = LoadAssetBundleFormLocal(_shortUrl, true);
        AssetBundleRequest req = bundle.LoadAsync(_name, typeof(T));
        return req;
    }
}
