using UnityEngine;

/// <summary>
/// UGC标拼块坐标信息
/// </summary>
public struct NewUGCBuildPosInfo
{
    /// <summary> 建筑坐标 </summary>
    public Vector3 localPosition;

    /// <summary> 建筑类型 </summary>
    public UGC_BUILDING_TYPE buildingType;

    /// <summary> 建筑索引 </summary>
    public int index;
}
