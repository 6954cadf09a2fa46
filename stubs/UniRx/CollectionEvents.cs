// Stand-in for UniRx's collection change events (the UniRx library is not in the project): what
// ReactiveCollection<T>.ObserveAdd/ObserveRemove/ObserveReplace and ReactiveDictionary's
// ObserveReplace publish.
using System;

namespace UniRx
{
    /// <summary>
    /// These event structs keep the default struct equality, unlike UniRx, where each one
    /// implements IEquatable with its own Equals and GetHashCode.
    /// </summary>
    public struct CollectionAddEvent<T>
    {
        public int Index { get; private set; }
        public T Value { get; private set; }

        public CollectionAddEvent(int index, T value) : this()
        {
            Index = index;
            Value = value;
        }

        public override string ToString() { return string.Format("Index:{0} Value:{1}", Index, Value); }
    }

    public struct CollectionRemoveEvent<T>
    {
        public int Index { get; private set; }
        public T Value { get; private set; }

        public CollectionRemoveEvent(int index, T value) : this()
        {
            Index = index;
            Value = value;
        }

        public override string ToString() { return string.Format("Index:{0} Value:{1}", Index, Value); }
    }

    public struct CollectionReplaceEvent<T>
    {
        public int Index { get; private set; }
        public T OldValue { get; private set; }
        public T NewValue { get; private set; }

        public CollectionReplaceEvent(int index, T oldValue, T newValue) : this()
        {
            Index = index;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public override string ToString() { return string.Format("Index:{0} OldValue:{1} NewValue:{2}", Index, OldValue, NewValue); }
    }

    public struct DictionaryAddEvent<TKey, TValue>
    {
        public TKey Key { get; private set; }
        public TValue Value { get; private set; }

        public DictionaryAddEvent(TKey key, TValue value) : this()
        {
            Key = key;
            Value = value;
        }

        public override string ToString() { return string.Format("Key:{0} Value:{1}", Key, Value); }
    }

    public struct DictionaryReplaceEvent<TKey, TValue>
    {
        public TKey Key { get; private set; }
        public TValue OldValue { get; private set; }
        public TValue NewValue { get; private set; }

        public DictionaryReplaceEvent(TKey key, TValue oldValue, TValue newValue) : this()
        {
            Key = key;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public override string ToString() { return string.Format("Key:{0} OldValue:{1} NewValue:{2}", Key, OldValue, NewValue); }
    }
}
