/*
 * Keeps a UI minimap of icons for actors and scene buffs during a 5v5 guild fight. OnPreOpen
 * creates the lookup tables and the object pool and subscribes to the create and remove messages.
 * It also works out how many world units one minimap unit covers. The create handlers pick a
 * prefab name, reuse a pooled GameObject of that name or instantiate one, bind a
 * GuildWar5V5MiniMapItem to it and store it by instance id. The remove handlers unbind the item,
 * shrink it to zero scale and queue it back under its name. OnPreClose unsubscribes and destroys
 * all pooled and live icons; OnDestroy calls it as well.
 */
using NetClient;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildWar5V5MiniMap : MonoBehaviour
{
    #region 成员变量

    /// <summary>
    /// World extent that maps onto the whole rect; its x pairs with world x, and its y pairs with
    /// world z in the items.
    /// </summary>
    public Vector2 sceneMapSize;

    // 缓存的物品显示信息
    private Dictionary<int, GuildWar5V5MiniMapItem> m_ItemDict;
    /// <summary>
    /// Buff icons keyed by the buff's InstId, kept apart from the actor icons in m_ItemDict.
    /// </summary>
    private Dictionary<int, GuildWar5V5MiniMapItem> m_BuffItemDict;
    /// <summary>
    /// Free icons queued by name; recycling enqueues under the GameObject's own name, so reuse
    /// depends on that name matching the key it was dequeued from.
    /// </summary>
    private Dictionary<string, Queue<GameObject>> m_GoPool;
    private Vector2 m_RectSize;
    /// <summary>
    /// Latches the "mirror both axes" setting the first time an actor-create message carries true;
    /// until then m_NeedTrans stays false.
    /// </summary>
    private bool m_HasMakeSureNeedTrans;
    private bool m_NeedTrans;
    /// <summary>
    /// Items divide world coordinates by this, so it must be set before any item is positioned.
    /// </summary>
    [NonSerialized]
    public Vector2 scale;

    #endregion

    #region MonoBehaviour

    // 当小地图打开的时候会被调用
    public void OnPreOpen()
    {
        // Fresh tables are made on each open; OnPreClose empties the previous ones after
        // destroying their objects.
        m_ItemDict = new Dictionary<int, GuildWar5V5MiniMapItem>();
        m_BuffItemDict = new Dictionary<int, GuildWar5V5MiniMapItem>();

        m_GoPool = new Dictionary<string, Queue<GameObject>>();

        MsgSender.RegisterMsg(SendType.GB5v5ActorCreate, OnActorCreate);
        MsgSender.RegisterMsg(SendType.GB5v5ActorRemove, OnActorRemove);
        MsgSender.RegisterMsg(SendType.GB5v5ActorChange, OnActorChange);

        MsgSender.RegisterMsg(SendType.GB5v5BuffCreate, OnBuffCreate);
        MsgSender.RegisterMsg(SendType.GB5v5BuffRemove, OnBuffRemove);


        RectTransform rt = GetComponent<RectTransform>();
        m_RectSize = rt.sizeDelta;
        // World units per rect unit; for example, sceneMapSize (200,100) on a 400x200 rect gives
        // (0.5,0.5), so world x 10 lands at local x 20.
        scale = new Vector2(sceneMapSize.x / m_RectSize.x, sceneMapSize.y / m_RectSize.y);
        m_HasMakeSureNeedTrans = false;
        m_NeedTrans = false;
        CatDebugger.Log("GuildWar5V5MiniMap => 进行了OnPreOpen初始化操作.");
    }

    // 当创建东西的时候会被调用
    private void OnBuffCreate(params object[] objs)
    {
        // A message without a NetSceneBuffItem as its first argument is ignored.
        if(objs == null || objs.Length == 0)
        {
            return;
        }
        NetSceneBuffItem rsBuffItem = objs[0] as NetSceneBuffItem;
        if (rsBuffItem == null)
        {
            return;
        }

        int refId = rsBuffItem.ItemId;
        // The icon name from the buff table is both the prefab to load and the pool key.
        RefSceneBuff refSceneBuff = RefSceneBuff.GetRefData(refId);
        GameObject newGo = null;
        if (!m_GoPool.ContainsKey(refSceneBuff.miniMapIcon))
        {
            m_GoPool.Add(refSceneBuff.miniMapIcon, new Queue<GameObject>());
        }
        if (m_GoPool[refSceneBuff.miniMapIcon].Count == 0)
        {
            newGo = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab(refSceneBuff.miniMapIcon, false, true));
        }
        else
        {
            newGo = m_GoPool[refSceneBuff.miniMapIcon].Dequeue();
        }

        // An icon is placed and registered only when a GameObject was actually obtained.
        if (newGo)
        {
            newGo.transform.SetParent(transform);

            GuildWar5V5MiniMapItem item = UGUITool.AddMissingComponent<GuildWar5V5MiniMapItem>(newGo);
            item.Initialize(rsBuffItem, this, m_NeedTrans);
            // A repeated InstId first recycles the old icon, so the Add below does not throw on a
            // duplicate key.
            if (m_BuffItemDict.ContainsKey(rsBuffItem.InstId))
            {
                RecyleSceneBuffIcon(rsBuffItem.InstId);
            }
            CatDebugger.Log("------------------------------- 工会战小地图 => 创建BuffIcon");
            m_BuffItemDict.Add(rsBuffItem.InstId, item);
        }
    }

    // 当销毁东西的时候会被调用
    private void OnBuffRemove(params object[] objs)
    {
        if (objs == null || objs.Length == 0)
        {
            return;
        }

        NetSceneBuffItem rsBuffItem = objs[0] as NetSceneBuffItem;
        if (rsBuffItem == null)
        {
            return;
        }

        RecyleSceneBuffIcon(rsBuffItem.InstId);
    }

    // 当创建东西的时候会被调用
    private void OnActorCreate(params object[] objs)
    {
        // Expected arguments are the ActorInfo first, then optional isBlue and needTrans values
        // read through ToString; bool.TryParse leaves false for anything other than "true" or
        // "false" text.
        ActorInfo actorInfo = objs[0] as ActorInfo;
        int instId = actorInfo.InstId;

        bool isBlue = false;
        if (objs.Length > 1)
        {
            bool.TryParse(objs[1].ToString(), out isBlue);
        }

        bool needTrans = false;
        if (objs.Length > 2)
        {
            bool.TryParse(objs[2].ToString(), out needTrans);
        }

        // The flag is set only once and only by a true value; items created before that are
        // switched at once through the IsNeedTrans setter, which mirrors their current position.
        if (!m_HasMakeSureNeedTrans)
        {
            if (needTrans)
            {
                m_NeedTrans = needTrans;
                m_HasMakeSureNeedTrans = true;
                foreach (var tItem in m_ItemDict.Values)
                {
                    tItem.IsNeedTrans = m_NeedTrans;
                }

                foreach (var tBuffItem in m_BuffItemDict.Values)
                {
                    tBuffItem.IsNeedTrans = m_NeedTrans;
                }
            }
        }

        GameObject newGo = null;
        string prefabName = string.Empty;
        // Player-layer actors get "Go_UGCBlueHero" when isBlue is set and "Go_UGCBlueSoldier"
        // otherwise; every other layer gets "Go_UGCRedSoldier".
        if (actorInfo.Actor.gameObject.layer == Layer.PlayerLayer)
        {
            if (isBlue)
            {
                prefabName = "Go_UGCBlueHero";
                CatDebugger.Log("---------------------------------------------- 创建蓝方英雄,InstId: {0}", instId);
            }
            else
            {
                prefabName = "Go_UGCBlueSoldier";
                CatDebugger.Log("---------------------------------------------- 创建蓝方对象,InstId: {0}", instId);
            }
        }
        else
        {
            prefabName = "Go_UGCRedSoldier";
            CatDebugger.Log("---------------------------------------------- 创建红方对象,InstId: {0}", instId);
        }

        if (!m_GoPool.ContainsKey(prefabName))
        {
            m_GoPool.Add(prefabName, new Queue<GameObject>());
        }


        if (m_GoPool[prefabName].Count == 0)
        {
            newGo = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab(prefabName));
        }
        else
        {
            newGo = m_GoPool[prefabName].Dequeue();
        }

        if (newGo)
        {
            // Naming the object after its prefab makes Recyle return it to the same pool queue.
            newGo.name = prefabName;
            newGo.transform.SetParent(transform);

            GuildWar5V5MiniMapItem item = UGUITool.AddMissingComponent<GuildWar5V5MiniMapItem>(newGo);
            item.Initialize(actorInfo, this, m_NeedTrans);
            // A repeated instance id recycles the previous icon before the new one is stored.
            if (m_ItemDict.ContainsKey(instId))
            {
                Recyle(actorInfo.Actor.gameObject.layer == Layer.PlayerLayer, instId);
            }
            m_ItemDict.Add(instId, item);
        }
    }

    private void Update()
    {
        // Recomputed every frame so that changes to sceneMapSize apply; the rect size stays as
        // cached in OnPreOpen.
        scale = new Vector2(sceneMapSize.x / m_RectSize.x, sceneMapSize.y / m_RectSize.y);
    }

    // 当销毁东西的时候会被调用
    private void OnActorRemove(params object[] objs)
    {
        // Expects an ActorInfo as the first argument; an unknown instance id makes Recyle do
        // nothing.
        ActorInfo actorInfo = objs[0] as ActorInfo;
        int instId = actorInfo.InstId;
        Recyle(actorInfo.Actor.gameObject.layer == Layer.PlayerLayer, instId);
    }

    // 当东西更新的时候会被调用
    private void OnActorChange(params object[] objs)
    {
    }

    /// <summary>
    /// Pooled icons stay parented to the map, inactive and at zero scale, until they are dequeued
    /// and re-initialised.
    /// </summary>
    private void Recyle(bool isAttacker, int instId)
    {

        if (m_ItemDict.ContainsKey(instId))
        {
            GuildWar5V5MiniMapItem item = m_ItemDict[instId];
            item.UnInitialize();
            item.transform.localScale = Vector3.zero;
            m_ItemDict.Remove(instId);

            if (!m_GoPool.ContainsKey(item.name))
            {
                m_GoPool.Add(item.name, new Queue<GameObject>());
            }
            m_GoPool[item.name].Enqueue(item.gameObject);
        }
    }

    // 当小地图关闭的时候会被调用
    public void OnPreClose()
    {
        MsgSender.UnregisterMsg(SendType.GB5v5ActorCreate, OnActorCreate);
        MsgSender.UnregisterMsg(SendType.GB5v5ActorRemove, OnActorRemove);
        MsgSender.UnregisterMsg(SendType.GB5v5ActorChange, OnActorChange);

        MsgSender.UnregisterMsg(SendType.GB5v5BuffCreate, OnBuffCreate);
        MsgSender.UnregisterMsg(SendType.GB5v5BuffRemove, OnBuffRemove);

        // Pooled objects are destroyed first, then the live actor and buff icons; afterwards all
        // three tables are empty, so a later call finds nothing left to destroy.
        foreach (var pool in m_GoPool.Values)
        {
            foreach (var go in pool)
            {
                Destroy(go);
            }
        }
        m_GoPool.Clear();

        foreach (var item in m_ItemDict.Values)
        {
            item.UnInitialize();
            Destroy(item.gameObject);
        }
        m_ItemDict.Clear();

        foreach (var item in m_BuffItemDict.Values)
        {
            item.UnInitialize();
            Destroy(item.gameObject);
        }
        m_BuffItemDict.Clear();
    }

    // 回收地图Icon
    private void RecyleSceneBuffIcon(int instId)
    {
        // Same recycling path as Recyle, but for the buff table.
        if (m_BuffItemDict.ContainsKey(instId))
        {
            GuildWar5V5MiniMapItem item = m_BuffItemDict[instId];
            m_BuffItemDict[instId].UnInitialize();
            m_BuffItemDict[instId].transform.localScale = Vector3.zero;
            m_BuffItemDict.Remove(instId);

            if (!m_GoPool.ContainsKey(item.name))
            {
                m_GoPool.Add(item.name, new Queue<GameObject>());
            }
            m_GoPool[item.name].Enqueue(item.gameObject);
            CatDebugger.Log("------------------------------- 工会战小地图 => 回收BuffIcon");
        }
    }

    /// <summary>
    /// Makes sure the message handlers are unsubscribed even when the object is destroyed without
    /// an explicit close.
    /// </summary>
    private void OnDestroy()
    {
        OnPreClose();
    }

    #endregion
}
