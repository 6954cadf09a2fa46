// Stand-in for the Deferred<T> of the promises library whose other pieces (the Promise interfaces,
// Deferred, Callback) are in 002_NetClient/src/Promises; the library's Deferred<T> source is not in
// the project. Compiled into the game's assembly, beside them, since it implements their Promise<T>.
// It keeps its own list of callbacks, so it does not hang on GartaNor.Promises.cs (which needs it).
// A deferred is pending until Resolve or Reject; each callback runs once, when the outcome it waits
// for comes (at once if it has already come). With no dispatcher in this program, callbacks run on
// the thread that resolves or rejects.
using System;
using System.Collections.Generic;

namespace Promises
{
    public class Deferred<T> : Promise<T>
    {
        readonly List<Entry> callbacks = new List<Entry>();
        bool isResolved;
        bool isRejected;
        T result;

        public Deferred()
        {
        }

        public bool IsResolved { get { return isResolved; } }

        public bool IsRejected { get { return isRejected; } }

        public bool IsFulfilled { get { return isResolved || isRejected; } }

        /// <summary>Fulfils the promise as succeeded with the value; later calls are ignored.</summary>
        public void Resolve(T value)
        {
            if (IsFulfilled) return;
            result = value;
            isResolved = true;
            RunCallbacks();
        }

        /// <summary>Fulfils the promise as failed with the value; later calls are ignored.</summary>
        public void Reject(T value)
        {
            if (IsFulfilled) return;
            result = value;
            isRejected = true;
            RunCallbacks();
        }

        public Promise Done(Action callback) { return Register(callback, Condition.Success, false); }

        public Promise Fail(Action callback) { return Register(callback, Condition.Fail, false); }

        public Promise Always(Action callback) { return Register(callback, Condition.Always, false); }

        public Promise<T> Done(Action<T> callback) { return Register(callback, Condition.Success, true); }

        public Promise<T> Fail(Action<T> callback) { return Register(callback, Condition.Fail, true); }

        public Promise<T> Always(Action<T> callback) { return Register(callback, Condition.Always, true); }

        public Promise<T> Done(IEnumerable<Action<T>> callbacks)
        {
            foreach (Action<T> callback in callbacks) Done(callback);
            return this;
        }

        public Promise<T> Fail(IEnumerable<Action<T>> callbacks)
        {
            foreach (Action<T> callback in callbacks) Fail(callback);
            return this;
        }

        public Promise<T> Always(IEnumerable<Action<T>> callbacks)
        {
            foreach (Action<T> callback in callbacks) Always(callback);
            return this;
        }

        public Promise Then(Func<Promise> getNextPromise)
        {
            Deferred<object> next = new Deferred<object>();
            Done(() => getNextPromise().Done(() => next.Resolve(null)).Fail(() => next.Reject(null)));
            Fail(() => next.Reject(null));
            return next;
        }

        public Promise<TNext> Then<TNext>(Func<Promise<TNext>> getNextPromise)
        {
            Deferred<TNext> next = new Deferred<TNext>();
            Done(() => getNextPromise().Done(v => next.Resolve(v)).Fail(v => next.Reject(v)));
            Fail(() => next.Reject(default(TNext)));
            return next;
        }

        enum Condition
        {
            Always,
            Success,
            Fail
        }

        sealed class Entry
        {
            public readonly Delegate Del;
            public readonly Condition Cond;
            public readonly bool IsReturnValue;

            public Entry(Delegate del, Condition cond, bool returnValue)
            {
                Del = del;
                Cond = cond;
                IsReturnValue = returnValue;
            }
        }

        Deferred<T> Register(Delegate callback, Condition condition, bool returnValue)
        {
            if (callback == null) return this;
            Entry cb = new Entry(callback, condition, returnValue);
            if (IsFulfilled) Run(cb);
            else callbacks.Add(cb);
            return this;
        }

        void RunCallbacks()
        {
            Entry[] pending = callbacks.ToArray();
            callbacks.Clear();
            foreach (Entry cb in pending) Run(cb);
        }

        void Run(Entry cb)
        {
            bool matches = cb.Cond == Condition.Always
                || (cb.Cond == Condition.Success && isResolved)
                || (cb.Cond == Condition.Fail && isRejected);
            if (!matches) return;
            if (cb.IsReturnValue) ((Action<T>)cb.Del)(result);
            else ((Action)cb.Del)();
        }
    }
}
