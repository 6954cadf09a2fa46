/*
 * Provides three GameObject pools plus small helpers. exGameObjectPool preallocates a fixed number
 * of inactive clones into arrays and treats data as a stack, with idx marking the top free slot;
 * Request pops and Return pushes. exEffectPool and exUIPrefabPool instead keep an available list
 * and an engaged list, move objects between them on Require and Recycle, and instantiate extra
 * clones when the available list runs dry. Recycled objects are parked under roots fetched from
 * the LocalAssetMgr singleton. exUtility swaps two values and exReleaseFlags holds HideFlags
 * combinations.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class exGameObjectPool {
    public GameObject prefab;
    public int size;
    [NonSerialized]
    public int idx;
    [NonSerialized]
    public GameObject[] data;
    [NonSerialized]
    public GameObject[] initData;

    public exGameObjectPool() {
    }

    /// <summary>
    /// Uses the inspector-set prefab and size, so those must be filled before calling.
    /// </summary>
    public void Init() {
        Init(prefab, size);
    }

    public void Init(GameObject _prefab, int _size){    
        prefab = _prefab;
        size = _size;

        initData = new GameObject[size];
        data = new GameObject[size];
        if(prefab != null) {
            for(int i = 0; i < size; i++){    
                //初始化对象
                GameObject _go = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
                // Unity appends "(Clone)" to instantiated names; cutting at its last occurrence
                // restores the prefab's name.
                _go.name = _go.name.Substring(0, _go.name.LastIndexOf("(Clone)"));
                _go.SetActive(false);
                initData[i] = _go;
                data[i] = initData[i];
            }
        }
        // All slots start free, so the first Request takes data[size-1].
        idx = size-1;
    }

    /// <summary>
    /// Coroutine version of Init that spreads the work across frames, yielding once after each
    /// array allocation and once per clone. Unlike Init it keeps the "(Clone)" suffix and can
    /// parent clones; idx is only set after the last clone.
    /// </summary>
    public IEnumerator Co_Init(GameObject _prefab, int _size, GameObject _Parent = null) {
        prefab = _prefab;
        size = _size;

        initData = new GameObject[size];
        yield return null;
        data = new GameObject[size];
        yield return null;
        if (prefab != null) {
            for (int i = 0; i < size; i++) {
                //初始化对象
                GameObject _go = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
                _go.SetActive(false);
                if (_Parent != null)
                    _go.transform.SetParent(_Parent.transform);
                initData[i] = _go;
                data[i] = initData[i];
                yield return null;
            }
        }
        idx = size - 1;
    }

    public void Clear() {
        // 释放pool中的所有对象
        for(int i = 0; i < size; i++){
            // initData is null after a previous Clear, and the implicit bool check skips objects
            // already destroyed.
            if (initData != null && initData[i])
                GameObject.Destroy(initData[i]);
        }
        prefab = null;
        // size is kept, so Init() can rebuild the same number later, but prefab must be set again
        // first.
        idx = 0;
        initData = null;
        data = null;
    }

    /// <summary>
    /// Marks every clone free again without deactivating any, even ones still in use.
    /// </summary>
    public void Reset() {
        for(int i = 0; i < size; i++){
            data[i] = initData[i];
        }
        idx = size-1;
    }

    public GameObject Request() {
        if (idx < 0) {
            CatDebugger.LogError("Error: the pool do not have enough free item.");
            return null;
        }
        // Pops from the top: with size 3 and idx 2, data[2] is returned and idx becomes 1.
        GameObject _obj = data[idx];
        --idx;
        return _obj;
    }

    public GameObject Request(Vector2 _pos) {
        GameObject _obj = Request();
        if (_obj == null)
            return null;
        // Only x and y change; the object's current z is kept.
        _obj.transform.position = new Vector3(_pos.x, _pos.y, _obj.transform.position.z);
        return _obj;
    }

    public GameObject Request(Vector3 _pos, Quaternion _rot) {
        GameObject _obj = Request();
        if (_obj == null)
            return null;
        _obj.transform.position = _pos;
        _obj.transform.rotation = _rot;
        return _obj;
    }

    public T Request<T>() where T : MonoBehaviour {
        GameObject _obj = Request();
        if(_obj) {
            // Returns null when the object lacks a component of type T.
            return _obj.GetComponent<T>();
        }
        else
            return null;
    }

    public T Request<T>(Vector2 _pos) where T : MonoBehaviour {
        GameObject _obj = Request(_pos);
        if(_obj) {
            return _obj.GetComponent<T>();
        }
        else
            return null;
    }

    public T Request<T>(Vector3 _pos, Quaternion _rot) where T : MonoBehaviour {
        GameObject _obj = Request(_pos, _rot);
        if(_obj) {
            return _obj.GetComponent<T>();
        }
        else {
            return null;
        }
    }

    /// <summary>
    /// Pushes onto the stack; each item must come from this pool and be returned once, or idx runs
    /// past size-1 and the store indexes outside data.
    /// </summary>
    public void Return(GameObject _item) {
        ++idx;
        _item.transform.SetParent(null);
        data[idx] = _item;
    }
}

[Serializable]
public class exEffectPool
{
    GameObject __Prefab;
    string __Name;
    [NonSerialized]
    List<GameObject> __AvailableList;
    [NonSerialized]
    List<GameObject> __EngageList;

	/// <summary>
	/// Largest pool size reached so far, whether set by ResetCapacity or by the available list
	/// growing in Recycle.
	/// </summary>
	private int __size;	
	
	public exEffectPool(GameObject prefab, int maxCacheSize)
	{
		__size = 0;
		
		if(prefab == null){
			CatDebugger.LogError("prefab == null");
			// Returns before creating the lists, so any later call on this pool dereferences null
			// lists.
			return;
		}
		
		if(maxCacheSize < 1){
			// Only logged; ResetCapacity then rejects the same value and creates nothing.
			CatDebugger.LogError("maxCacheSize < 1");
		}
		
		__Prefab = prefab;
		__Name = prefab.name;
		
		
		__AvailableList = new List<GameObject>();
		__EngageList = new List<GameObject>();

		ResetCapacity( maxCacheSize );
	}

	public int GetAvaliableCount
	{
		get
		{
			return __AvailableList.Count;
		}
	}

	public void Recycle(GameObject go)
	{
		// Objects not handed out by this pool, or already recycled, are ignored.
		if( __EngageList.IndexOf( go )==-1 )
		{
			return;		
		}
	
		__EngageList.Remove( go );
		__AvailableList.Add( go );

		if( __size<__AvailableList.Count )
			__size = __AvailableList.Count;
		
		// Parenting back to the shared effect root and resetting scale undoes changes made while
		// the effect was in use.
		go.transform.SetParent( Singleton<LocalAssetMgr>.Instance.GoEffectRoot.transform );
		go.transform.localScale = Vector3.one;
		
		go.SetActive(false);
	}
	
	public void RecycleAll()
	{
		// Runs backwards because Recycle removes the current entry from __EngageList.
		for(int i=__EngageList.Count-1; i>=0; --i )
		{
			Recycle( __EngageList[i] );		
		}
	}	
	
	
	
	public GameObject Require()
	{
		GameObject result;
		if(__AvailableList.Count > 0){
			// Takes the oldest idle object first; it is inactive, so the caller must activate it.
			result = __AvailableList[0];
			__AvailableList.RemoveAt(0);
		}
		else{
			// Pool is empty, so it grows by one clone placed at the prefab's own position and
			// rotation.
			result = GameObject.Instantiate(__Prefab, __Prefab.transform.position, __Prefab.transform.rotation);
			result.name = __Name;
			result.SetActive(false);
		}
		
		result.transform.SetParent(null);
		__EngageList.Add(result);
		return result;
	}
	
	public void ResetCapacity( int size )
	{
		if(size<1)
		{
			CatDebugger.LogError( string.Format("预申请 {0} 特效数量小于1", __Name ));
			return;
		}
		
		// Only grows: with __size 3, a call with 5 creates 2 clones and a call with 2 does
		// nothing.
		if( __size>=size )
			return;
	
		int delta = size -__size; 
		for(int i=0;i<delta; ++i){
			GameObject newObj = GameObject.Instantiate(__Prefab, __Prefab.transform.position, __Prefab.transform.rotation);
			newObj.name = __Name;
			newObj.SetActive(false);
			__AvailableList.Add(newObj);
			newObj.transform.SetParent( Singleton<LocalAssetMgr>.Instance.GoEffectRoot.transform );
		}
		
		__size = size;
	}
	
	public void Clear()
	{
		for(int i=0; i<__AvailableList.Count; ++i)
		{
			if( __AvailableList[i] )
				GameObject.Destroy( __AvailableList[i] );
		}
		
		for(int i=0; i<__EngageList.Count; ++i)
		{
			if( __EngageList[i] )
				GameObject.Destroy( __EngageList[i] );
		}
		
		__Prefab = null;
		__Name = string.Empty;
		// __size is left as is, so ResetCapacity afterwards only creates objects beyond that old
		// size.
		__AvailableList.Clear();
		__EngageList.Clear();
	}
	
	/// <summary>
	/// Largest size reached, not the number of objects currently alive.
	/// </summary>
	public int MaxSize
	{
		get{ return __size; } 
	}
}


public class exUIPrefabPool
{
    GameObject __Prefab;
    string __Name;
    [NonSerialized]
    List<GameObject> __AvailableList;
    [NonSerialized]
    List<GameObject> __EngageList;

	public exUIPrefabPool(GameObject prefab, int maxCacheSize)
	{
		if(prefab == null){
			CatDebugger.LogError("prefab == null");
			return;
		}
		
		if(maxCacheSize < 1){
			CatDebugger.LogError("maxCacheSize < 1");
		}
		
		__Prefab = prefab;
		__Name = prefab.name;
		
		
		__AvailableList = new List<GameObject>();
		__EngageList = new List<GameObject>();
		
		// Preallocates maxCacheSize clones; a value below 1 gives none, and Require then creates
		// clones on demand.
		for(int i = 0; i < maxCacheSize; ++i){
			GameObject newObj = GameObject.Instantiate(__Prefab, __Prefab.transform.position, __Prefab.transform.rotation);
			newObj.name = __Name;
			newObj.SetActive(false);
			__AvailableList.Add(newObj);
			newObj.transform.SetParent( Singleton<LocalAssetMgr>.Instance.GoUIprefabRoot.transform );
		}
	}

	public void Recycle(GameObject go)
	{
		if( __EngageList.IndexOf( go )==-1 )
		{
			return;
		}
	
		__EngageList.Remove( go );
		__AvailableList.Add( go );
		
		// Unlike the effect pool, objects are neither deactivated nor rescaled on recycle.
		go.transform.SetParent( Singleton<LocalAssetMgr>.Instance.GoUIprefabRoot.transform );
	}
	
	public void RecycleAll()
	{
		for(int i=__EngageList.Count-1; i>=0; --i )
		{
			Recycle( __EngageList[i] );		
		}
	}	
	
	
	
	public GameObject Require()
	{
		GameObject result;
		if(__AvailableList.Count > 0){
			result = __AvailableList[0];
			__AvailableList.RemoveAt(0);
		}
		else{
			result = GameObject.Instantiate(__Prefab, __Prefab.transform.position, __Prefab.transform.rotation);
			result.name = __Name;
			result.SetActive(false);
		}
		
		result.transform.SetParent(null);
		__EngageList.Add(result);
		return result;
	}
	
	public void PreRequire(int size)
	{
		if(size<1)
		{
			CatDebugger.LogError( string.Format("预申请 {0} UIPrefab数量小于1", __Name ));
			return;
		}
		
		// Nothing happens when enough idle objects exist; otherwise size new clones are added on
		// top of the existing ones, so 2 idle and size 5 ends with 7 idle.
		if( __AvailableList.Count>=size )
			return;
	
		for(int i=0;i<size; ++i){
			GameObject newObj = GameObject.Instantiate(__Prefab, __Prefab.transform.position, __Prefab.transform.rotation);
			newObj.name = __Name;
			newObj.SetActive(false);
			__AvailableList.Add(newObj);
			newObj.transform.SetParent( Singleton<LocalAssetMgr>.Instance.GoUIprefabRoot.transform );
		}
	}
	
	public void Clear()
	{
		for(int i=0; i<__AvailableList.Count; ++i)
		{
			if( __AvailableList[i] )
				GameObject.Destroy( __AvailableList[i] );
		}
		
		for(int i=0; i<__EngageList.Count; ++i)
		{
			if( __EngageList[i] )
				GameObject.Destroy( __EngageList[i] );
		}
		
		__Prefab = null;
		__Name = string.Empty;
		__AvailableList.Clear();
		__EngageList.Clear();
	}
}

public struct exUtility
{
    static public void Swap<T>(ref T lhs, ref T rhs)
    {
        T tmp = lhs;

        lhs = rhs;
        rhs = tmp;
    }
}

class exReleaseFlags
{
	/// <summary>
	/// Hidden in the hierarchy, not saved by the editor and not editable in the inspector.
	/// </summary>
	public const HideFlags hideAndDontSave = (HideFlags.HideInHierarchy | HideFlags.DontSaveInEditor | HideFlags.NotEditable);
	public const HideFlags notEditable     = HideFlags.NotEditable;
}
