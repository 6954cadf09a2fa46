/*
 * Holds the UGCTile given to its constructor and exposes it read-only as tile.
 */
using UnityEngine;

public class UGCTrapInfoBiz : CatBizBase
{
	private UGCTile ftl;

	public UGCTrapInfoBiz(UGCTile _tile)
	{
		tile = _tile;
	}

	public UGCTile tile
	{
		get{ return ftl;}
		private set{ ftl = value;}
	}

}
