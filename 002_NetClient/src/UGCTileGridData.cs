using UnityEngine;

/// <summary>
/// 防守阵容里放在格子上的机关/炮塔/路障
/// The tile and its cell (x row, z column) of the 11 x 11
/// castle grid. A value type, like the UGCTile it holds.
/// </summary>
public struct UGCTileGridData
{
    public int x;
    public int z;
    public UGCTile tile;

    public UGCTileGridData(int _x, int _z, UGCTile _tile)
    {
        x = _x;
        z = _z;
        tile = _tile;
    }

    /// <summary>
    /// 格子下标
    /// x * 11 + z, as the editors and the server forms number the cells.
    /// </summary>
    public int index
    {
        get { return x * UGCWarModel.MAP_COLUMN + z; }
    }

    /// <summary>
    /// Trap, turret or barrier, from the tile's RefUGCTrap row.
    /// </summary>
    public UGC_BUILDING_TYPE tileType
    {
        get { return RefUGCTrap.GetRefData(tile.id, tile.level).tileType; }
    }

    /// <summary>
    /// The cell on the board, one unit per cell, in the battle map's frame (the row counted from
    /// the far side, as UGCModuleDungeon turns a form into map positions).
    /// </summary>
    public Vector3 localPosition
    {
        get { return new Vector3(UGCWarModel.MAP_ROW - x - 1, 0f, z); }
    }
}
