/*
 * Keeps reusable actor GameObjects in one pool per actor id, loading each actor's model prefab
 * once and cloning it into the pool when needed. Initialize must run before any object is
 * returned, because returned objects are parented under the hidden root it creates. Get builds the
 * pool and prefab entry for an unseen id and adds one clone when the pool has no inactive object.
 * Release puts an object back in its id's pool, and Destroy empties every pool and both tables.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色预创建工厂
/// </summary>
public class ActorGoFactory : Singleton<ActorGoFactory>
{
    private GameObject poolRootGo = null;

    /// <summary>
    /// Keyed by actor id, not model id, so two actor ids that share a model still get separate
    /// pools.
    /// </summary>
    private readonly Dictionary<int, exObjectPool<GameObject>> mActorGoDict = new Dictionary<int, exObjectPool<GameObject>>();

    private readonly Dictionary<int, GameObject> m_ActorPrefabDict = new Dictionary<int, GameObject>();

    public ActorGoFactory()
    {

    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Initialize()
    {
        if (poolRootGo == null)
        {
            poolRootGo = new GameObject();
            poolRootGo.name = "ActorFactory";
            // 角色池位置, 隐藏起来
            poolRootGo.transform.position = Constant.SPECIAL_POSITION_FOR_HIDE;
        }
    }

    public void DirectCreateCache(int _actor_id, int count = 1)
    {
        RefActor refData = RefActor.GetRefData(_actor_id);

        if (!mActorGoDict.ContainsKey(_actor_id))
        {
            GameObject go = Singleton<LocalAssetMgr>.Instance.Load_Actor(refData.ModelId, false);

            exObjectPool<GameObject> exPool = new exObjectPool<GameObject>(OnActionGet, OnActionRelease);

            mActorGoDict.Add(_actor_id, exPool);
            m_ActorPrefabDict.Add(_actor_id, go);
        }

        for (int i = 0; i < count; i++)
        {

            // Clones start at the origin with identity rotation and are named after the model id
            // before being stored unused in the pool. For example, model 1203 gives Race_1203.
            GameObject go = GameObject.Instantiate(m_ActorPrefabDict[_actor_id]);
            go.transform.position = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.name = string.Format("Race_{0}", refData.ModelId);
            mActorGoDict[_actor_id].DirectCreate(go);
        }
    }

    /// <summary>
    /// 通过模型Id获取生物游戏对象
    /// </summary>
    /// <param name="_refData">角色数据</param>
    /// <returns></returns>
    public GameObject Get(RefActor _refData)
    {
        if (!mActorGoDict.ContainsKey(_refData.Id))
        {
            GameObject go = Singleton<LocalAssetMgr>.Instance.Load_Actor(_refData.ModelId, false);

            exObjectPool<GameObject> exPool = new exObjectPool<GameObject>(OnActionGet, OnActionRelease);

            mActorGoDict.Add(_refData.Id, exPool);
            m_ActorPrefabDict.Add(_refData.Id, go);
        }

        // An empty pool grows by exactly one clone, so the Get below always has an inactive object
        // to hand out.
        if (mActorGoDict[_refData.Id].countInactive == 0)
        {
            DirectCreateCache(_refData.Id);
        }

        return mActorGoDict[_refData.Id].Get();
    }
    public void Release(int _actor_id, GameObject _actor_go)
    {
        // Objects whose id was never pooled are destroyed rather than kept.
        if (!mActorGoDict.ContainsKey(_actor_id))
        {
            GameObject.Destroy(_actor_go);
            CatDebugger.LogWarning(string.Format("回收资源{0}的时候,对象池尚未创建,这里直接销毁!", _actor_id));
            return;
        }
        mActorGoDict[_actor_id].Release(_actor_go);
    }

    private void OnActionGet(GameObject _actor_go)
    {
        _actor_go.transform.SetParent(null);
    }

    private void OnActionRelease(GameObject _actor_go)
    {
        // Depends on Initialize having created poolRootGo. Returned objects move under the hidden
        // root with local position and rotation zeroed.
        _actor_go.transform.SetParent(poolRootGo.transform);
        _actor_go.transform.localPosition = Vector3.zero;
        _actor_go.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// 释放资源
    /// </summary>
    public void Destroy()
    {
        foreach (var pool in mActorGoDict.Values)
        {
            pool.Clear();
        }
        mActorGoDict.Clear();
        m_ActorPrefabDict.Clear();
    }

}
