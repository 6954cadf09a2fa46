/*
 * Exposes the current time plus immediate or delayed scheduling, each returning an IDisposable.
 */
using System;

namespace UniRx
{
    public interface IScheduler
    {
        DateTimeOffset Now { get; }

        IDisposable Schedule(Action action);

        IDisposable Schedule(TimeSpan dueTime, Action action);
    }
} 
