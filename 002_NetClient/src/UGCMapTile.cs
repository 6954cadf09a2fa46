using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 地图砖块
/// </summary>
public class UGCMapTile
{
    /// <summary>
    /// 世界坐标(Y应该为0)
    /// </summary>
    public Vector2 position;
    /// <summary>
    /// 索引值（列，从0开始）
    /// </summary>
    public int index;
    /// <summary>
    /// 建筑物实例ID
    /// </summary>
    public int buildingInstId = -1;

}

/// <summary>
/// 地图砖块
/// </summary>
public class UGCMapRoadTile : UGCMapTile
{
    /// <summary>
    /// 建筑物节点的范围
    /// </summary>
    public List<UGCMapTile> buildTileList;
}
