/*
 * Read-only and writable reactive values; the writable one redeclares Value with a setter.
 */
using System;

namespace UniRx
{
    public interface IReactiveProperty<T> : IObservable<T>, IReadOnlyReactiveProperty<T>
    {
        new T Value { get; set; }
    }

    public interface IReadOnlyReactiveProperty<T> : IObservable<T>
    {
        T Value { get; }
    }
}
