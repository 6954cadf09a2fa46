// Stand-in for UniRx's Subscribe helpers and the Where operator (the UniRx library is not in the
// project): Subscribe(onNext) wraps an action in an observer; an error that reaches an observer
// without an error handler is thrown on, as UniRx does.
using System;

namespace UniRx
{
    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, null, null));
        }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return new WhereObservable<T>(source, predicate);
        }

        sealed class WhereObservable<T> : IObservable<T>
        {
            readonly IObservable<T> source;
            readonly Func<T, bool> predicate;

            public WhereObservable(IObservable<T> source, Func<T, bool> predicate)
            {
                this.source = source;
                this.predicate = predicate;
            }

            public IDisposable Subscribe(IObserver<T> observer)
            {
                return source.Subscribe(new AnonymousObserver<T>(
                    x => { if (predicate(x)) observer.OnNext(x); },
                    observer.OnError,
                    observer.OnCompleted));
            }
        }
    }

    internal sealed class AnonymousObserver<T> : IObserver<T>
    {
        readonly Action<T> onNext;
        readonly Action<Exception> onError;
        readonly Action onCompleted;
        bool isStopped;

        public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            if (onNext == null) throw new ArgumentNullException("onNext");
            this.onNext = onNext;
            this.onError = onError;
            this.onCompleted = onCompleted;
        }

        public void OnNext(T value)
        {
            if (!isStopped) onNext(value);
        }

        public void OnError(Exception error)
        {
            if (isStopped) return;
            isStopped = true;
            if (onError == null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            onError(error);
        }

        public void OnCompleted()
        {
            if (isStopped) return;
            isStopped = true;
            if (onCompleted != null) onCompleted();
        }
    }
}
