// Stand-in for UniRx's Subject<T> (the UniRx library is not in the project): an observable that
// hands every OnNext/OnError/OnCompleted it receives on to the observers subscribed at that moment.
// ReactiveProperty, ReactiveCollection and ReactiveDictionary publish through it.
using System;
using System.Collections.Generic;

namespace UniRx
{
    public class Subject<T> : IObserver<T>, IObservable<T>, IDisposable
    {
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        bool isStopped;
        bool isDisposed;
        Exception lastError;

        public bool HasObservers { get { return observers.Count > 0; } }

        public void OnNext(T value)
        {
            if (isStopped) return;
            // A snapshot, so an observer may unsubscribe (or subscribe another) while being told.
            foreach (IObserver<T> observer in observers.ToArray())
            {
                observer.OnNext(value);
            }
        }

        public void OnError(Exception error)
        {
            if (error == null) throw new ArgumentNullException("error");
            if (isStopped) return;
            isStopped = true;
            lastError = error;
            IObserver<T>[] snapshot = observers.ToArray();
            observers.Clear();
            foreach (IObserver<T> observer in snapshot)
            {
                observer.OnError(error);
            }
        }

        public void OnCompleted()
        {
            if (isStopped) return;
            isStopped = true;
            IObserver<T>[] snapshot = observers.ToArray();
            observers.Clear();
            foreach (IObserver<T> observer in snapshot)
            {
                observer.OnCompleted();
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (observer == null) throw new ArgumentNullException("observer");
            if (isDisposed) throw new ObjectDisposedException("Subject");
            if (isStopped)
            {
                // A finished subject replays its end to late subscribers.
                if (lastError != null) observer.OnError(lastError);
                else observer.OnCompleted();
                return Disposable.Empty;
            }
            observers.Add(observer);
            return new Subscription(this, observer);
        }

        public void Dispose()
        {
            isDisposed = true;
            isStopped = true;
            observers.Clear();
        }

        sealed class Subscription : IDisposable
        {
            Subject<T> parent;
            IObserver<T> observer;

            public Subscription(Subject<T> parent, IObserver<T> observer)
            {
                this.parent = parent;
                this.observer = observer;
            }

            public void Dispose()
            {
                if (parent != null)
                {
                    parent.observers.Remove(observer);
                    parent = null;
                    observer = null;
                }
            }
        }
    }
}
