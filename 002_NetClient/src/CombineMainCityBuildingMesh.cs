/*
 * Instantiates the main city's building prefabs and merges the meshes of those not being upgraded
 * into new combined objects. AddBuildingBase collects BuildingBase records, initBuildingData
 * instantiates each one's prefab and sorts the instances into two dictionaries, and
 * CombineBuildingMesh passes the children of the combinable instances to combineMesh. combineMesh
 * groups children whose material names match, builds one merged object per group and hides the
 * source renderers. It records both sets so unCombineMesh can show the sources again and destroy
 * the merged objects. ClearCombineInfo should run before a second initBuildingData, because both
 * dictionaries are filled with Add and repeated keys throw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class CombineMainCityBuildingMesh : Singleton<CombineMainCityBuildingMesh>
{
    /// <summary>
    /// Renderers hidden by the most recent combineMesh; unCombineMesh turns them back on.
    /// </summary>
    private List<MeshRenderer> mCombineMeshRendererList = new List<MeshRenderer>();
    /// <summary>
    /// Merged objects created by the most recent combineMesh; unCombineMesh destroys them.
    /// </summary>
    private List<GameObject> mCombineNewGameObjectList = new List<GameObject>();

    /// <summary>
    /// Registered buildings; a building's index here becomes its key in mAllPrefaberGODic.
    /// </summary>
    private List<BuildingBase> mBuildingBaseList = new List<BuildingBase>();

    //所有游戏物体
    private Dictionary<int, GameObject> mAllPrefaberGODic = new Dictionary<int, GameObject>();

    /// <summary>
    /// Instances picked for merging, keyed by BuildingInfo.Name; CombineBuildingMesh reads only
    /// this dictionary, so a repeated name makes initBuildingData throw.
    /// </summary>
    private Dictionary<string, GameObject> mPrefaberGODic = new Dictionary<string, GameObject>();

    public bool isCombineBuildingMesh()
    {
        return false;
    }

    public void AddBuildingBase(BuildingBase _buildingBase)
    {
        // The List.Contains check stops the same building from being registered twice.
        if (!mBuildingBaseList.Contains(_buildingBase))
        {
            mBuildingBaseList.Add(_buildingBase);
        }
    }

    /// <summary>
    /// Removes only the first building with this name, plus its merge entry, and then stops, so any
    /// later entry with the same name stays.
    /// </summary>
    public void DeleteBuildingBase(string _buildingName)
    {
        for (int i = 0; i < mBuildingBaseList.Count; i++)
        {
            if (mBuildingBaseList[i].BuildingInfo.Name == _buildingName)
            {
                mBuildingBaseList.RemoveAt(i);

                if (mPrefaberGODic.ContainsKey(_buildingName))
                {
                    mPrefaberGODic.Remove(_buildingName);
                }

                return;
            }
        }
    }

    public void AddNewBuildingBase(BuildingBase _buildingBase, GameObject _go)
    {
        if (!mBuildingBaseList.Contains(_buildingBase))
        {
            mBuildingBaseList.Add(_buildingBase);
        }
    }

    public List<BuildingBase> GetBuildingBaseList()
    {
        return mBuildingBaseList;
    }

    //所有游戏物体
    public Dictionary<int, GameObject> GetCombineGameObject()
    {
        return mAllPrefaberGODic;
    }

    /// <summary>
    /// Only the bookkeeping is reset; hidden renderers and merged objects are left in the scene, so
    /// unCombineMesh has to run first if they must be restored.
    /// </summary>
    public void ClearCombineInfo()
    {
        mCombineMeshRendererList.Clear();
        mCombineNewGameObjectList.Clear();
        mBuildingBaseList.Clear();
        mAllPrefaberGODic.Clear();
        mPrefaberGODic.Clear();
    }

    /// <summary>
    /// Each call makes fresh prefab instances, so calling it again without ClearCombineInfo makes
    /// duplicate objects and throws on the repeated dictionary keys.
    /// </summary>
    public void initBuildingData()
    {
        for (int i = 0; i < mBuildingBaseList.Count; i++)
        {
            GameObject cur_go = GetPrefaberGameObject(mBuildingBaseList[i]);
            // GetPrefaberGameObject returns null only when the current stage is not a MainStage;
            // in that case the building is skipped entirely.
            if (cur_go != null)
            {
                if (isCombineMesh(mBuildingBaseList[i]))
                {
					mPrefaberGODic.Add(mBuildingBaseList[i].BuildingInfo.Name, cur_go);
                }
                // The key is the list index, so a skipped building leaves a gap in the keys, not a
                // shifted sequence.
                mAllPrefaberGODic.Add(i, cur_go);
            }
        }
    }


    public void CombineBuildingMesh()
    {
        List<GameObject> isCombineMeshList = new List<GameObject>();
        //遍历，取出需要合并的模块
        foreach (var pair in mPrefaberGODic.Values)
        {
            GameObject go = pair;
            if (go == null)
            {
                continue;
            }
            // Only direct children become merge units; renderers nested deeper are collected under
            // their child later in combineMesh.
            for (int i = 0; i < go.transform.childCount; i++)
            {
                isCombineMeshList.Add(go.transform.GetChild(i).gameObject);
            }
        }
        //合并
        combineMesh(isCombineMeshList);
    }

    /// <summary>
    /// Returns a new instance on every call, so the caller owns it. A missing asset falls back to
    /// the lower rank key and then to an empty GameObject, so the result is non-null whenever the
    /// stage is a MainStage.
    /// </summary>
    public GameObject GetPrefaberGameObject(BuildingBase _buildingBiz)
    {
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;

        if (mainStage == null)
        {
            return null;
        }

        BuildingType type = (BuildingType)(_buildingBiz.BData.BuildingId);
        int level = _buildingBiz.BData.Level.Value;

        int key = CatMathUtil.GetBuildingRankKey(type, level);
        RefNormalBuildingRank refData = RefNormalBuildingRank.GetRefData(key);
        GameObject resLoadGo = null;
        GameObject go = null;
        resLoadGo = LocalAssetMgr.Instance.Load_Map(refData.PrefabName);
        //没找到资源的情况下，使用前一级的资源
        if (resLoadGo == null && level > 0)
        {
            resLoadGo = LocalAssetMgr.Instance.Load_Map(RefNormalBuildingRank.GetRefData(key - 1).PrefabName);
        }

        if (resLoadGo != null)
        {
            go = UnityEngine.Object.Instantiate(resLoadGo);
        }
        else
        {
            CatDebugger.Log(string.Format("{0} {1}级资源无法获得，请联系<color=yellow>{2}</color>检查配置表和资源!", type, level, "阿木"));
            // The empty object has no children, so CombineBuildingMesh gets nothing from it, but
            // the building still gets an entry.
            go = new GameObject();
        }
        
        return go;
    }

    /// <summary>
    /// A building that is currently upgrading is left out of merging; every other building returns
    /// true.
    /// </summary>
    public bool isCombineMesh(BuildingBase _buildingBase)
    {
        bool isCombine = true;

        bool isCombineLvEle = false;

        if (_buildingBase.BData.IsUpgrading.Value)
        {
            isCombine = false;
        }

        if (isCombineLvEle)
        {
            //取出建筑物体
            GameObject go = GetPrefaberGameObject(_buildingBase);
            //取出建筑物体所有MeshRenderer组件
            MeshRenderer[] meshRenderers = go.GetComponentsInChildren<MeshRenderer>();
            //遍历所有物件，检查材质，只要存在其他特效，直接跳出循环
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                if (meshRenderers[i].sharedMaterial.name == "Decoration_Other")
                {
                    isCombine = true;
                    return isCombine;
                }
                else
                {
                    isCombine = false;
                }
            }
        }

        return isCombine;
    }


    /// <summary>
    /// Works in three passes: it lists material names for each unit, groups units whose names
    /// match, then merges each group into one object with one submesh per source submesh. Units
    /// that match no other unit keep their own renderers.
    /// </summary>
    private void combineMesh(List<GameObject> goList)
    {
        Dictionary<int, List<MeshRenderer>> mMeshRendererDic = new Dictionary<int, List<MeshRenderer>>();
        Dictionary<int, List<Material>> mMaterialsDic = new Dictionary<int, List<Material>>();
        Dictionary<int, List<string>> mSmDic = new Dictionary<int, List<string>>();

        //每个建筑的子节点
        for (int i = 0; i < goList.Count; i++)
        {
            List<MeshRenderer> mMeshRendererList = new List<MeshRenderer>();
            List<Material> mMaterialsList = new List<Material>();
            List<string> mSmList = new List<string>();

            // Includes the unit's own renderer and every renderer below it.
            mMeshRendererList.AddRange(goList[i].GetComponentsInChildren<MeshRenderer>());

            for (int j = 0; j < mMeshRendererList.Count; j++)
            {
                mMaterialsList.AddRange(mMeshRendererList[j].sharedMaterials);
                for (int k = 0; k < mMeshRendererList[j].sharedMaterials.Length; k++)
                {
                    // One name per material slot, so the list length is the unit's total slot
                    // count.
                    mSmList.Add(mMeshRendererList[j].sharedMaterials[k].name);
                }
            }

            mMeshRendererDic.Add(i, mMeshRendererList);
            mMaterialsDic.Add(i, mMaterialsList);
            mSmDic.Add(i, mSmList);
        }

        // Maps the first unit of each group to the later units that matched it.
        Dictionary<int, List<int>> mIsCombineSmDic = new Dictionary<int, List<int>>();
        List<int> mIsCombinedSmList = new List<int>();//已经说要组合的序列号
        for (int i = 0; i < mSmDic.Count; i++)
        {
            if (mIsCombinedSmList.Contains(i))
            {
                continue;
            }

            List<string> smlist = mSmDic[i];
            bool isCombine = true;
            List<int> intList = new List<int>();

            for (int j = i + 1; j < mSmDic.Count; j++)
            {
                List<string> smlist1 = mSmDic[j];
                // Only units with the same slot count can match.
                if (smlist.Count == smlist1.Count)
                {
                    for (int k = 0; k < smlist.Count; k++)
                    {
                        // A match needs every name on each side to appear in the other. For
                        // example [A,B] against [B,A] matches, but [A,B] against [A,A] fails at
                        // k=1 because B is not in [A,A].
                        if (smlist1.Contains(smlist[k]) && smlist.Contains(smlist1[k])) { }
                        else
                        {
                            isCombine = false;
                            break;
                        }
                    }
                    if (isCombine)
                    {
                        intList.Add(j);
                    }
                    else
                    {//恢复原状态
                        // The flag is reset so that one failed comparison does not block the next
                        // candidate j.
                        isCombine = true;
                    }
                }
            }

            // A unit with no match forms no group, and its renderers are left enabled.
            if (intList.Count > 0)
            {
                mIsCombineSmDic.Add(i, intList);
                mIsCombinedSmList.Add(i);
                mIsCombinedSmList.AddRange(intList);
            }
        }

        // Earlier records are dropped here, so unCombineMesh can undo only the latest combine.
        mCombineMeshRendererList.Clear();
        mCombineNewGameObjectList.Clear();
        //遍历组合数据进行组合
        foreach (var item in mIsCombineSmDic)
        {
            List<GameObject> mcbGameObject = new List<GameObject>();
            List<Material> mcMaterial = new List<Material>();
            // Materials are collected per submesh below, from every renderer in the group.
            mcbGameObject.Add(goList[item.Key]);
            for (int i = 0; i < item.Value.Count; i++)
            {
                mcbGameObject.Add(goList[item.Value[i]]);
            }
            List<MeshFilter> mcMeshFilters = new List<MeshFilter>();
            List<MeshRenderer> mcMeshRenderers = new List<MeshRenderer>();
            for (int j = 0; j < mcbGameObject.Count; j++)
            {
                mcMeshFilters.AddRange(mcbGameObject[j].GetComponentsInChildren<MeshFilter>());
                mcMeshRenderers.AddRange(mcbGameObject[j].GetComponentsInChildren<MeshRenderer>());
            }

            // A group with no MeshFilter is skipped, and its renderers stay visible.
            if (mcMeshFilters.Count < 1) continue;

            List<CombineInstance> combine = new List<CombineInstance>();

            for (int i = 0; i < mcMeshFilters.Count; i++)
            {
                Mesh sm = mcMeshFilters[i].sharedMesh;
                MeshRenderer fr = mcMeshFilters[i].GetComponent<MeshRenderer>();
                if (sm == null || fr == null) continue;
                Material[] mats = fr.sharedMaterials;
                // Only submeshes that have a material take part, which keeps combine and
                // mcMaterial paired one to one. For example, 3 submeshes with 2 materials add
                // submeshes 0 and 1.
                for (int s = 0; s < Mathf.Min(sm.subMeshCount, mats.Length); s++)
                {
                    CombineInstance ci = new CombineInstance();
                    ci.mesh = sm;
                    ci.subMeshIndex = s;
                    // Vertices are baked into world space, so the merged object must keep an
                    // identity world transform.
                    ci.transform = mcMeshFilters[i].transform.localToWorldMatrix;
                    combine.Add(ci);
                    mcMaterial.Add(mats[s]);
                }
            }

            // All renderers in the group are hidden, including those whose mesh was skipped above.
            for (int i = 0; i < mcMeshRenderers.Count; i++)
            {
                mcMeshRenderers[i].enabled = false;
            }
            //添加数据
            mCombineMeshRendererList.AddRange(mcMeshRenderers);
            GameObject combinedGO = new GameObject();
            MeshFilter mf = combinedGO.AddComponent<MeshFilter>();
            MeshRenderer mr = combinedGO.AddComponent<MeshRenderer>();

            mf.mesh = new Mesh();
            mf.mesh.CombineMeshes(combine.ToArray(), false);
            // With mergeSubMeshes false, each source submesh stays its own submesh, matching one
            // material each.
            mr.sharedMaterials = mcMaterial.ToArray();
            combinedGO.SetActive(true);
            // SetParent keeps the world pose by default, so the world-space geometry stays where
            // the sources were.
            combinedGO.transform.SetParent(AirShipController.Instance.transform);
            mCombineNewGameObjectList.Add(combinedGO);


        }

    }

    public void unCombineMesh()
    {
        for (int i = 0; i < mCombineMeshRendererList.Count; i++)
        {
            // Unity's bool check skips entries that were already destroyed.
            if (mCombineMeshRendererList[i])
            {
                mCombineMeshRendererList[i].enabled = true;
            }
        }

        for (int i = 0; i < mCombineNewGameObjectList.Count; i++)
        {
            if (mCombineNewGameObjectList[i])
            {
                UnityEngine.Object.DestroyImmediate(mCombineNewGameObjectList[i]);
            }
        }
    }
}
