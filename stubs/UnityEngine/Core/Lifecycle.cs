// Stand-in for the Unity engine: the MonoBehaviour message calls (Awake, OnEnable, Start, Update,
// LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationQuit) found by name like Unity does,
// and the activation/destruction rules that decide when they run.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class ScriptMethods
    {
        public MethodInfo Awake, Start, Update, LateUpdate, FixedUpdate, OnEnable, OnDisable, OnDestroy, OnApplicationQuit;

        private static readonly ConcurrentDictionary<Type, ScriptMethods> s_Cache = new ConcurrentDictionary<Type, ScriptMethods>();

        public static ScriptMethods Of(Type type) => s_Cache.GetOrAdd(type, t => new ScriptMethods
        {
            Awake = Find(t, "Awake"),
            Start = Find(t, "Start"),
            Update = Find(t, "Update"),
            LateUpdate = Find(t, "LateUpdate"),
            FixedUpdate = Find(t, "FixedUpdate"),
            OnEnable = Find(t, "OnEnable"),
            OnDisable = Find(t, "OnDisable"),
            OnDestroy = Find(t, "OnDestroy"),
            OnApplicationQuit = Find(t, "OnApplicationQuit"),
        });

        // The most derived parameterless instance method of that name, whatever its access.
        private static MethodInfo Find(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }
    }

    internal static class Lifecycle
    {
        internal static void Call(MonoBehaviour mb, MethodInfo m)
        {
            if (m == null) return;
            try
            {
                object result = m.Invoke(mb, null);
                // Any message method that returns an IEnumerator is run as a coroutine here,
                // including Awake and Update, unlike Unity, which accepts a coroutine from Start
                // but reports a script error when Update is written as one.
                if (result is IEnumerator routine && mb.IsAlive && mb.m_GameObject.activeInHierarchy)
                    mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, mb);
            }
        }

        // A component was just added: a script on an active scene object wakes at once.
        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            GameObject go = c.m_GameObject;
            if (go.m_IsAsset || !go.activeInHierarchy) return;
            Wake(mb);
            UpdateLive(mb);
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (mb.m_Awoken) return;
            mb.m_Awoken = true;
            Call(mb, ScriptMethods.Of(mb.GetType()).Awake);
        }

        // Enabled and active: OnEnable (and Start queued); otherwise OnDisable when it was live.
        internal static void UpdateLive(MonoBehaviour mb)
        {
            bool should = mb.m_Awoken && !mb.m_Destroyed && (object)mb.m_GameObject != null
                          && mb.m_Enabled && mb.m_GameObject.activeInHierarchy;
            if (should == mb.m_Live) return;
            mb.m_Live = should;
            if (should)
            {
                Engine.AddLive(mb);
                if (!mb.m_Started && !mb.m_StartQueued)
                {
                    mb.m_StartQueued = true;
                    Engine.QueueStart(mb);
                }
                Call(mb, ScriptMethods.Of(mb.GetType()).OnEnable);
            }
            else
            {
                Engine.RemoveLive(mb);
                Call(mb, ScriptMethods.Of(mb.GetType()).OnDisable);
            }
        }

        internal static void RefreshBehaviour(Behaviour b)
        {
            if (b is MonoBehaviour mb && !mb.m_GameObject.m_IsAsset) UpdateLive(mb);
        }

        // The object's activeInHierarchy may have changed: wake, enable or disable its subtree.
        internal static void RefreshActivation(GameObject root)
        {
            if (root.m_IsAsset) return;
            Refresh(root);
        }

        private static void Refresh(GameObject go)
        {
            if (go.m_Destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                if (active)
                {
                    if (!go.activeInHierarchy) break;
                    Wake(mb);
                    UpdateLive(mb);
                }
                else
                {
                    UpdateLive(mb);
                    Coroutines.StopAll(mb);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_Parent == (object)go.m_Transform) Refresh(child.m_GameObject);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            GameObject go = c.m_GameObject;
            if (c is Transform)
            {
                if (!go.m_Destroyed)
                {
                    Debug.LogWarning("Can't destroy Transform component of '" + go.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    return;
                }
            }
            if (c is MonoBehaviour mb)
            {
                if (mb.m_Live)
                {
                    mb.m_Live = false;
                    Engine.RemoveLive(mb);
                    Call(mb, ScriptMethods.Of(mb.GetType()).OnDisable);
                }
                if (mb.m_Awoken) Call(mb, ScriptMethods.Of(mb.GetType()).OnDestroy);
                Coroutines.StopAll(mb);
                Invoker.Cancel(mb, null);
            }
            go?.m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        internal static void DestroyGameObject(GameObject root)
        {
            if (root.m_Destroyed || root.m_Destroying) return;
            List<GameObject> all = new List<GameObject>();
            Collect(root, all);
            foreach (GameObject go in all) go.m_Destroying = true;
            // OnDisable for every live script, then OnDestroy for every awoken one.
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.m_Live)
                    {
                        mb.m_Live = false;
                        Engine.RemoveLive(mb);
                        Call(mb, ScriptMethods.Of(mb.GetType()).OnDisable);
                    }
                }
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        if (mb.m_Awoken) Call(mb, ScriptMethods.Of(mb.GetType()).OnDestroy);
                        Coroutines.StopAll(mb);
                        Invoker.Cancel(mb, null);
                    }
                }
            }
            Transform t = root.m_Transform;
            if (t.m_Parent != null)
            {
                t.m_Parent.m_Children.Remove(t);
                t.m_Parent = null;
            }
            foreach (GameObject go in all)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
                Engine.UnregisterObject(go);
            }
        }

        private static void Collect(GameObject go, List<GameObject> all)
        {
            if (go.m_Destroyed || go.m_Destroying) return;
            all.Add(go);
            foreach (Transform child in go.m_Transform.m_Children) Collect(child.m_GameObject, all);
        }
    }
}
