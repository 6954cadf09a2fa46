/*
 * Plain value record for one placed building: integer ids, its grid row, column and index, its
 * type, and a Vector3 plane position.
 */
using UnityEngine;

//玩家摆放的建筑，对应服务器的castle_building

public struct NewUGCBuildingData
{
    public int  trapId;                      //当前放置的建筑id     
    public int  row;                      //行数
    public int  column;                   //列数
    public int  gridIndex;                //网格索引值，自定义建筑为builingId
    public UGC_BUILDING_TYPE buildingType;        //建筑类型，弓箭手，机关枪塔等等
    public Vector3 localPosition;        //所在行列的平面坐标
}
