/*
 * Extends IDisposable with an IsDisposed property so callers can query disposal state.
 */
using System;

namespace UniRx
{
    public interface ICancelable : IDisposable
    {
        bool IsDisposed { get; }
    }
}
