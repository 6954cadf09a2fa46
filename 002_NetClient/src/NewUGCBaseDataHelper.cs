/*
 * Caches base map data per map id in three slots, loading it on first request. Later calls for the
 * same id return the cached data, whatever level is passed.
 */
using UnityEngine;

public class NewUGCBaseDataHelper : Singleton<NewUGCBaseDataHelper>
{
    UGCBaseMapData[] __base_mapdata_arr = new UGCBaseMapData[3];

    public UGCBaseMapData LoadBaseMapData(int _map_id, int _map_level = 1)
    {
        if (_map_id >= __base_mapdata_arr.Length)
        {
            CatDebugger.LogError("GetBaseMapData() ugc地图id超过最大长度");
        }

        if (__base_mapdata_arr[_map_id] == null)
        {
            __base_mapdata_arr[_map_id] = LocalAssetMgr.Instance.Load_DungeonGroundUGCBaseMapData(_map_id, _map_level);
        }
        return __base_mapdata_arr[_map_id];
    }

}
