/*
 * Holds one UGC map tile's state: tile type, opponent info, castle, local position, cloud object
 * and name, with a constructor that takes only the position and resets the rest.
 */
using UnityEngine;

public struct UGCMapTileGridData
{
    public UGCSceneTileType mTileType;
    public UGCSceneOpponentInfo mUGCOppInfo;
    public UGCCastle Castle;
    public Vector3 LocalPosition;
    public GameObject cloud;
    public string name;
    public UGCMapTileGridData(Vector3 _position)
    {
        mTileType = UGCSceneTileType.None;
        mUGCOppInfo = new UGCSceneOpponentInfo();
        Castle = null;
        LocalPosition = _position;
        cloud = null;
        name = "UGCCasteInfoBubbleEnemy";
    }
}
