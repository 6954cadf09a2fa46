/*
 * Subscribe registers an observer with this source and returns an IDisposable.
 */
using System;

namespace UniRx
{
    public interface IObservable<T>
    {
        IDisposable Subscribe(IObserver<T> observer);
    }
}
