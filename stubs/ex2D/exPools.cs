// Stand-in for ex2D's pools (exObjectPool<T>, exPool<T>; the ex2D library is not in the project).
// exObjectPool keeps released objects for reuse and calls the owner's get/release actions as objects
// leave and enter it. exPool is a fixed set of reusable items made up front: Request hands out the
// next free one (growing the set when allowed), Return gives it back.
using System;
using System.Collections.Generic;

public class exObjectPool<T>
{
    readonly Stack<T> inactive = new Stack<T>();
    readonly Action<T> onGet;
    readonly Action<T> onRelease;

    public exObjectPool(Action<T> _onGet, Action<T> _onRelease)
    {
        onGet = _onGet;
        onRelease = _onRelease;
    }

    public int countInactive
    {
        get { return inactive.Count; }
    }

    /// <summary>Puts a newly made object into the pool, released.</summary>
    public void DirectCreate(T _obj)
    {
        Release(_obj);
    }

    /// <summary>A pooled object, or default(T) when the pool is empty.</summary>
    public T Get()
    {
        if (inactive.Count == 0) return default(T);
        T obj = inactive.Pop();
        if (onGet != null) onGet(obj);
        return obj;
    }

    public void Release(T _obj)
    {
        if (onRelease != null) onRelease(_obj);
        inactive.Push(_obj);
    }

    public void Clear()
    {
        inactive.Clear();
    }
}

public class exPool<T> where T : new()
{
    /// <summary>How many items the pool holds.</summary>
    public int size;
    /// <summary>How many are handed out; data[idx..size) are the free ones.</summary>
    public int idx;
    public T[] data = new T[0];
    /// <summary>Every item the pool has made.</summary>
    public T[] initData = new T[0];

    public void Init(int _size)
    {
        size = _size;
        idx = 0;
        data = new T[size];
        initData = new T[size];
        for (int i = 0; i < size; i++)
        {
            data[i] = new T();
            initData[i] = data[i];
        }
    }

    /// <summary>The next free item; when all are out, a grown pool's new one, or default(T) if growing is not allowed.</summary>
    public T Request(bool _canGrow = true)
    {
        if (idx >= size)
        {
            if (!_canGrow) return default(T);
            int newSize = size > 0 ? size * 2 : 1;
            Array.Resize(ref data, newSize);
            Array.Resize(ref initData, newSize);
            for (int i = size; i < newSize; i++)
            {
                data[i] = new T();
                initData[i] = data[i];
            }
            size = newSize;
        }
        T item = data[idx];
        data[idx] = default(T);
        ++idx;
        return item;
    }

    public void Return(T _item)
    {
        if (idx <= 0) return;
        --idx;
        data[idx] = _item;
    }
}
