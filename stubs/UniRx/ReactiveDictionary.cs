// Stand-in for UniRx's ReactiveDictionary<TKey, TValue> (the UniRx library is not in the project):
// a dictionary that publishes each change of an existing key's value through the indexer
// (ObserveReplace) to its subscribers as it happens. Setting a key that is absent adds it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UniRx
{
    [Serializable]
    public class ReactiveDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IDisposable
    {
        readonly Dictionary<TKey, TValue> inner;
        [NonSerialized]
        Subject<DictionaryReplaceEvent<TKey, TValue>> dictionaryReplace;
        [NonSerialized]
        bool isDisposed;

        public ReactiveDictionary()
        {
            inner = new Dictionary<TKey, TValue>();
        }

        public TValue this[TKey key]
        {
            get { return inner[key]; }
            set
            {
                TValue oldValue;
                if (inner.TryGetValue(key, out oldValue))
                {
                    inner[key] = value;
                    if (dictionaryReplace != null) dictionaryReplace.OnNext(new DictionaryReplaceEvent<TKey, TValue>(key, oldValue, value));
                }
                else
                {
                    // A key added through the indexer publishes nothing, unlike UniRx, which
                    // raises ObserveAdd and ObserveCountChanged.
                    inner[key] = value;
                }
            }
        }

        public int Count { get { return inner.Count; } }

        public ICollection<TKey> Keys { get { return inner.Keys; } }

        public ICollection<TValue> Values { get { return inner.Values; } }

        public bool IsReadOnly { get { return false; } }

        /// <summary>
        /// Add, Remove and Clear only change the inner dictionary and publish nothing, unlike
        /// UniRx, which raises its add, remove, reset and count events.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            inner.Add(key, value);
        }

        public bool Remove(TKey key)
        {
            return inner.Remove(key);
        }

        public void Clear()
        {
            inner.Clear();
        }

        public bool ContainsKey(TKey key)
        {
            return inner.ContainsKey(key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return inner.TryGetValue(key, out value);
        }

        public IObservable<DictionaryReplaceEvent<TKey, TValue>> ObserveReplace()
        {
            // After Dispose this gives a new subject that never completes, where UniRx returns
            // Observable.Empty.
            if (isDisposed) return new Subject<DictionaryReplaceEvent<TKey, TValue>>();
            return dictionaryReplace ?? (dictionaryReplace = new Subject<DictionaryReplaceEvent<TKey, TValue>>());
        }

        public void Dispose()
        {
            if (isDisposed) return;
            isDisposed = true;
            if (dictionaryReplace != null) dictionaryReplace.OnCompleted();
        }

        public Dictionary<TKey, TValue>.Enumerator GetEnumerator()
        {
            return inner.GetEnumerator();
        }

        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            return inner.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return inner.GetEnumerator();
        }

        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            return ((ICollection<KeyValuePair<TKey, TValue>>)inner).Contains(item);
        }

        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<TKey, TValue>>)inner).CopyTo(array, arrayIndex);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            return ((ICollection<KeyValuePair<TKey, TValue>>)inner).Remove(item);
        }
    }
}
