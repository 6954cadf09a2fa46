/*
 * Keeps one GoCacheList per key and forwards pooling calls to the list for the given key.
 * InitPrefab registers a list only for a new key. AddIdleGo, MakeSureIdleCount and Require create
 * that list on demand from the prefab they are given. Once a key has a list, later prefab
 * arguments for that key are ignored. Return and the keyed Clear give false for an unknown key
 * instead of creating anything.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoCacheManager<TKey>
{

	/// <summary>
	/// A key's list is built from the prefab passed by whichever call first reaches that key, and
	/// no method here replaces or removes it.
	/// </summary>
	Dictionary<TKey, GoCacheList> goCacheDict = new Dictionary<TKey, GoCacheList>();

	public GoCacheManager()
	{
	}

	/// <summary>
	/// Returns false and keeps the existing list when the key is already registered, even if
	/// _prefab is a different object.
	/// </summary>
	public bool InitPrefab(TKey _key, GameObject _prefab)
	{
		GoCacheList list = null;
		if (!this.goCacheDict.TryGetValue(_key, out list))
		{
			list = new GoCacheList(_prefab);
			this.goCacheDict.Add(_key, list);
			return true;
		}
		return false;
	}

	public bool Return(TKey _key, GameObject _go)
	{
		GoCacheList list = null;
		return this.goCacheDict.TryGetValue(_key, out list) && list != null && list.Return(_go);
	}

	public void AddIdleGo(TKey _key, GameObject _prefab, int _count = 1)
	{
		GoCacheList list = null;
		if (!this.goCacheDict.TryGetValue(_key, out list) || list == null)
		{
			list = new GoCacheList(_prefab);
			this.goCacheDict.Add(_key, list);
		}
		list.AddIdleGo(_count);
	}

	public void MakeSureIdleCount(TKey _key, GameObject _prefab, int _count = 1)
	{
		GoCacheList list = null;
		if (!this.goCacheDict.TryGetValue(_key, out list) || list == null)
		{
			list = new GoCacheList(_prefab);
			this.goCacheDict.Add(_key, list);
		}
		list.MakeSureIdleCount(_count);
	}

	public bool Clear(TKey _key, bool _forceClear = false)
	{
		GoCacheList list = null;
		return this.goCacheDict.TryGetValue(_key, out list) && list != null && list.Clear(_forceClear);
	}

	public void Clear(bool _forceClear = false)
	{
		// Keys stay registered after clearing, and the result of each list's Clear is discarded.
		foreach(var list in goCacheDict.Values)
		{
			list.Clear(_forceClear);
		}
	}

	/// <summary>
	/// The prefab is only used if this key has no list yet; otherwise the existing list serves the
	/// request.
	/// </summary>
	public GameObject Require(TKey _key, GameObject _prefab)
	{
		GoCacheList list = null;
		if (!this.goCacheDict.TryGetValue(_key, out list) || list == null)
		{
			list = new GoCacheList(_prefab);
			this.goCacheDict.Add(_key, list);
		}
		return list.Require();
	}

}
