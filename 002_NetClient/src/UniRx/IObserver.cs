/*
 * Observer callbacks for a next value, an error exception, or completion.
 */
using System;

namespace UniRx
{
    public interface IObserver<T>
    {
        void OnCompleted();
        void OnError(Exception error);
        void OnNext(T value);
    }
}
