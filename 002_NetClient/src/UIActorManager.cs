/*
 * Caches at most five UI actor instances keyed by actor id. m_IdList keeps them in eviction order,
 * with the front evicted first. Request either reuses a cached actor and re-enables it, or loads
 * and instantiates a new one after evicting the front entry when the cache is full. Release does
 * not destroy an actor: it hides it and moves it to the front, so it becomes the first candidate
 * for eviction. Initialize must run before Request or Release, and UnInitialize unloads
 * everything.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色管理器(GarageManager和其合并)
/// 2015/12/15 21:27:58
/// 此管理器用于管理UI上显示的人物
/// </summary>
public class UIActorManager : Singleton<UIActorManager>
{
    /// <summary>
    /// Example: with five ids cached, a sixth new id gives Count + 1 = 6 &gt; 5, so the front id is
    /// unloaded first.
    /// </summary>
    private const int MAX_CACHE_COUNT = 5;


    //池子
    private List<int> m_IdList; 
    private Dictionary<int, Actor> m_Id2Actor;                                //角色和actor的id

    public UIActorManager()
    {

    }

    /// <summary>
    /// Keeps the existing collections if they are already built, so calling Initialize again after
    /// UnInitialize reuses the emptied list and dictionary.
    /// </summary>
    public void Initialize()
    {
        if(m_IdList == null)
            m_IdList = new List<int>();                                         //角色管理器

        if(m_Id2Actor == null)
            m_Id2Actor = new  Dictionary<int, Actor>();                          //角色和actor字典
    }

    public Actor Request(int actorId)
    {
        Actor actor = null;

        if (m_IdList.Contains(actorId))
        {
            // A hit always moves to the back, also when the cache is not full: Release put it at
            // the front, and it must not be evicted first while it is in use again.
            int index = m_IdList.IndexOf(actorId);              //把找到的这个放到数组最后面 , 让这个不要被淘汰
            m_IdList.RemoveAt(index);
            m_IdList.Add(actorId);
            

            actor = m_Id2Actor[actorId];
            // Re-enables what Release switched off. The position and parent set by Release stay as
            // they are for the caller to change.
            actor.enabled = true;
            if(actor.Animator) actor.Animator.enabled = true;
            if (actor.BodyRender) actor.BodyRender.enabled = true;
            if (actor.WeaponRender) actor.WeaponRender.enabled = true;
        }
        else
        {
            //在你资源加载之前, 先看下缓存池子里是否超额了
            RefActor refActor = RefActor.GetRefData(actorId);           //找刷新表

            // An Id of 0 is taken as "no table row for this actorId", and the method returns null
            // without touching the cache.
            if (refActor.Id == 0)
            {
                CatDebugger.LogWarning(string.Format(" |-- 请求失败,actorId : {0} 找不到.", actorId));
                return null;
            }

            // Eviction happens before the prefab is loaded. If the load then fails, the evicted
            // actor is still gone and the cache holds one entry fewer.
            if (m_IdList.Count + 1 > MAX_CACHE_COUNT)
            {
                int removeActorId = m_IdList[0];
                m_IdList.RemoveAt(0);
                actor = m_Id2Actor[removeActorId];

                //+++ 释放对象 +++
                Singleton<LocalAssetMgr>.Instance.UnloadActor(actor, removeActorId);
                m_Id2Actor.Remove(removeActorId);
            }

            GameObject characterPerfab = Singleton<LocalAssetMgr>.Instance.Load_Actor(refActor.ModelId, false);

            GameObject resGO = null;

            if (characterPerfab != null)
            {
                resGO = Object.Instantiate(characterPerfab);
                actor = resGO.AddMissingComponent<Actor>();
                resGO.AddMissingComponent<SFXEventHelper>();
                // The new id goes to the back, the least likely spot to be evicted next.
                m_IdList.Add(actorId);
                m_Id2Actor.Add(actorId, actor);

            }
            else
            {
                CatDebugger.LogWarning(" |-- 请求失败,Prefab找不到.");
                return null;
            }
        }


        return actor;
    }

    /// <summary>
    /// 释放资源到管理器
    /// </summary>
    public void Release(int actorId, Actor actor)
    {
        // Only ids handed out by Request can be released. An unknown id is logged and ignored.
        if (m_IdList.Contains(actorId) == false)
        {
            CatDebugger.LogWarning(string.Format("释放角色模型 {0} 的时候,发现不是从缓存池里取的!", actorId));
            return;
        }

        if (actor == null)
        {
            CatDebugger.LogWarning(string.Format("释放角色模型 {0} 的时候,发现要释放的对象是空的!", actorId));
            return;
        }

        //将这个模型丢到最前面去
        int index = m_IdList.IndexOf(actorId);
        m_IdList.RemoveAt(index);
        m_IdList.Insert(0, actorId);

        // Unparenting first keeps the actor from following its old parent. The special hide
        // position then moves it out of view.
        actor.transform.SetParent(null);                     //断绝关系，让其可以真正的隐藏
        actor.CleanWeapon();
        actor.Position = Constant.SPECIAL_POSITION_FOR_HIDE;
        actor.enabled = false;
        if (actor.Animator) actor.Animator.enabled = false;
        if (actor.BodyRender) actor.BodyRender.enabled = false;
        if (actor.WeaponRender) actor.WeaponRender.enabled = false;
        actor.transform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// 统一的释放到对象池子里
    /// </summary>
    public void UnInitialize()
    {
        if (m_IdList == null) return;
        if (m_Id2Actor == null) return;

        // Unloads from the front, in eviction order. Only the dictionary needs clearing
        // afterwards, because the loop has already emptied the list.
        while(m_IdList.Count > 0)
        {
            int releaseId = m_IdList[0];
            m_IdList.RemoveAt(0);
            Actor actor = m_Id2Actor[releaseId];
            
            Singleton<LocalAssetMgr>.Instance.UnloadActor(actor, releaseId);
        }

        m_Id2Actor.Clear();
    }
}
