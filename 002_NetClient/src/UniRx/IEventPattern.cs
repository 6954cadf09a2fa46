/*
 * Read-only pairing of a generic event sender with its event arguments.
 */
using System;

namespace UniRx
{
    #region interfaces

    public interface IEventPattern<TSender, TEventArgs>
    {
        TSender Sender { get; }
        TEventArgs EventArgs { get; }
    }
    #endregion
}
