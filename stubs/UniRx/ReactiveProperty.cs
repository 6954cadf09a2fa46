// Stand-in for UniRx's ReactiveProperty<T> (the UniRx library is not in the project): a value that
// tells its subscribers when it changes. As in UniRx, a subscriber is told the current value at once
// on Subscribe, and then each new value, but only when the new value differs from the old one
// (EqualityComparer<T>.Default). A subclass may override SetValue to change what is stored (a clamp,
// say); subscribers are told the value as stored. Dispose completes the subscribers and ends the
// notifications.
using System;
using System.Collections.Generic;

namespace UniRx
{
    [Serializable]
    public class ReactiveProperty<T> : IReactiveProperty<T>, IDisposable
    {
        static readonly IEqualityComparer<T> comparer = EqualityComparer<T>.Default;

        T value;
        [NonSerialized]
        Subject<T> publisher;
        [NonSerialized]
        bool isDisposed;

        public ReactiveProperty() : this(default(T))
        {
        }

        public ReactiveProperty(T initialValue)
        {
            value = initialValue;
        }

        public T Value
        {
            get { return value; }
            set
            {
                if (comparer.Equals(this.value, value)) return;
                SetValue(value);
                if (isDisposed) return;
                if (publisher != null) publisher.OnNext(this.value);
            }
        }

        protected virtual void SetValue(T value)
        {
            this.value = value;
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (isDisposed)
            {
                observer.OnCompleted();
                return Disposable.Empty;
            }
            if (publisher == null) publisher = new Subject<T>();
            IDisposable subscription = publisher.Subscribe(observer);
            observer.OnNext(value);
            return subscription;
        }

        public void Dispose()
        {
            if (isDisposed) return;
            isDisposed = true;
            Subject<T> p = publisher;
            publisher = null;
            if (p != null)
            {
                p.OnCompleted();
                p.Dispose();
            }
        }

        public override string ToString()
        {
            return value == null ? "(null)" : value.ToString();
        }
    }
}
