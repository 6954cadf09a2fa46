using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of copies of prefabs: Require hands out an idle copy of the prefab or makes a new one,
/// Recycle takes a copy back and hides it. At most the capacity of idle copies is kept; copies
/// handed back beyond that are destroyed.
/// </summary>
public class GameObjectPoolEx
{
    private int capacity;

    /// <summary>
    /// Idle copies by the prefab they were made from.
    /// </summary>
    private Dictionary<GameObject, Stack<GameObject>> idleDict = new Dictionary<GameObject, Stack<GameObject>>();

    /// <summary>
    /// The prefab of every copy this pool made and has not destroyed.
    /// </summary>
    private Dictionary<GameObject, GameObject> prefabOfCopy = new Dictionary<GameObject, GameObject>();

    private int idleCount;

    /// <summary>
    /// Copies handed out and not yet given back.
    /// </summary>
    private List<GameObject> usedList = new List<GameObject>();

    public GameObjectPoolEx(int _capacity)
    {
        capacity = _capacity;
    }

    /// <summary>
    /// A copy of _prefab, put under _parent when one is given and shown or hidden as _active says.
    /// </summary>
    public GameObject Require(Transform _parent, GameObject _prefab, bool _active = true)
    {
        GameObject go = null;
        Stack<GameObject> idle = null;
        if (idleDict.TryGetValue(_prefab, out idle))
        {
            // Copies destroyed by others while idle are skipped.
            while (idle.Count > 0 && go == null)
            {
                go = idle.Pop();
                idleCount--;
                if (go == null)
                {
                    prefabOfCopy.Remove(go);
                }
            }
        }
        if (go == null)
        {
            go = Object.Instantiate(_prefab);
            go.name = _prefab.name;
            prefabOfCopy[go] = _prefab;
        }
        if (_parent != null)
        {
            go.transform.SetParent(_parent, false);
        }
        go.SetActive(_active);
        usedList.Add(go);
        return go;
    }

    /// <summary>
    /// Hides the copy and keeps it for the next Require; with _detach it also leaves its current
    /// parent. A copy this pool did not make, or one over the capacity, is destroyed.
    /// </summary>
    public void Recycle(GameObject _go, bool _detach = true)
    {
        if (_go == null)
        {
            return;
        }
        usedList.Remove(_go);
        GameObject prefab = null;
        if (!prefabOfCopy.TryGetValue(_go, out prefab) || idleCount >= capacity)
        {
            prefabOfCopy.Remove(_go);
            Object.Destroy(_go);
            return;
        }
        Stack<GameObject> idle = null;
        if (!idleDict.TryGetValue(prefab, out idle))
        {
            idle = new Stack<GameObject>();
            idleDict.Add(prefab, idle);
        }
        if (idle.Contains(_go))
        {
            return;
        }
        _go.SetActive(false);
        if (_detach)
        {
            _go.transform.SetParent(null, false);
        }
        idle.Push(_go);
        idleCount++;
    }

    /// <summary>
    /// Shows or hides every copy now in use.
    /// </summary>
    public void ToggleDisplay(bool _show)
    {
        usedList.RemoveAll(go => go == null);
        for (int i = 0; i < usedList.Count; i++)
        {
            usedList[i].SetActive(_show);
        }
    }

    /// <summary>
    /// Destroys the idle copies; copies still in use stay with their users.
    /// </summary>
    public void Clear()
    {
        foreach (Stack<GameObject> idle in idleDict.Values)
        {
            while (idle.Count > 0)
            {
                GameObject go = idle.Pop();
                prefabOfCopy.Remove(go);
                if (go != null)
                {
                    Object.Destroy(go);
                }
            }
        }
        idleCount = 0;
    }
}
