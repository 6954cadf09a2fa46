using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The copies of one prefab: idle ones waiting hidden, and the ones handed out. Require reuses an
/// idle copy or makes one; Return takes back a copy this list handed out.
/// </summary>
public class GoCacheList
{
    private GameObject prefab;
    private List<GameObject> idleList = new List<GameObject>();
    private List<GameObject> usedList = new List<GameObject>();

    public GoCacheList(GameObject _prefab)
    {
        prefab = _prefab;
    }

    /// <summary>
    /// An idle copy (shown again) or a new one.
    /// </summary>
    public GameObject Require()
    {
        GameObject go = null;
        // Copies destroyed by others while idle are dropped.
        while (idleList.Count > 0 && go == null)
        {
            go = idleList[idleList.Count - 1];
            idleList.RemoveAt(idleList.Count - 1);
        }
        if (go == null)
        {
            go = NewCopy();
        }
        go.SetActive(true);
        usedList.Add(go);
        return go;
    }

    /// <summary>
    /// Hides a copy handed out by Require and keeps it idle. False for an object this list did not
    /// hand out.
    /// </summary>
    public bool Return(GameObject _go)
    {
        if (_go == null || !usedList.Remove(_go))
        {
            return false;
        }
        _go.SetActive(false);
        idleList.Add(_go);
        return true;
    }

    /// <summary>
    /// Makes _count more idle copies ahead of use.
    /// </summary>
    public void AddIdleGo(int _count)
    {
        for (int i = 0; i < _count; i++)
        {
            GameObject go = NewCopy();
            go.SetActive(false);
            idleList.Add(go);
        }
    }

    /// <summary>
    /// Adds idle copies until there are at least _count.
    /// </summary>
    public void MakeSureIdleCount(int _count)
    {
        idleList.RemoveAll(go => go == null);
        if (idleList.Count < _count)
        {
            AddIdleGo(_count - idleList.Count);
        }
    }

    /// <summary>
    /// Destroys the idle copies, and with _forceClear the handed-out ones too. True when no copy
    /// is left in use.
    /// </summary>
    public bool Clear(bool _forceClear)
    {
        DestroyAll(idleList);
        if (_forceClear)
        {
            DestroyAll(usedList);
        }
        usedList.RemoveAll(go => go == null);
        return usedList.Count == 0;
    }

    private GameObject NewCopy()
    {
        GameObject go = Object.Instantiate(prefab);
        go.name = prefab.name;
        return go;
    }

    private static void DestroyAll(List<GameObject> _list)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i] != null)
            {
                Object.Destroy(_list[i]);
            }
        }
        _list.Clear();
    }
}
