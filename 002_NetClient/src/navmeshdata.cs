/*
 * Holds one navigation level: an id, a level number, links to other levels and the polygon nodes
 * loaded from a PathFinderData asset. LoadNavMesh fills PolyNodes through the shared PathFinder,
 * and IsPointIn reports whether an x–z point falls inside any of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class NavMeshData 
{
    private int __Id;

    private int __Level;

    private List<NavMeshData> __LinkNavMeshData = new List<NavMeshData>();

    public List<PF.PolygonNode> PolyNodes = new List<PF.PolygonNode>();

    public NavMeshData(int _id)
    {
        this.__Id = _id;
    }

    public int Id
    {
        get { return __Id; }
        private set { __Id = value; }
    }

    public int Level
    {
        get { return __Level; }
        set { __Level = value; }
    }

    public List<NavMeshData> LinkNavMeshData
    {
        get { return __LinkNavMeshData; }
        private set { __LinkNavMeshData = value; }
    }
    
    public void LoadNavMesh(string _path)
    {
        PathFinderData polyData = Resources.LoadAssetAtPath<PathFinderData>(_path);
        // Load_ScriptableObject refills the singleton's own node list; AddRange copies the
        // references, so a later load for another level leaves these intact. A failed load returns
        // null, which AddRange rejects with ArgumentNullException.
        PolyNodes.AddRange(PF.PathFinder.Instance.Load_ScriptableObject(polyData));
    }
   
    public bool IsPointIn(float _x, float _z)
    {
        for (int i = 0; i < PolyNodes.Count; ++i)
        {
            if (PolyNodes[i]._polygon.IncludePoint(new PF.Vector(_x, _z)))
                return true;
        }
        return false;
    }
}
