// Stand-in for the Unity engine: coroutines and yield instructions (YieldInstruction,
// WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction, WaitUntil, Coroutine; a nested
// IEnumerator, an AsyncOperation and a WWW can be yielded too) and the Invoke timer, all run by the engine loop (Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal Coroutines.Wait m_Wait;
        internal int m_WaitFrame;
        internal float m_WaitTime;
        internal object m_WaitObject;
        internal List<Coroutine> m_Waiters;

        internal Coroutine() { }
    }

    internal static class Coroutines
    {
        internal enum Wait { None, NextFrame, Seconds, EndOfFrame, Custom, Async, Routine }

        private static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static void Reset() => s_Running.Clear();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine co = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            s_Running.Add(co);
            Step(co);
            return co;
        }

        // Runs the coroutine until it waits for something or ends.
        private static void Step(Coroutine co)
        {
            co.m_Wait = Wait.None;
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, co.m_Owner);
                    Finish(co);
                    return;
                }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                if (SetWait(co, top.Current)) return;
            }
        }

        // True when the coroutine now waits; false when it goes on at once (a nested routine was pushed).
        private static bool SetWait(Coroutine co, object y)
        {
            co.m_WaitObject = null;
            switch (y)
            {
                case null:
                    co.m_Wait = Wait.NextFrame;
                    co.m_WaitFrame = Time.frameCount;
                    return true;
                case WaitForSeconds wfs:
                    co.m_Wait = Wait.Seconds;
                    co.m_WaitTime = Time.time + wfs.m_Seconds;
                    co.m_WaitFrame = Time.frameCount;
                    return true;
                case WaitForEndOfFrame _:
                    co.m_Wait = Wait.EndOfFrame;
                    return true;
                case Coroutine other:
                    if (other.m_Done)
                    {
                        co.m_Wait = Wait.NextFrame;
                        co.m_WaitFrame = Time.frameCount;
                        return true;
                    }
                    co.m_Wait = Wait.Routine;
                    co.m_WaitObject = other;
                    (other.m_Waiters ?? (other.m_Waiters = new List<Coroutine>())).Add(co);
                    return true;
                case AsyncOperation op:
                    co.m_Wait = Wait.Async;
                    co.m_WaitObject = op;
                    return true;
                case CustomYieldInstruction custom:
                    if (!custom.keepWaiting) return false;
                    co.m_Wait = Wait.Custom;
                    co.m_WaitObject = custom;
                    return true;
                case IEnumerator nested:
                    co.m_Stack.Push(nested);
                    return false;
                default:
                    co.m_Wait = Wait.NextFrame;
                    co.m_WaitFrame = Time.frameCount;
                    return true;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.m_Done = true;
            co.m_Wait = Wait.None;
            s_Running.Remove(co);
            List<Coroutine> waiters = co.m_Waiters;
            co.m_Waiters = null;
            if (waiters == null) return;
            foreach (Coroutine w in waiters)
                if (!w.m_Done && w.m_Wait == Wait.Routine && w.m_WaitObject == co && OwnerRunnable(w))
                    Step(w);
        }

        private static bool OwnerRunnable(Coroutine co)
        {
            MonoBehaviour owner = co.m_Owner;
            return owner.IsAlive && owner.m_GameObject.activeInHierarchy;
        }

        private static void Kill(Coroutine co)
        {
            co.m_Done = true;
            co.m_Wait = Wait.None;
            s_Running.Remove(co);
        }

        // Resumes the coroutines whose wait ends in this phase of the frame.
        internal static void Resume(Wait phase)
        {
            if (s_Running.Count == 0) return;
            Coroutine[] snapshot = s_Running.ToArray();
            int frame = Time.frameCount;
            foreach (Coroutine co in snapshot)
            {
                if (co.m_Done) continue;
                if (!co.m_Owner.IsAlive)
                {
                    Kill(co);
                    continue;
                }
                bool due;
                switch (co.m_Wait)
                {
                    case Wait.NextFrame: due = phase == Wait.NextFrame && co.m_WaitFrame < frame; break;
                    case Wait.Seconds: due = phase == Wait.NextFrame && co.m_WaitFrame < frame && Time.time >= co.m_WaitTime; break;
                    case Wait.EndOfFrame: due = phase == Wait.EndOfFrame; break;
                    case Wait.Custom: due = phase == Wait.NextFrame && !KeepWaiting(co); break;
                    case Wait.Async: due = phase == Wait.NextFrame && ((AsyncOperation)co.m_WaitObject).isDone; break;
                    default: due = false; break;
                }
                // A coroutine whose wait is over but whose GameObject is inactive is only skipped
                // here, not stopped. In Unity, deactivating a GameObject stops the coroutines of
                // its MonoBehaviours.
                if (!due || !co.m_Owner.m_GameObject.activeInHierarchy) continue;
                Step(co);
            }
        }

        private static bool KeepWaiting(Coroutine co)
        {
            try
            {
                return ((CustomYieldInstruction)co.m_WaitObject).keepWaiting;
            }
            catch (Exception e)
            {
                Debug.LogException(e, co.m_Owner);
                Kill(co);
                return true;
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return;
            foreach (Coroutine co in s_Running.ToArray())
                if (co.m_Owner == (object)owner && co.m_Root == routine) Kill(co);
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine == null) return;
            if (routine.m_Owner == (object)owner) Kill(routine);
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in s_Running.ToArray())
                if (co.m_Owner == (object)owner && co.m_MethodName == methodName) Kill(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            for (int i = s_Running.Count - 1; i >= 0; i--)
            {
                if (i >= s_Running.Count) continue;
                Coroutine co = s_Running[i];
                if (co.m_Owner == (object)owner) Kill(co);
            }
        }
    }

    // Invoke / InvokeRepeating: named methods called on the loop after game time passes.
    internal static class Invoker
    {
        private sealed class Entry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
            public float Repeat;
            public bool Cancelled;
        }

        private static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Reset() => s_Entries.Clear();

        internal static void Add(MonoBehaviour owner, string method, float delay, float repeat)
        {
            s_Entries.Add(new Entry { Owner = owner, Method = method, Due = Time.time + delay, Repeat = repeat });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (Entry e in s_Entries)
                if (e.Owner == (object)owner && (method == null || e.Method == method)) e.Cancelled = true;
            s_Entries.RemoveAll(e => e.Cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (Entry e in s_Entries)
                if (!e.Cancelled && e.Owner == (object)owner && (method == null || e.Method == method)) return true;
            return false;
        }

        internal static void Run()
        {
            if (s_Entries.Count == 0) return;
            float now = Time.time;
            foreach (Entry e in s_Entries.ToArray())
            {
                if (e.Cancelled) continue;
                if (!e.Owner.IsAlive)
                {
                    e.Cancelled = true;
                    continue;
                }
                if (now < e.Due) continue;
                if (e.Repeat > 0f) e.Due += e.Repeat;
                else e.Cancelled = true;
                MethodInfo m = Find(e.Owner.GetType(), e.Method);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                    e.Cancelled = true;
                    continue;
                }
                try
                {
                    m.Invoke(e.Owner, null);
                }
                catch (TargetInvocationException ex)
                {
                    Debug.LogException(ex.InnerException ?? ex, e.Owner);
                }
            }
            s_Entries.RemoveAll(x => x.Cancelled);
        }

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
}
