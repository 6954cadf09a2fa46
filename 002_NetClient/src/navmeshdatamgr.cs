/*
 * Registers the two navigation levels at start-up, links each one to the other, and looks them up
 * by id.
 */
using System.Collections.Generic;

public class NavMeshDataMgr : Singleton<NavMeshDataMgr>
{
    public NavMeshData Current = null;

    public Dictionary<int, NavMeshData> __Dict_NavMesh_Data = new Dictionary<int,NavMeshData>();

    /// <summary>
    /// Loads the high level first and the low level second through the shared PathFinder, so the
    /// singleton ends up holding the low level's polygons while Current points at the high one. A
    /// second call throws, because Dictionary.Add rejects the repeated ids.
    /// </summary>
    public void Initialize()
    {
        NavMeshData hight = new NavMeshData(0);
        hight.Level = 1;
        hight.LoadNavMesh("Assets/ExternalResources/dungeon_static/high_level.asset");

        NavMeshData low = new NavMeshData(1);
        low.Level = 0;
        low.LoadNavMesh("Assets/ExternalResources/dungeon_static/low_level.asset");

        hight.LinkNavMeshData.Add(low);
        low.LinkNavMeshData.Add(hight);

        __Dict_NavMesh_Data.Add(hight.Id, hight);
        __Dict_NavMesh_Data.Add(low.Id, low);

        Current = hight;
    }

    /// <summary>
    /// An unknown id gives null instead of an exception.
    /// </summary>
    public NavMeshData Get(int _id)
    {
        if(__Dict_NavMesh_Data.ContainsKey(_id))
            return __Dict_NavMesh_Data[_id];
        return null;
    }
}
