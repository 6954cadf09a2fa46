/*
 * Caches Material copies in one pool per asset name. Get creates the pool on first use and adds
 * one fresh copy whenever the pool has no inactive entry. Release maps a material back to its pool
 * by name, and Clear empties every pool and forgets them all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MaterialFactory : Singleton<MaterialFactory>
{
	private readonly Dictionary<string, exObjectPool<Material>> mMaterialDict = new Dictionary<string, exObjectPool<Material>>();

	private const string STR_INSTANCE = " (Instance)";

	public void DirectCreateCache(string _name, int count = 1)
	{
		if (!this.mMaterialDict.ContainsKey(_name))
		{
			exObjectPool<Material> exObjectPool = new exObjectPool<Material>(new Action<Material>(this.OnActionGet), new Action<Material>(this.OnActionRelease));
			this.mMaterialDict.Add(_name, exObjectPool);
		}
		for (int i = 0; i < count; i++)
		{
			// Each copy is renamed to the bare key, which is what lets Release find this pool
			// again.
			Material material = new Material(Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(_name));
			material.name = _name;
			this.mMaterialDict[_name].DirectCreate(material);
		}
	}

	public Material Get(string _name)
	{
		if (!this.mMaterialDict.ContainsKey(_name))
		{
			exObjectPool<Material> exObjectPool = new exObjectPool<Material>(new Action<Material>(this.OnActionGet), new Action<Material>(this.OnActionRelease));
			this.mMaterialDict.Add(_name, exObjectPool);
		}
		if (this.mMaterialDict[_name].countInactive == 0)
		{
			this.DirectCreateCache(_name, 1);
		}
		return this.mMaterialDict[_name].Get();
	}

	public void Release(Material _material)
	{
		string text = _material.name;
		// Unity appends this suffix to instanced materials; for example, "Skin (Instance)" is cut
		// at the last occurrence to "Skin" before the lookup.
		if (text.IndexOf(" (Instance)") != -1)
		{
			int length = _material.name.LastIndexOf(" (Instance)");
			text = text.Substring(0, length);
		}
		if (!this.mMaterialDict.ContainsKey(text))
		{
			// A material whose name matches no pool is destroyed instead of pooled.
			UnityEngine.Object.Destroy(_material);
			return;
		}
		this.mMaterialDict[text].Release(_material);
	}

	private void OnActionGet(Material _material)
	{
	}

	private void OnActionRelease(Material _material)
	{
	}

	public void Clear()
	{
		foreach (exObjectPool<Material> current in this.mMaterialDict.Values)
		{
			current.Clear();
		}
		this.mMaterialDict.Clear();
	}
}
