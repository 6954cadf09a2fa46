// Stand-in for UniRx's anonymous observer (the UniRx library is not in the project): an observer made
// of actions, as Subscribe(onNext) builds it. After OnError or OnCompleted it ignores everything; an
// error with no error action is thrown on.
using System;

namespace UniRx
{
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
