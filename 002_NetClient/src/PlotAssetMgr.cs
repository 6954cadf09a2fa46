/*
 * Loads the prefab, body material, animator controller and, for mob ids 101 to 199, the weapon
 * material needed to show a plot actor, caches them, and builds the actor from the cache.
 * LoadPlotActorAsync starts a load only for assets not yet cached, then either builds at once or
 * queues a PlotRequest. Update finishes queued requests strictly in order, storing each loaded
 * asset and then calling CreateActorPlotCallback. That builder instantiates and dresses the actor
 * and hands it to the caller's callback. UnloadAsset empties the cache.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlotAssetMgr : MonoBehaviour
{
    /// <summary>
    /// Maps the hash of an asset's name to its position in plot_asset_list. It is filled from the
    /// loaded object's name but queried with the resource strings, so an asset is found only when
    /// the two names match.
    /// </summary>
    private Dictionary<int, int> plot_asset_index_dic = new Dictionary<int, int>();
    private List<Object> plot_asset_list = new List<Object>();
    /// <summary>
    /// Names are added when a load is started, not when the asset is cached, and are read back only
    /// for the unload log.
    /// </summary>
    private List<string> plot_assetname_list = new List<string>();

    private Queue<PlotRequest> requestQueue = new Queue<PlotRequest>();

    void Update()
    {
        // Only the head of the queue is checked, so a finished request waits behind an unfinished
        // earlier one, and at most one request completes per frame.
        if (requestQueue.Count > 0)
        {
            PlotRequest currentRequest = requestQueue.Peek();
            if (currentRequest.IsDone)
            {
                for (int i = 0; i < currentRequest.arList.Count; ++i)
                {
                    if (currentRequest.arList[i].asset != null)
                    {
                        int index = Animator.StringToHash(currentRequest.arList[i].asset.name);
                        // A second load of an already cached name keeps the first object and
                        // discards the new one.
                        if (!plot_asset_index_dic.ContainsKey(index))
                        {
                            plot_asset_list.Add(currentRequest.arList[i].asset);
                            plot_asset_index_dic.Add(index, plot_asset_list.Count - 1);
                        }
                    }
                    else
                    {
                        // A failed load is reported by the name issued at the same position in the
                        // request.
                        if (currentRequest.assetNameList.Count > i)
                        {
                            CatDebugger.LogWarning("{0} 资源加载失败!", currentRequest.assetNameList[i]);
                        }
                    }
                }

                // Dequeued before the callback, so a throwing callback, logged below, cannot block
                // later requests.
                requestQueue.Dequeue();
                try
                {
                    currentRequest._callback(currentRequest._mobId, currentRequest._PerformerData, currentRequest._callback1);
                }
                catch (System.Exception e)
                {
                    CatDebugger.LogException(e);
                    CatDebugger.LogError("创建剧情资源出错");
                }
            }
        }
    }

    public void LoadPlotActorAsync(int _mobId, RefDungeonStagePlotPerformer _Performerdata, System.Action<GameObject, RefDungeonStagePlotPerformer> _callback)
    {
        PlotRequest request = new PlotRequest();
        
        request._mobId = _mobId;

        ActorResString res = Singleton<LocalAssetMgr>.Instance.ActorResStr(_mobId);

        int index = Animator.StringToHash(res.actor_prefab);
        // Loads issued while an earlier request for the same assets is still pending do not find
        // them cached, since caching happens in Update; the duplicates are dropped there.
        if (!plot_asset_index_dic.ContainsKey(index))
        {
            AssetBundleRequest arRequest = Singleton<LocalAssetMgr>.Instance.Load_Plot_Actor(_mobId);
            request.arList.Add(arRequest);
            request.assetNameList.Add(res.actor_prefab);
            plot_assetname_list.Add(res.actor_prefab);
        }
        index = Animator.StringToHash(res.actor_game_mat);
        if (!plot_asset_index_dic.ContainsKey(index))
        {
            AssetBundleRequest arRequest = Singleton<LocalAssetMgr>.Instance.Load_Plot_Material(_mobId, false);
            request.arList.Add(arRequest);
            request.assetNameList.Add(res.actor_game_mat);
            plot_assetname_list.Add(res.actor_game_mat);
        }
        //英雄武器
        if (_mobId > 100 && _mobId < 200)
        {
            index = Animator.StringToHash(res.actor_wep_game_mat_2);
            if (!plot_asset_index_dic.ContainsKey(index))
            {
                AssetBundleRequest arRequest = Singleton<LocalAssetMgr>.Instance.Load_Plot_WepMaterial(_mobId);
                request.arList.Add(arRequest);
                request.assetNameList.Add(res.actor_wep_game_mat_2);
                plot_assetname_list.Add(res.actor_wep_game_mat_2);
            }
        }
        index = Animator.StringToHash(res.actor_exhibition_animator_controller);
        if (!plot_asset_index_dic.ContainsKey(index))
        {
            AssetBundleRequest arRequest = Singleton<LocalAssetMgr>.Instance.Load_Plot_AnimatorController(_mobId);
            request.arList.Add(arRequest);
            request.assetNameList.Add(res.actor_exhibition_animator_controller);
            plot_assetname_list.Add(res.actor_exhibition_animator_controller);
        }

        // True when nothing needed loading or every issued load has already finished; the actor is
        // then built synchronously and nothing is queued.
        if (request.IsDone)
        {
            CreateActorPlotCallback(_mobId, _Performerdata, _callback);
            return;
        }

        // Update later calls this builder with the stored mob id, the performer data and the
        // caller's callback.
        request._callback = CreateActorPlotCallback;
        request._callback1 = _callback;
        request._PerformerData = _Performerdata;

        requestQueue.Enqueue(request);
    }

    private void CreateActorPlotCallback(int _mobId, RefDungeonStagePlotPerformer _PerformerData, System.Action<GameObject, RefDungeonStagePlotPerformer> _callback)
    {
        GameObject goActorExhibition = null;
        //load 角色prefab
        ActorResString res = Singleton<LocalAssetMgr>.Instance.ActorResStr(_mobId);

        int index = Animator.StringToHash(res.actor_prefab);
        // Without a cached prefab nothing is built and the caller receives null.
        if (plot_asset_index_dic.ContainsKey(index))
        {
            GameObject go = plot_asset_list[plot_asset_index_dic[index]] as GameObject;
            goActorExhibition = Object.Instantiate(go);
            goActorExhibition.AddMissingComponent<SFXEventHelper>();

            //展示动画
            index = Animator.StringToHash(res.actor_exhibition_animator_controller);
            if (plot_asset_index_dic.ContainsKey(index))
            {
                Animator anim = goActorExhibition.transform.GetComponent<Animator>();
                // AlwaysAnimate keeps the exhibition animation playing even when the renderer is
                // not visible.
                anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
                anim.runtimeAnimatorController = plot_asset_list[plot_asset_index_dic[index]] as RuntimeAnimatorController;
            }

            index = Animator.StringToHash(res.actor_game_mat);
            if (plot_asset_index_dic.ContainsKey(index))
            {
                Material mat = plot_asset_list[plot_asset_index_dic[index]] as Material;
                // The body material goes onto the child SkinnedMeshRenderer named from the id, for
                // example Race_150; the weapon renderer below is looked up as Race_150_Weapon_2.
                Renderer renderer_exhibition = goActorExhibition.GetChildControl<SkinnedMeshRenderer>(string.Format("Race_{0}", _mobId));
                if (renderer_exhibition != null)
                {
                    renderer_exhibition.material = mat;
                }
            }

            //英雄的使用主武器 2
            if (_mobId > 100 && _mobId < 200)
            {
                index = Animator.StringToHash(res.actor_wep_game_mat_2);
                Renderer weaponRender = goActorExhibition.GetChildControl<SkinnedMeshRenderer>(string.Format("Race_{0}_Weapon_2", _mobId));
                // Like the body material, the weapon material is applied only when it is
                // cached.
                Material weaponMat = plot_asset_index_dic.ContainsKey(index) ? plot_asset_list[plot_asset_index_dic[index]] as Material : null;
                if (weaponRender != null && plot_asset_index_dic.ContainsKey(index))
                {
                    weaponRender.material = weaponMat;
                }
            }
        }

        if (_callback != null)
        {
            _callback(goActorExhibition, _PerformerData);
            _callback = null;
        }
    }

    public void UnloadAsset()
    {
        for (int i = 0; i < plot_asset_list.Count; i++)
        {
            CatDebugger.Log("卸载asset {0}", plot_assetname_list[i]);
            // GameObjects are skipped because Resources.UnloadAsset accepts only non-GameObject
            // assets; prefabs are freed by UnloadUnusedAssets after the cache drops its
            // references.
            if (plot_asset_list[i] is GameObject)
            {
                continue;
            }
            else
            {
                Resources.UnloadAsset(plot_asset_list[i]);
            }
        }

        plot_asset_list.Clear();
        plot_assetname_list.Clear();
        plot_asset_index_dic.Clear();
        Resources.UnloadUnusedAssets();
        
        // Asset bundles are also unloaded, through UnloadAssetBundleByFalse, only when GameBase
        // exists and its plentifulMem flag is false.
        if (SingletonMonoBehaviour<GameBase>.IsValid() && !SingletonMonoBehaviour<GameBase>.Instance.plentifulMem)
        {
            Singleton<UnLoadAssetBundle>.Instance.UnloadAssetBundleByFalse();
        }
    }
    private class PlotRequest
    {
        public int _mobId;
        /// <summary>
        /// Builder invoked by Update, receiving _mobId, _PerformerData and _callback1, the caller's
        /// own callback.
        /// </summary>
        public System.Action<int, RefDungeonStagePlotPerformer, System.Action<GameObject, RefDungeonStagePlotPerformer>> _callback;
        public bool cancel;

        public List<AssetBundleRequest> arList = new List<AssetBundleRequest>();

        public List<string> assetNameList = new List<string>();

        public RefDungeonStagePlotPerformer _PerformerData;

        public System.Action<GameObject, RefDungeonStagePlotPerformer> _callback1;

        /// <summary>
        /// An empty request counts as done; otherwise every non-null load must report isDone, and
        /// null entries are ignored.
        /// </summary>
        public bool IsDone
        {
            get
            {
                if (arList.Count == 0)
                {
                    return true;
                }
                bool isDone = arList.Count > 0;
                for (int i = 0; i < arList.Count; i++)
                {
                    if (arList[i] != null)
                    {
                        isDone &= arList[i].isDone;
                    }
                }
                return isDone;
            }
        }
    }
}
