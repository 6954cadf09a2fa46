/// <summary>
/// Records whether a map grid cell holds a tile, storing the tile ID and the tile's center cell ID,
/// where -1 means none, along with a building type and an active level.
/// </summary>
public class UGCMapGrid
{
    private int mGridId;
    private bool mTiled;

    private UGC_BUILDING_TYPE mTileType;
    private int mTileId;
    private int mActiveLevel;

    private int mCenterPointId;

    public UGCMapGrid(UGC_BUILDING_TYPE type, int gridId)
    {
        mTileType = type;
        mGridId = gridId;
        mTiled = false;
        mTileId = -1;
        mCenterPointId = -1;
    }

    /// <summary>
    /// Ignored while the cell is already tiled, so it must be UnTiled before it can take another
    /// tile.
    /// </summary>
    public void Tile(int tileId, int centerPointId)
    {
        if (mTiled)
            return;

        mTiled = true;
        mTileId = tileId;
        mCenterPointId = centerPointId;
    }

    public void UnTile()
    {
        mTiled = false;
        mTileId = -1;
        mCenterPointId = -1;
    }

    public UGC_BUILDING_TYPE TileType { get { return mTileType; } set { mTileType = value; } }
    public bool Tiled { get { return mTiled; } }
    /// <summary>
    /// True only when the stored center ID equals this cell's own ID, that is, when this cell is
    /// the tile's center.
    /// </summary>
    public bool CenterPoint { get { return mCenterPointId == mGridId ? true : false; } }
    public int TileId { get { return mTileId; } }
    public int CenterPointId { get { return mCenterPointId; } }
    public int ActiveLevel { get { return mActiveLevel; } set { mActiveLevel = value; } }

}
