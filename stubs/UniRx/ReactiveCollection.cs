// Stand-in for UniRx's ReactiveCollection<T> (the UniRx library is not in the project): a
// Collection<T> that publishes each Add/Insert (ObserveAdd), Remove/RemoveAt (ObserveRemove) and
// indexer set (ObserveReplace) to its subscribers as it happens. Clear empties it without
// per-item remove events, as in UniRx.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UniRx
{
    [Serializable]
    public class ReactiveCollection<T> : Collection<T>, IDisposable
    {
        [NonSerialized]
        Subject<CollectionAddEvent<T>> collectionAdd;
        [NonSerialized]
        Subject<CollectionRemoveEvent<T>> collectionRemove;
        [NonSerialized]
        Subject<CollectionReplaceEvent<T>> collectionReplace;
        [NonSerialized]
        bool isDisposed;

        public ReactiveCollection()
        {
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (collectionAdd != null) collectionAdd.OnNext(new CollectionAddEvent<T>(index, item));
        }

        protected override void RemoveItem(int index)
        {
            T oldItem = this[index];
            base.RemoveItem(index);
            if (collectionRemove != null) collectionRemove.OnNext(new CollectionRemoveEvent<T>(index, oldItem));
        }

        protected override void SetItem(int index, T item)
        {
            T oldItem = this[index];
            base.SetItem(index, item);
            if (collectionReplace != null) collectionReplace.OnNext(new CollectionReplaceEvent<T>(index, oldItem, item));
        }

        public IObservable<CollectionAddEvent<T>> ObserveAdd()
        {
            // After Dispose this hands out a fresh subject that never emits or completes. UniRx
            // returns Observable.Empty there, which completes at once.
            if (isDisposed) return new Subject<CollectionAddEvent<T>>();
            return collectionAdd ?? (collectionAdd = new Subject<CollectionAddEvent<T>>());
        }

        public IObservable<CollectionRemoveEvent<T>> ObserveRemove()
        {
            if (isDisposed) return new Subject<CollectionRemoveEvent<T>>();
            return collectionRemove ?? (collectionRemove = new Subject<CollectionRemoveEvent<T>>());
        }

        public IObservable<CollectionReplaceEvent<T>> ObserveReplace()
        {
            if (isDisposed) return new Subject<CollectionReplaceEvent<T>>();
            return collectionReplace ?? (collectionReplace = new Subject<CollectionReplaceEvent<T>>());
        }

        public void Dispose()
        {
            if (isDisposed) return;
            isDisposed = true;
            if (collectionAdd != null) collectionAdd.OnCompleted();
            if (collectionRemove != null) collectionRemove.OnCompleted();
            if (collectionReplace != null) collectionReplace.OnCompleted();
        }
    }
}
