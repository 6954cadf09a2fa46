// Stand-in for UniRx's disposable helpers (the UniRx library is not in the project): AddTo(gameObject)
// ties a subscription to a GameObject, which disposes it when the object is destroyed, through a
// small ObservableDestroyTrigger component, as in UniRx; Dispose() on a list of subscriptions
// disposes every one and empties the list.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public static class DisposableExtensions
    {
        public static void Dispose(this ICollection<IDisposable> disposables)
        {
            IDisposable[] snapshot = new IDisposable[disposables.Count];
            disposables.CopyTo(snapshot, 0);
            disposables.Clear();
            foreach (IDisposable d in snapshot)
            {
                if (d != null) d.Dispose();
            }
        }

        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null)
            {
                // A missing or destroyed owner ends the subscription at once.
                disposable.Dispose();
                return disposable;
            }
            ObservableDestroyTrigger trigger = gameObject.GetComponent<ObservableDestroyTrigger>();
            if (trigger == null)
            {
                trigger = gameObject.AddComponent<ObservableDestroyTrigger>();
            }
            trigger.AddDisposableOnDestroy(disposable);
            return disposable;
        }
    }

    [DisallowMultipleComponent]
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        readonly List<IDisposable> disposablesOnDestroy = new List<IDisposable>();
        bool calledDestroy;

        public bool IsCalledOnDestroy { get { return calledDestroy; } }

        public void AddDisposableOnDestroy(IDisposable disposable)
        {
            if (calledDestroy)
            {
                disposable.Dispose();
                return;
            }
            disposablesOnDestroy.Add(disposable);
        }

        void OnDestroy()
        {
            if (calledDestroy) return;
            calledDestroy = true;
            foreach (IDisposable d in disposablesOnDestroy.ToArray())
            {
                d.Dispose();
            }
            disposablesOnDestroy.Clear();
        }
    }
}
