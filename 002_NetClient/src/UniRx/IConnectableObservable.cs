/*
 * An observable that also exposes Connect, which returns an IDisposable handle.
 */
using System;

namespace UniRx
{
    public interface IConnectableObservable<T> : IObservable<T>
    {
        IDisposable Connect();
    }
}
