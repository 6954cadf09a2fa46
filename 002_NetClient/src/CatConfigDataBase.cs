/*
 * Provides a generic base for sqlite config rows of type T, which reads the integer primary key
 * through the table mapping that CatConfigDataMgr gives for T. GetDataByKey loads single rows into
 * a fixed-size static array, sized by the manager. A sorted key-to-slot index finds cached rows,
 * and a round-robin slot picks which old row to evict. GetAll replaces that array with every row.
 * All static state is separate for each closed generic type T.
 */
using System.Collections.Generic;
using UnityEngine;
using SQLite4Unity3d;
using System.Collections;
using System;

/// <summary>
/// 策划配置表 sqlite
/// </summary>
public class CatConfigDataBase<T> : ConfigDataBase
	where T : ConfigDataBase ,new()
{

    public CatConfigDataBase() {
    }

    private TableMapping map;
    private int _key = -1;

    public override int Key {
        // The mapping and key are resolved on the first read only; later reads return the stored
        // _key.
        get {
            if (map == null) {
                map = CatConfigDataMgr.Instance.GetTableMapping(typeof(T));

                // Only int primary keys are read; any other case logs an error and leaves _key at
                // -1, the same value that marks a missing row.
                if (map != null && map.PK != null && map.PK.ColumnType == typeof(int) ) {
                    _key = (int)map.PK.GetValue(this);
                } else {
                    CatDebugger.LogError("sqlite 配置表不支持字符串做主键");
                }
            }

            return _key;
        }
    }

    public override void Reset() {
        // Writes notExistKey into an int primary key so the instance reads as a missing row;
        // string and other key types only log an error.
        TableMapping map = CatConfigDataMgr.Instance.GetTableMapping(typeof(T));

        if (map != null && map.PK != null) {
            if (map.PK.ColumnType == typeof(int)) {
                map.PK.SetValue(this, notExistKey);
            } else if (map.PK.ColumnType == typeof(string)) {
                CatDebugger.LogError("sqlite 配置表不支持字符串做主键");
            } else {
                CatDebugger.LogError(string.Format("配置表{0} 主键类型为{1} 无法支持", map.TableName, map.PK.ColumnType));
            }
        }
    }

    private static T[] cache;

    private static SortedList<int, int> cacheIndexList = new SortedList<int,int>();
    private static int cacheIndex = 0;
    private static bool cacheHoldsAll = false;

    private static int notExistKey = -1;

    protected static T GetDataByKey(int _key, bool _needLogNull = true) {
        if (cache == null) {
            int tcount = CatConfigDataMgr.Instance.GetCacheSizeByType(typeof(T));

            cache = new T[tcount];
        }

        if (cacheIndexList.ContainsKey(_key)) {
            int index = cacheIndexList[_key];
            // An index entry is used only while its slot still holds a row with this key;
            // otherwise the stale entry is dropped and the row is queried again.
            if (index < cache.Length && (cache[index] != null && cache[index].Key == _key)) {
                return cache[index];
            } else {
                cacheIndexList.Remove(_key);
            }
        }

        T t = new T();
        CatConfigDataMgr.Instance.Query(ref t, _key);
        // A queried row whose key still reads as notExistKey (-1) is treated as absent and is not
        // cached.
        if (t.Key == notExistKey) {
            if (_needLogNull)
                CatDebugger.LogWarning(typeof(T).FullName + " doesn't exist key : " + _key);

            return null;
        }

        // 换掉一个旧的数据
        int I1 = cacheIndex;
        // Slots are chosen round-robin: with a cache length of 3 and cacheIndex 2, slot 2 is used
        // and cacheIndex wraps to 0 for the next miss.
        cacheIndex++;

        int I = I1;

        if ( cacheIndex > cache.Length - 1) {
            cacheIndex = 0;
        }


        if (I > cache.Length - 1) {
            I = 0;
        }

        // The evicted row's key is removed from the index so it cannot point at a slot that now
        // holds a different key.
        if (cache[I] != null) {  // cache[I] does exist
            ref T tdata = ref cache[I];
            int key = tdata.Key;
            if (cacheIndexList.ContainsKey(key)) {
                cacheIndexList.Remove(key);
            }
        }

        cache[I] = t;

        if (cacheIndexList.ContainsKey(_key)) {
            cacheIndexList[_key] = I;
        } else {
            cacheIndexList.Add(_key, I);
        }

        return cache[I];
    }

    protected static int Count() {
        return CatConfigDataMgr.Instance.Count<T>();
    }

    public static T[] GetAll() {
        // Reloads all rows while the array still holds only the rotating cache, or whenever its
        // length differs from the row count.
        if (cache == null || !cacheHoldsAll || cache.Length != Count()) {
            // The array's length becomes the row count, and cacheIndex points at the last slot, so
            // the next miss overwrites that slot first.
            cache = CatConfigDataMgr.Instance.GetAll<T>();
            cacheHoldsAll = true;
            cacheIndex = cache.Length - 1;

            cacheIndexList.Clear();
            for (int I = 0; I < cache.Length - 1; I++) {
                cacheIndexList.Add(cache[I].Key, I);
            }

            return cache;
        } else {
            return cache;
        }
        
    }

    protected static IEnumerator<T> GetEnumeratorT() {
        return CatConfigDataMgr.Instance.GetEnumerator<T>();        
    }

}
