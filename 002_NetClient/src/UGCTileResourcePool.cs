/*
 * Pools building objects placed on tiles. Traps and barriers share one dictionary and turrets use
 * another, each mapping a tile id to a list of idle buildings, and a separate list tracks
 * buildings in use. GetTileBuilding reuses an idle instance or clones a new one, and
 * RecyleBuilding returns a building to its idle list, deactivated and unparented.
 */
using UnityEngine;
using System.Collections.Generic;

public class UGCTileResourcePool
{
	private Dictionary<int,List<UGCBuilding>> trapPool;
	private List<UGCBuilding> usedTrapList;

	private Dictionary<int,List<UGCBuilding>> turretPool;
	private List<UGCBuilding> usedTurretList;

	public UGCTileResourcePool()
	{
		trapPool = new Dictionary<int, List<UGCBuilding>>();
		usedTrapList = new List<UGCBuilding>();

		turretPool = new Dictionary<int, List<UGCBuilding>>();
		usedTurretList = new List<UGCBuilding>();
	}

	public UGCBuilding GetTileBuilding (UGCTile _tile)
	{
		RefUGCTrap refData = RefUGCTrap.GetRefData (_tile.id, _tile.level);
		int modelId = RefActor.GetRefData (refData.actorID).ModelId;
		Dictionary < int, List<UGCBuilding>> pool = null;
		List<UGCBuilding> usedBuildingList = null;
		switch (refData.tileType) {
			case UGC_BUILDING_TYPE.TRAP:
			case UGC_BUILDING_TYPE.BARRIER:
				pool = trapPool;
				usedBuildingList = usedTrapList;
				break;
			case UGC_BUILDING_TYPE.TURRET:
				pool = turretPool;
				usedBuildingList = usedTurretList;
				break;
			default:
				CatDebugger.Log ("目前没有这种类型的建筑");
				break;
		}

		UGCBuilding building = null;
		List<UGCBuilding> subPool = null;
		// A first request for an id only registers an empty list and always creates a new
		// instance.
		if (!pool.TryGetValue (_tile.id, out subPool)) {
			pool[_tile.id] = new List<UGCBuilding>();
			building = InstantiateTile (modelId, refData.tileType);
		} else {
			// Drops entries whose object has been destroyed; Unity's overloaded == makes such
			// objects compare equal to null.
			subPool.RemoveAll(new System.Predicate<UGCBuilding> (Predicate));
			if (subPool.Count > 0) {
				building = pool[_tile.id][0];
				pool[_tile.id].RemoveAt(0);
			} else {
				building = InstantiateTile (modelId, refData.tileType);
			}
		}

		// Every returned building is tracked as in use and activated, whether it was reused or
		// newly created.
		usedBuildingList.Add (building);
		building.gameObject.SetActive (true);
		return building;
	}

	public void RecyleAll()
	{
		// Counts down so that entries removed from the list while recycling do not make the loop
		// skip any.
		for (int i = usedTrapList.Count - 1; i >= 0; i--) {
			usedTrapList[i].Recycle();
		}
		for (int i = usedTurretList.Count - 1; i >= 0; i--) 
		{
			usedTurretList[i].Recycle();
		}
	}

	public void RecyleBuilding (UGCBuilding _tileBuilding)
	{
		Dictionary < int, List<UGCBuilding>> pool = null;
		List<UGCBuilding> usedBuildingList = null;
		switch (_tileBuilding.data.tileType) {
		case UGC_BUILDING_TYPE.TRAP:
		case UGC_BUILDING_TYPE.BARRIER:
			pool = trapPool;
			usedBuildingList = usedTrapList;
			break;
		case UGC_BUILDING_TYPE.TURRET:
			pool = turretPool;
			usedBuildingList = usedTurretList;
			break;
		}

		// The idle list is keyed by the tile id stored on the building, the same key
		// GetTileBuilding looks up.
		int id = _tileBuilding.data.tile.id;
		usedBuildingList.Remove (_tileBuilding);
		List<UGCBuilding> subPool = null;
		if (!pool.TryGetValue (id, out subPool)) {
			pool[id] = subPool = new List<UGCBuilding>();
		}
		subPool.Add (_tileBuilding);
		// Unparented and hidden until GetTileBuilding hands it out again.
		_tileBuilding.transform.SetParent (null);
		_tileBuilding.gameObject.SetActive (false);
	}

	private UGCBuilding InstantiateTile(int _modelId, UGC_BUILDING_TYPE _type)
	{
		UGCBuilding tile = null;
		GameObject modelGo = Singleton<LocalAssetMgr>.Instance.Load_Actor (_modelId, false);
		GameObject subGo = Object.Instantiate (modelGo);
		tile = subGo.AddMissingComponent<UGCBuilding> ();
		return tile;
	}

	private bool Predicate(UGCBuilding _building)
	{
		if (_building == null || _building.gameObject == null) {
			return true;
		}
		return false;
	}
}
