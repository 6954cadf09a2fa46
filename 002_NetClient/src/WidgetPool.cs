/*
 * Reuses UI widgets of component type T instead of instantiating one each time. gameObjecPool
 * holds everything the pool created, displayList the widgets handed out, and hideList the recycled
 * ones waiting for reuse. Require takes a hidden widget first and otherwise instantiates the
 * prefab. Recycle hides a widget again, or destroys it once the pool has grown past maxCount. The
 * count properties first drop entries whose objects were destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class WidgetPool<T> where T : Component
{
    private List<T> gameObjecPool = new List<T>();

    private List<T> displayList = new List<T>();

    private List<T> hideList = new List<T>();

    /// <summary>
    /// Zero or less disables the cap.
    /// </summary>
    private int maxCount;

    public int Count
    {
        get
        {
            // Prunes destroyed widgets first, so the count covers live objects only.
            gameObjecPool.RemoveAll(Predicate);
            return gameObjecPool.Count;
        }
    }

    public int HideCount
    {
        get
        {
            hideList.RemoveAll(Predicate);
            return hideList.Count;
        }
    }

    public int DisplayCount
    {
        get
        {
            displayList.RemoveAll(Predicate);
            return displayList.Count;
        }
    }

    public WidgetPool(int _maxCount = 8)
    {
        maxCount = _maxCount;
    }

    public void Recycle(T _obj, bool _destroy = false)
    {
        displayList.Remove(_obj);
        // A widget that was already destroyed is only dropped from displayList. It stays in the
        // other lists until a count read prunes it.
        if (!(_obj == null) && !(_obj.gameObject == null))
        {
            // The cap is checked against all created widgets, not hidden ones. With maxCount 8 and
            // 9 created, this recycle destroys one and brings the total back to 8.
            if (maxCount > 0 && Count > maxCount)
            {
                _destroy = true;
            }
            if (_destroy)
            {
                hideList.Remove(_obj);
                _obj.gameObject.Destroy();
                gameObjecPool.Remove(_obj);
            }
            else if (!hideList.Contains(_obj))
            {
                hideList.Add(_obj);
                _obj.gameObject.SetActive(value: false);
                // Detached from its old parent, keeping its local values, while it waits hidden.
                _obj.transform.SetParent(null, worldPositionStays: false);
            }
        }
    }

    public T Require(GameObject _parent, GameObject _prefab, bool _resetPos = true)
    {
        T val = null;
        // Reuses the oldest hidden widget. Without a parent it stays at the scene root where
        // Recycle left it.
        if (HideCount > 0)
        {
            val = hideList[0];
            hideList.Remove(val);
            if (_parent != null)
            {
                Transform transform = val.transform;
                transform.SetParent(_parent.transform);
                transform.localRotation = Quaternion.identity;
                transform.localScale = Vector3.one;
                if (_resetPos)
                {
                    transform.localPosition = Vector3.zero;
                }
            }
        }
        else
        {
            GameObject gameObject = AddChild(_parent, _prefab);
            val = gameObject.GetComponentInChildrenFast<T>();
            // Added before the null check, so a missing component leaves a null entry that the
            // next count read removes.
            gameObjecPool.Add(val);
            if (val == null)
            {
                CatDebugger.LogError("the Component doesn't exist,should create the label");
                return null;
            }
        }

        displayList.Add(val);
        val.gameObject.SetActive(value: true);
        return val;
    }

    public void ToggleDisplay(bool _open)
    {
        // Affects only widgets handed out and not yet recycled.
        foreach (T display in displayList)
        {
            if (!(display == null))
            {
                display.gameObject.SetActive(_open);
            }
        }
    }

    public void ToggleDisplay(T comp, bool _open)
    {
        comp.gameObject.SetActive(_open);
    }

    /// <summary>
    /// Destroys every widget the pool created, shown or hidden, and forgets them all.
    /// </summary>
    public void Clear()
    {
        foreach (T item in gameObjecPool)
        {
            if (!(item == null))
            {
                Object.Destroy(item.gameObject);
            }
        }
        gameObjecPool.Clear();
        displayList.Clear();
        hideList.Clear();
    }

    /// <summary>
    /// Removal test for RemoveAll. Unity's equality makes destroyed widgets compare equal to null,
    /// so they are removed too.
    /// </summary>
    public static bool Predicate(T _widget)
    {
        if (_widget == null)
        {
            return true;
        }
        return false;
    }

    public GameObject AddChild(GameObject parent, GameObject prefab)
    {
        if (prefab == null)
        {
            return null;
        }
        GameObject gameObject = Object.Instantiate(prefab);
        if (gameObject != null && parent != null)
        {
            Transform transform = gameObject.transform;
            transform.SetParent(parent.transform);
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }
        return gameObject;
    }
}
