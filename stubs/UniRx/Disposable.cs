// Stand-in for UniRx's Disposable helpers (the UniRx library is not in the project): Disposable.Empty
// (does nothing) and Disposable.Create (runs an action once on the first Dispose).
using System;

namespace UniRx
{
    public static class Disposable
    {
        public static readonly IDisposable Empty = new EmptyDisposable();

        public static IDisposable Create(Action disposeAction)
        {
            if (disposeAction == null) throw new ArgumentNullException("disposeAction");
            return new AnonymousDisposable(disposeAction);
        }

        sealed class EmptyDisposable : IDisposable
        {
            public void Dispose() { }
        }

        sealed class AnonymousDisposable : ICancelable
        {
            Action dispose;

            public AnonymousDisposable(Action dispose)
            {
                this.dispose = dispose;
            }

            public bool IsDisposed { get { return dispose == null; } }

            public void Dispose()
            {
                Action action = dispose;
                dispose = null;
                if (action != null) action();
            }
        }
    }
}
