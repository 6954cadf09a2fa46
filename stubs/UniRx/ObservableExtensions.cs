// Stand-in for UniRx's Subscribe helpers and the Where operator (the UniRx library is not in the
// project): Subscribe(onNext) wraps an action in an observer; an error that reaches an observer
// without an error handler is thrown on, as UniRx does. The extension class is in the global
// namespace, not in UniRx: TowerWin and AsyncBattleDungeonStage subscribe without a using of UniRx,
// and the global class serves them and the files that have the using alike.
using UniRx;

public static class ObservableExtensions
{
    public static System.IDisposable Subscribe<T>(this IObservable<T> source, System.Action<T> onNext)
    {
        return source.Subscribe(new AnonymousObserver<T>(onNext, null, null));
    }

    public static IObservable<T> Where<T>(this IObservable<T> source, System.Func<T, bool> predicate)
    {
        return new WhereObservable<T>(source, predicate);
    }

    sealed class WhereObservable<T> : IObservable<T>
    {
        readonly IObservable<T> source;
        readonly System.Func<T, bool> predicate;

        public WhereObservable(IObservable<T> source, System.Func<T, bool> predicate)
        {
            this.source = source;
            this.predicate = predicate;
        }

        public System.IDisposable Subscribe(IObserver<T> observer)
        {
            return source.Subscribe(new AnonymousObserver<T>(
                x => { if (predicate(x)) observer.OnNext(x); },
                observer.OnError,
                observer.OnCompleted));
        }
    }
}
