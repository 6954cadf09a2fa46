/*
 * Keeps static caches of loaded AssetBundles and decides which of them to unload. Dependency
 * bundles are stored by bundle name, then asset name, then dependency name. Main-asset bundles sit
 * in a separate two-level map. Other bundles go into a sync or async map, and those whose name
 * matches a keep rule at save time are also copied into a keep map. IsUnLoadAssetBundle returns
 * true for "keep". The unload methods consult it so that a dependency still listed under another
 * asset, or a bundle in the keep map, is dropped from the caches without Unload being called on
 * it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UnLoadAssetBundle : Singleton<UnLoadAssetBundle>
{
    //AssetBundle For Dependencies
    private static Dictionary<string, Dictionary<string, Dictionary<string, AssetBundle>>> mLocalDependenciesAssetBundleDic = new Dictionary<string, Dictionary<string, Dictionary<string, AssetBundle>>>();
    //AssetBundle For Dependencies MainAsset的两个AssetBundle对象
    private static Dictionary<string, Dictionary<string, AssetBundle>> mLocalDependenciesMainAssetBundleDic = new Dictionary<string, Dictionary<string, AssetBundle>>();
    //All AssetBundle
    private static Dictionary<string, AssetBundle> mLocalAllAssetBundleDic = new Dictionary<string, AssetBundle>();
    //All Async AssetBundle
    private static Dictionary<string, AssetBundle> mLocalAsyncAllAssetBundleDic = new Dictionary<string, AssetBundle>();
    //不UnLoad的AssetBundle
    private static Dictionary<string, AssetBundle> m_Dont_UnLoadAssetBundleDic = new Dictionary<string, AssetBundle>();

    /// <summary>
    /// With _isDependencies true, only the main-asset map is searched. Otherwise the sync, async
    /// and keep maps are checked in that order and the first hit is returned. The method returns
    /// null when nothing matches.
    /// </summary>
    public AssetBundle GetLocalAssetBundle(string _assetBundleName, string _assetName, bool _isDependencies, bool _isAsync = false)
    {
        AssetBundle _assetBundle = null;
        if (_isDependencies)
        {
            if (mLocalDependenciesMainAssetBundleDic.ContainsKey(_assetBundleName))
            {
                Dictionary<string, AssetBundle> _dic = mLocalDependenciesMainAssetBundleDic[_assetBundleName];
                if (_dic.ContainsKey(_assetName))
                {
                    _assetBundle = _dic[_assetName];
                }
            }
        }
        else
        {
            if (mLocalAllAssetBundleDic.ContainsKey(_assetBundleName))
            {
                _assetBundle = mLocalAllAssetBundleDic[_assetBundleName];
            }
            else if (mLocalAsyncAllAssetBundleDic.ContainsKey(_assetBundleName))
            {
                _assetBundle = mLocalAsyncAllAssetBundleDic[_assetBundleName];
            }
            else if (m_Dont_UnLoadAssetBundleDic.ContainsKey(_assetBundleName))
            {
                _assetBundle = m_Dont_UnLoadAssetBundleDic[_assetBundleName];
            }
        }
        return _assetBundle;
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException on a duplicate key. Saving the same dependency name
    /// twice under one bundle and asset, or the same bundle name twice in the non-dependency path,
    /// throws instead of replacing the entry.
    /// </summary>
    public void saveLocalAssetBundle(string _assetBundleName, string _assetName, string _dependenciesAssetName, AssetBundle _assetBundle, bool _isAsync = false, bool isDependencies = true)
    {
        if (isDependencies)
        {
            Dictionary<string, Dictionary<string, AssetBundle>> _dic = null;
            Dictionary<string, AssetBundle> _dic1 = null;
            if (mLocalDependenciesAssetBundleDic.ContainsKey(_assetBundleName))
            {
                _dic = mLocalDependenciesAssetBundleDic[_assetBundleName];
                if (_dic.ContainsKey(_assetName))
                {
                    _dic1 = _dic[_assetName];
                    _dic1.Add(_dependenciesAssetName, _assetBundle);
                }
                else
                {
                    _dic1 = new Dictionary<string, AssetBundle>();
                    _dic1.Add(_dependenciesAssetName, _assetBundle);
                    _dic.Add(_assetName, _dic1);
                }
            }
            else
            {
                _dic = new Dictionary<string, Dictionary<string, AssetBundle>>();
                _dic1 = new Dictionary<string, AssetBundle>();
                _dic1.Add(_dependenciesAssetName, _assetBundle);
                _dic.Add(_assetName, _dic1);
                mLocalDependenciesAssetBundleDic.Add(_assetBundleName, _dic);
            }
        }
        else
        {
            if (_isAsync)
            {
                mLocalAsyncAllAssetBundleDic.Add(_assetBundleName, _assetBundle);
            }
            else
            {
                mLocalAllAssetBundleDic.Add(_assetBundleName, _assetBundle);
            }

            // The keep decision depends only on the name prefix and the memory flags. For example,
            // "shared/x" is always kept, while "ui/main" is kept only when plentifulMem is true
            // and no language switch is running.
            if (IsUnLoadAssetBundle(_assetBundleName, string.Empty, string.Empty, false))
            {
                m_Dont_UnLoadAssetBundleDic.Add(_assetBundleName, _assetBundle);
            }
        }
    }

    /// <summary>
    /// 记录dependencies里的MainAsset的ab
    /// </summary>
    public void saveLocalMainAssetBundle(string _assetBundleName, string _assetName, AssetBundle _assetBundle)
    {
        // Unlike saveLocalAssetBundle, an existing entry for the same asset is overwritten here
        // rather than throwing.
        Dictionary<string, AssetBundle> _dic = null;
        if (mLocalDependenciesMainAssetBundleDic.ContainsKey(_assetBundleName))
        {
            _dic = mLocalDependenciesMainAssetBundleDic[_assetBundleName];
            if (_dic.ContainsKey(_assetName))
            {
                _dic[_assetName] = _assetBundle;
            }
            else
            {
                _dic.Add(_assetName, _assetBundle);
            }
        }
        else
        {
            _dic = new Dictionary<string, AssetBundle>();
            _dic.Add(_assetName, _assetBundle);
            mLocalDependenciesMainAssetBundleDic.Add(_assetBundleName, _dic);
        }
    }

    /// <summary>
    /// 卸载单个AssetBundle的所有Dependencies AssetBundle
    /// </summary>
    public void UnLoadOneAssetBundle(string _assetBundleName, string _assetName, bool _isDependencies, bool _isRemoveOne = true, bool _unloadAllLoadedObjects = false)
    {
        // The dependency path unloads the dependency bundles recorded for one asset and also drops
        // the asset's main-asset record.
        if (_isDependencies)
        {
            if (mLocalDependenciesAssetBundleDic.ContainsKey(_assetBundleName))
            {
                Dictionary<string, Dictionary<string, AssetBundle>> _dic = mLocalDependenciesAssetBundleDic[_assetBundleName];
                if (_dic.ContainsKey(_assetName))
                {
                    //这里是unload单个asset对应的dependencies ab列表
                    //将所有资源都进行卸载
                    Dictionary<string, AssetBundle> _dic1 = _dic[_assetName];

                    foreach (var item in _dic1)
                    {
                        // True means another asset under the same bundle name still lists this
                        // dependency, so only dependencies no other asset uses get Unload.
                        if (IsUnLoadAssetBundle(_assetBundleName, _assetName, item.Key, true))
                        {
                        }
                        else
                        {
                            item.Value.Unload(_unloadAllLoadedObjects);
                        }
                    }

                    // Skipped dependencies are cleared too. They stay reachable through the other
                    // asset's entry, which keeps them alive until that asset is unloaded.
                    _dic1.Clear();

                    //卸载完ab脚本里面的对象，将dependencies ab列表里key为_assetName的项去掉。下次再LoadDependencies时需要重新加载ab包
                    if (_isRemoveOne)
                    {
                        // Callers that are enumerating _dic pass false, because removing a key
                        // from a Dictionary inside its own foreach throws
                        // InvalidOperationException. Those callers clear the map afterwards
                        // instead.
                        _dic.Remove(_assetName);
                    }
                }
            }

            //预unload同时，LocalDependenciesMainAssetBundleDic里的也要remove掉
            if (mLocalDependenciesMainAssetBundleDic.ContainsKey(_assetBundleName))
            {
                // This removal runs whether or not a dependency entry existed for the asset.
                if (mLocalDependenciesMainAssetBundleDic[_assetBundleName].ContainsKey(_assetName))
                {
                    mLocalDependenciesMainAssetBundleDic[_assetBundleName].Remove(_assetName);
                }
            }
        }
        else
        {
            // isContinue marks that Unload must not be called, either because the bundle is in the
            // keep map or because it was already unloaded from the sync map. Later maps then only
            // drop the entry. For a name held in both the sync and async maps, Unload runs once,
            // from the sync map. The keep map entry itself is never removed here.
            bool isContinue = false;
            if (m_Dont_UnLoadAssetBundleDic.ContainsKey(_assetBundleName))
            {
                isContinue = true;
            }

            if (mLocalAllAssetBundleDic.ContainsKey(_assetBundleName))
            {
                if (isContinue)
                {
                    mLocalAllAssetBundleDic.Remove(_assetBundleName);
                }
                else
                {
                    mLocalAllAssetBundleDic[_assetBundleName].Unload(_unloadAllLoadedObjects);
                    isContinue = true;
                    mLocalAllAssetBundleDic.Remove(_assetBundleName);
                }
            }

            if (mLocalAsyncAllAssetBundleDic.ContainsKey(_assetBundleName))
            {
                if (isContinue)
                {
                    mLocalAsyncAllAssetBundleDic.Remove(_assetBundleName);
                }
                else
                {
                    mLocalAsyncAllAssetBundleDic[_assetBundleName].Unload(_unloadAllLoadedObjects);
                    isContinue = true;
                    mLocalAsyncAllAssetBundleDic.Remove(_assetBundleName);
                }
            }
        }
    }

    /// <summary>
    /// 卸载单个AssetBundle的所有Dependencies AssetBundle
    /// </summary>
    public void UnLoadSomeAssetBundle(string _assetBundleName, bool _isDependencies, bool _isRemoveSame = true, bool _unloadAllLoadedObjects = false)
    {
        // With _isDependencies true, every asset under the bundle name is unloaded in turn;
        // otherwise the call goes straight to the single-bundle path.
        if (_isDependencies)
        {
            if (mLocalDependenciesAssetBundleDic.ContainsKey(_assetBundleName))
            {
                Dictionary<string, Dictionary<string, AssetBundle>> _dic = mLocalDependenciesAssetBundleDic[_assetBundleName];
                foreach (var item in _dic)
                {
                    // Each asset's inner map is cleared before the next asset is checked. For
                    // example, a dependency shared by assets A and B is kept while A is unloaded,
                    // because B still lists it. When B is unloaded, A's map is already empty, so
                    // the dependency is unloaded then.
                    UnLoadOneAssetBundle(_assetBundleName, item.Key, _isDependencies, false, _unloadAllLoadedObjects);
                }
                _dic.Clear();

                // UnLoadAllAssetBundle and UnloadAssetBundleByFalse pass false because they are
                // enumerating mLocalDependenciesAssetBundleDic at this point.
                if (_isRemoveSame)
                {
                    mLocalDependenciesAssetBundleDic.Remove(_assetBundleName);
                }
            }
        }
        else
        {
            // An empty asset name is passed because the non-dependency path ignores it.
            UnLoadOneAssetBundle(_assetBundleName, string.Empty, _isDependencies, false, _unloadAllLoadedObjects);
        }
    }

    /// <summary>
    /// 卸载所有ab包的数据
    /// </summary>
    public void UnLoadAllAssetBundle(bool _unloadAllLoadedObjects, bool _unloadAssetObject = false, bool _needGc = true)
    {
        //_unloadAssetObject是否卸载asset对象
        if (_unloadAssetObject)
        {
            // Asset objects and pools are cleared only on request. Otherwise low memory or a
            // language switch merely produces a warning.
            ClearAssetCache();
        }
        else
        {
            if (SingletonMonoBehaviour<GameBase>.Instance.plentifulMem == false || LanguageSelectedWin.isSwitchLanguageing == true)
            {
                CatDebugger.LogWarning("内存小于等于1.5G, 切换场景时最好卸载所有asset");
            }

        }

        // This runs before any bundle is unloaded in this method.
        Resources.UnloadUnusedAssets();

        foreach (var item in mLocalDependenciesAssetBundleDic)
        {
            // The outer map is cleared after the loop rather than inside it, for the same
            // enumeration reason.
            UnLoadSomeAssetBundle(item.Key, true, false, _unloadAllLoadedObjects);
        }
        mLocalDependenciesAssetBundleDic.Clear();
        mLocalDependenciesMainAssetBundleDic.Clear();

        foreach (var item in mLocalAllAssetBundleDic)
        {
            // Bundles in the keep map skip Unload but are still cleared from the sync map below.
            // GetLocalAssetBundle can still find them through the keep map.
            if (m_Dont_UnLoadAssetBundleDic.ContainsKey(item.Key))
            {
            }
            else
            {
                item.Value.Unload(_unloadAllLoadedObjects);
            }

            // Removing from the async map while enumerating the sync map is allowed because they
            // are different dictionaries. This stops the next loop from calling Unload a second
            // time on a name held in both.
            if (mLocalAsyncAllAssetBundleDic.ContainsKey(item.Key))
            {
                mLocalAsyncAllAssetBundleDic.Remove(item.Key);
            }
        }
        
        foreach (var item in mLocalAsyncAllAssetBundleDic)
        {
            if (m_Dont_UnLoadAssetBundleDic.ContainsKey(item.Key))
            {
            }
            else
            {
                item.Value.Unload(_unloadAllLoadedObjects);
            }
        }

        mLocalAllAssetBundleDic.Clear();
        mLocalAsyncAllAssetBundleDic.Clear();

        if (_needGc)
        {
            // Garbage collection is optional here and runs after every cache map has been cleared.
            GC.Collect();
        }

    }

    public void ClearAssetCache()
    {
        // The UI window clear runs only in the low-memory or language-switch case. The pools below
        // are cleared every time.
        if (SingletonMonoBehaviour<GameBase>.Instance.plentifulMem == false || LanguageSelectedWin.isSwitchLanguageing == true)
        {
            Singleton<UIWindowController>.Instance.ClearAll();
        }

        Singleton<LocalAssetMgr>.Instance.ClearAssetCacheDic();

        //清空所有文本标签对象池
        LifeBarMgr.ClearAll();                      //清空所有文本标签对象池
        GuideArrowMgr.ClearAll();                   //清空箭头对象池
        DialogueDbubbleMgr.ClearAll();              //清空气泡对象池
        HeadUpBuffCtrlMgr.ClearAll();  //地图头顶buff冷却对象池
        Singleton<HeadUpNoticeMgr>.Instance.ClearAll();               //清空全局公告
        ComboTrailGhostMgr.ClearAll();              //清空连击拖尾对象池
        SpriteTextPoolMgr.ClearAll();               //清空所有Sprite文本对象池
        TipMgr.ClearAll();                          //清空tip对象池
        LittleImageTipMgr.ClearAll();               //清空图片栈提示类tip
        WorldMapBuildingNameCtrlMgr.ClearAll();     //清空世界地图建筑名字对象池
        WorldMapFogNameCtrllMgr.ClearAll();         //清空世界地图迷雾对象池
        LuckDrawEffectFlyCtrlMgr.ClearAll();        //清空抽卡飞行轨迹对象池
        BuildingClickProcessorMgr.ClearAll();       //清空建筑对象池
        BuildingNameCtrlMgr.ClearAll();             //清空建筑名字对象池
        LevelUpEffectPool.ClearAll();				//清空升级特效对象池
        HeadUpNumMgr.ClearAll();					//清空头上数字池
        Singleton<UIActorManager>.Instance.UnInitialize(); //清空展示界面的角色池
    }

    /// <summary>
    /// AssetBundle里的任意Asset是否需要Unload AssetBundle, true==不unload, false==unload
    /// 1._isDependencies为true
    /// 1)检查mLocalDependenciesAssetBundleDic中的与_assetBundleName相同的的key对应的所有asset列表，key为_assetName在asset列表中，不需要unload，不为则Unload
    /// 2._isDependencies为false
    /// 1)如果是常驻的assetbundle，是晶体有关的，战斗相关的，通用头像，技能特效等等
    /// </summary>
    private bool IsUnLoadAssetBundle(string _assetBundleName, string _assetName, string _assetBundleDependenciesName, bool _isDependencies)
    {
        // The default is true (keep). This is the result for non-dependency names that match a
        // keep prefix.
        bool _return = true;
        if (_isDependencies)
        {
            //第1种情况
            _return = false;
            // In the dependency case, a bundle name with no dependency entry yields false, so the
            // dependency is unloaded.
            if (mLocalDependenciesAssetBundleDic.ContainsKey(_assetBundleName))
            {
                Dictionary<string, Dictionary<string, AssetBundle>> _dic = mLocalDependenciesAssetBundleDic[_assetBundleName];
                foreach (var item in _dic)
                {
                    //如果相同的为单个asset unload的ab则跳过
                    if (item.Key == _assetName)
                    {
                        // The asset being unloaded is skipped so that its own listing does not
                        // count as another user.
                        continue;
                    }
                    //不同时检查_assetBundleDependenciesName是否包含在其他的unload列表中，包含则其他asset仍在使用不unload，不包含继续循环，最终表示都不包含就删除该ab
                    if (item.Value.ContainsKey(_assetBundleDependenciesName))
                    {
                        // Another asset still needs this dependency, so it must stay loaded.
                        return true;
                    }
                }
            }
        }
        else
        {
            // With plenty of memory and no language switch running, any name starting with
            // "shared", "loadingScenes" or "ui/" is kept.
            if (SingletonMonoBehaviour<GameBase>.Instance.plentifulMem == true && LanguageSelectedWin.isSwitchLanguageing == false)
            {
                if (_assetBundleName.StartsWith("shared") == false && _assetBundleName.StartsWith("loadingScenes") == false
                    //一级界面的内容每次进入加载卸载也很浪费
                    && _assetBundleName.StartsWith("ui/") == false)
                {
                    return false;
                }
            }
            else
            {
                //第2种情况
                if (_assetBundleName.StartsWith("shared") == false && _assetBundleName.StartsWith("loadingScenes") == false
                    && _assetBundleName.StartsWith("ui/uiitemicon") == false
                    && _assetBundleName.StartsWith("ui/uiportrait") == false && _assetBundleName.StartsWith("ui/uicommon") == false
                    && _assetBundleName.StartsWith("ui/font") == false)
                {
                    // In the low-memory case, only "shared", "loadingScenes" and the
                    // ui/uiitemicon, ui/uiportrait, ui/uicommon and ui/font prefixes are kept.
                    // Other ui bundles get unloaded.
                    return false;
                }
            }
        }
        // The result is false for a dependency no other asset lists, and true for a non-dependency
        // name that passed a keep prefix test.
        return _return;
    }

    //返回依赖的ab
    public AssetBundle GetOneAssetBundle(string _assetBundleName, string _assetName, string _assetBundleDependenciesName)
    {
        // _assetName is not used in the search; the first asset entry in enumeration order that
        // lists the dependency wins. Dictionary enumeration order is not guaranteed.
        if (mLocalDependenciesAssetBundleDic.ContainsKey(_assetBundleName))
        {
            Dictionary<string, Dictionary<string, AssetBundle>> _dic = mLocalDependenciesAssetBundleDic[_assetBundleName];
            foreach (var item in _dic)
            {
                if (item.Value.ContainsKey(_assetBundleDependenciesName))
                {
                    return item.Value[_assetBundleDependenciesName];
                }
            }

        }
        return null;
    }

    //iphone4, iphone5手机卸载大部分的ab
    public void UnloadAssetBundleByFalse()
    {
        // This performs the same dependency teardown as UnLoadAllAssetBundle, but always calls
        // Unload(false), so objects already loaded from the bundles stay alive.
        foreach (var item in mLocalDependenciesAssetBundleDic)
        {
            UnLoadSomeAssetBundle(item.Key, true, false, false);
        }
        mLocalDependenciesAssetBundleDic.Clear();
        mLocalDependenciesMainAssetBundleDic.Clear();

        //lua,assetbundlemanager,中间层,ab的gameobject,列表图片,小图标,特效图片都要卸载，都已经实例化过了
        List<string> _list = new List<string>();
        foreach (var item in mLocalAllAssetBundleDic)
        {
            // Contains matches the text anywhere in the name, not just as a prefix. Any name
            // including "ui/", "refdata" or "dungeon_static" is left loaded and stays in the maps.
            if (m_Dont_UnLoadAssetBundleDic.ContainsKey(item.Key) == false && item.Key.Contains("ui/") == false
                && item.Key.Contains("refdata") == false && item.Key.Contains("dungeon_static") == false)
            {
                item.Value.Unload(false);
                // Names are collected and removed after both loops, because removing from
                // mLocalAllAssetBundleDic inside its own foreach would throw.
                _list.Add(item.Key);
            }

            // A name held in both maps is dropped from the async map even when it was kept, so the
            // next loop does not visit it.
            if (mLocalAsyncAllAssetBundleDic.ContainsKey(item.Key))
            {
                mLocalAsyncAllAssetBundleDic.Remove(item.Key);
            }
        }
        
        foreach (var item in mLocalAsyncAllAssetBundleDic)
        {
            if (m_Dont_UnLoadAssetBundleDic.ContainsKey(item.Key) == false && item.Key.Contains("ui/") == false
                && item.Key.Contains("refdata") == false && item.Key.Contains("dungeon_static") == false)
            {
                item.Value.Unload(false);
                _list.Add(item.Key);
            }
        }

        // Only collected names are removed, so kept bundles remain cached, unlike in
        // UnLoadAllAssetBundle.
        for (int i = 0; i < _list.Count; i++)
        {
            if (mLocalAllAssetBundleDic.ContainsKey(_list[i]))
            {
                mLocalAllAssetBundleDic.Remove(_list[i]);
            }
            if (mLocalAsyncAllAssetBundleDic.ContainsKey(_list[i]))
            {
                mLocalAsyncAllAssetBundleDic.Remove(_list[i]);
            }
        }    
    }
}
