// Stand-in for UniRx's Scheduler.MainThread (the UniRx library is not in the project): work
// scheduled on it runs on the engine's main loop, from a coroutine of a hidden dispatcher
// GameObject (DontDestroyOnLoad), after the given time of the game clock (Time.deltaTime) has
// passed; Dispose of the returned handle cancels work that has not run yet.
using System;
using System.Collections;
using UnityEngine;

namespace UniRx
{
    public static class Scheduler
    {
        static IScheduler mainThread;

        public static IScheduler MainThread
        {
            get { return mainThread ?? (mainThread = new MainThreadScheduler()); }
        }

        sealed class MainThreadScheduler : IScheduler
        {
            public DateTimeOffset Now { get { return DateTimeOffset.UtcNow; } }

            public IDisposable Schedule(Action action)
            {
                return Schedule(TimeSpan.Zero, action);
            }

            public IDisposable Schedule(TimeSpan dueTime, Action action)
            {
                BooleanDisposable cancel = new BooleanDisposable();
                MainThreadDispatcher.StartUpdateMicroCoroutine(DelayAction(dueTime, action, cancel));
                return cancel;
            }

            static IEnumerator DelayAction(TimeSpan dueTime, Action action, BooleanDisposable cancel)
            {
                if (dueTime == TimeSpan.Zero)
                {
                    yield return null;
                }
                else
                {
                    float elapsed = 0f;
                    float due = (float)dueTime.TotalSeconds;
                    while (true)
                    {
                        yield return null;
                        if (cancel.IsDisposed) break;
                        elapsed += Time.deltaTime;
                        if (elapsed >= due) break;
                    }
                }
                if (!cancel.IsDisposed) action();
            }
        }

        sealed class BooleanDisposable : ICancelable
        {
            public bool IsDisposed { get; private set; }

            public void Dispose()
            {
                IsDisposed = true;
            }
        }
    }

    public sealed class MainThreadDispatcher : MonoBehaviour
    {
        static MainThreadDispatcher instance;

        static MainThreadDispatcher Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("MainThreadDispatcher");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<MainThreadDispatcher>();
                }
                return instance;
            }
        }

        public static void StartUpdateMicroCoroutine(IEnumerator routine)
        {
            Instance.StartCoroutine(routine);
        }
    }
}
