/*
 * A ScriptableObject asset whose only content is one serialized byte array.
 */
using UnityEngine;

public class UGCSceneMiscTileData : ScriptableObject
{
    public byte[] mTileInfo;
}
