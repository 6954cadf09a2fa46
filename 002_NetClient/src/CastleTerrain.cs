/*
 * A terrain piece in the castle editor that shows placement markers and turns pointer clicks into
 * trap placing or removal. Init stores the terrain id and level, loads its scene data and gives
 * the object a flat collider so clicks reach it. On its first call, ShowGrid builds one sign
 * container per building type and one sign per grid position, keyed by grid index. Later calls
 * only reactivate the containers. OnPointerClick maps the mouse to a grid tile and, depending on
 * the editor's edit state, places the selected trap, leaves tile mode or tears a trap down. Saved
 * buildings are recreated by a coroutine, one per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CastleTerrain : MonoBehaviour, IPointerClickHandler {

	public int terrainId;

	public int terrainLevel;

	public RefUGCSceneData sceneData;

	private List<UGC_BUILDING_TYPE> keys = new List<UGC_BUILDING_TYPE>();

	Dictionary<UGC_BUILDING_TYPE, GameObject> terrainSignContainerDict;

	private Dictionary<int, UGCGridSign> ugcGridSignDict;

	private bool alreadyGenerateGridSign = false;

	private List<NewUGCBuildPosInfo> posInfoList;

	public void Init(int _id, int _level)
	{
		terrainId = _id;
		terrainLevel = _level;
		sceneData = RefUGCSceneData.GetRefData(terrainId, terrainLevel);

		// The collider is a 200 by 0.1 by 500 slab centred on the object, which gives clicks a
		// thin surface to hit.
		BoxCollider boxCollider = UGUITool.AddMissingComponent<BoxCollider>(this);
		boxCollider.center = Vector3.zero;
		boxCollider.size = new Vector3(200f, 0.1f, 500f);
	}

	public void ShowGrid(bool _show)
	{
		if (alreadyGenerateGridSign)
		{
			keys.Clear();
			// The keys are copied into the reused list so that the loop can index the containers
			// by position.
			keys.AddRange(terrainSignContainerDict.Keys);
			
			GameObject container = null;
			for (int i = 0; i < keys.Count; i++)
			{
				container = terrainSignContainerDict[keys[i]];
				if (container != null)
				{
					container.SetActive(true);
				}
			}
		}
		else
		{
			GeneratePlaceSign();
		}
	}

	public void DestroyGrid()
	{
		if (alreadyGenerateGridSign)
		{
			keys.Clear();
			keys.AddRange(terrainSignContainerDict.Keys);
			
			GameObject container = null;
			for (int i = 0; i < keys.Count; i++)
			{
				container = terrainSignContainerDict[keys[i]];
				if (container != null)
				{
					UnityEngineExtends.Destroy(container);
				}
			}
		}
	}

	public void ShowPlaceabeGrid(UGC_BUILDING_TYPE _type, int _trapId = 0)
	{
		// ShowGrid must have generated the signs first, because posInfoList and the sign
		// dictionary are filled only there.
		keys.Clear();
		keys.AddRange(terrainSignContainerDict.Keys);
		
		GameObject container = null;
		for (int i = 0; i < keys.Count; i++)
		{
			container = terrainSignContainerDict[keys[i]];
			if (container != null)
			{
				container.SetActive(true);

				IUGCMapInterface iUGCMap = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>();
				// Only a trap or turret with a trap id above 0 gets placement colouring; the
				// default id of 0 falls to the reset branch.
				if ((_type == UGC_BUILDING_TYPE.TYPE_TRAP || _type == UGC_BUILDING_TYPE.TYPE_TURRENT) && _trapId > 0)
				{
					for (int j = 0; j < posInfoList.Count; j++)
					{
						// Positions of the chosen type show Allow when CanTileId accepts the trap
						// and Replace when it refuses. Positions of the other type show Normal, so
						// choosing a turret leaves every trap marker Normal.
						bool bplace = iUGCMap.CanTileId(posInfoList[j].index, _trapId, true);
						if (posInfoList[j].buildingType == _type)
						{
							if (bplace)
							{
								ugcGridSignDict[posInfoList[j].index].SetGridSignState(UGCGridSign.SignState.Allow);
							}
							else
							{
								ugcGridSignDict[posInfoList[j].index].SetGridSignState(UGCGridSign.SignState.Replace);
							}
						}
						else
						{
							ugcGridSignDict[posInfoList[j].index].SetGridSignState(UGCGridSign.SignState.Normal);
						}
					}
				}
				else
				{
					for (int j = 0; j < posInfoList.Count; j++)
					{
						// Every sign is reset to Normal when no trap or turret is being placed.
						ugcGridSignDict[posInfoList[j].index].SetGridSignState(UGCGridSign.SignState.Normal);
					}
					continue;
				}
			}
		}
	}

	public void SetUGCGridSignActive(int _index, UGCGridSign.SignState _state)
	{
		UGCGridSign ugcGridSign = null;
		// An index that has no sign is ignored.
		if (ugcGridSignDict.TryGetValue(_index, out ugcGridSign))
		{
			ugcGridSign.SetGridSignState(_state);
		}
	}

	public void LoadAlreadyExitEditBuilding(List<UGCGridSerilizeData> _serilizeData)
	{
		// 背包里面的陷阱信息 和 存放在scene上的信息是独立存储的 这里在加载场景时重新创建scene上的陷阱
		StartCoroutine("Co_LoadCampsiteBuilding", _serilizeData);
	}

	public static NewUGCBuildingData GetMousePositionGridData(int _terrainId, int _terrain_level)
	{
		Ray ray = CameraManager.UGCCloseUpCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hitInfo;
		// The ray reaches at most 200 units and tests only the ground layer; the hit point is then
		// resolved to a tile by the map manager.
		Physics.Raycast(ray, out hitInfo, 200, Layer.GroundMask);

		NewUGCBuildingData buildingInfo = Singleton<UGCMapInfoManager>.Instance.GetBuildingTileInfo(_terrainId, _terrain_level, hitInfo.point);
		return buildingInfo;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if(Singleton<UGCCastleEditMgr>.Instance.EditState == UGCEditState.Tile)
		{
			NewUGCBuildingData buildingInfo = GetMousePositionGridData(terrainId, terrainLevel);
			int index = buildingInfo.gridIndex;

			// While a guide step is running, a click on any grid other than the guide's trap index
			// is ignored.
			if(Singleton<NewGuideMgr>.Instance.UgcTrapID != index && Singleton<GameGuideManager>.Instance.CurGuideStep != GuideType.None)
			{
				return;
			}
			if(buildingInfo.buildingType == UGC_BUILDING_TYPE.TYPE_TRAP || buildingInfo.buildingType == UGC_BUILDING_TYPE.TYPE_TURRENT)
			{
				UGCItemTrap trapItem = Singleton<UGCCastleEditMgr>.Instance.UgcBiz.GetCurSelectedTrap();
				if(trapItem != null)
				{
					//TILE
					Singleton<UGCCastleEditMgr>.Instance.TileTrap(index, trapItem.GetItemId(), buildingInfo.localPosition);
					// 新手引导 再次点选建筑进行布置
					if (Singleton<GameGuideManager>.Instance.CurGuideStep != GuideType.None)
					{
						// The guide is told about the click so it can move on after the trap is
						// placed.
						Singleton<GameGuideManager>.Instance.OnClickEvent(null);
					}
				}
			}
			else
			{
				// Clicking a tile that is neither a trap nor a turret slot leaves trap tile mode.
				Singleton<UGCCastleEditMgr>.Instance.ExitTrapTileMode();
			}
		}
		else if(Singleton<UGCCastleEditMgr>.Instance.EditState == UGCEditState.TearDown)
		{
			// 拆除模式
			NewUGCBuildingData buildingInfo = GetMousePositionGridData(terrainId, terrainLevel);
			int index = buildingInfo.gridIndex;
			// In tear-down mode only trap and turret tiles react; clicks on other tiles do
			// nothing.
			if(buildingInfo.buildingType == UGC_BUILDING_TYPE.TYPE_TRAP || buildingInfo.buildingType == UGC_BUILDING_TYPE.TYPE_TURRENT)
			{
				//拆除trap
				Singleton<UGCCastleEditMgr>.Instance.TearDownTrap(index);
			}
		}

	}

	void Awake()
	{
		// The dictionaries are created here so lookups work before any signs exist.
		terrainSignContainerDict = new Dictionary<UGC_BUILDING_TYPE, GameObject>();
		ugcGridSignDict = new Dictionary<int, UGCGridSign>();
	}

	void GeneratePlaceSign()
    {
		posInfoList = Singleton<UGCMapInfoManager>.Instance.GetBuildingPosInfoList(terrainId, terrainLevel);
		GameObject prefabTrap = Singleton<LocalAssetMgr>.Instance.Load_Map("UGCEditTrapPositionSign");
		GameObject prefabTurrent = Singleton<LocalAssetMgr>.Instance.Load_Map("UGCEditTurrentPositionSign");
		UGCGridSign ugcGridSign = null;

		for (int i = 0; i < posInfoList.Count; i++)
		{
			GameObject instanceObj = null;

			GameObject container = null;
			// A container is created the first time a building type appears. It is lifted 0.03
			// above the terrain and holds every sign of that type.
			if (!terrainSignContainerDict.TryGetValue(posInfoList[i].buildingType, out container))
			{
				container = new GameObject();
				container.transform.SetParent(transform, false);
				container.name = "SignContainer";
				container.transform.localPosition = new Vector3(0f, 0.03f, 0f);
				container.transform.localRotation = Quaternion.identity;
				container.transform.localScale = Vector3.one;
				container.SetActive(true);
				terrainSignContainerDict[posInfoList[i].buildingType] = container;
			}

			// Trap and turret slots use different sign prefabs. The grid index is added to the
			// name, so trap index 12 becomes UGCEditTrapPositionSign12.
			switch(posInfoList[i].buildingType)
			{
				case UGC_BUILDING_TYPE.TYPE_TRAP:
					instanceObj = GameObject.Instantiate((UnityEngine.Object)prefabTrap) as GameObject;
					instanceObj.name = "UGCEditTrapPositionSign" + posInfoList[i].index;
					break;
				case UGC_BUILDING_TYPE.TYPE_TURRENT:
					instanceObj = GameObject.Instantiate((UnityEngine.Object)prefabTurrent) as GameObject;
					instanceObj.name = "UGCEditTurrentPositionSign" + posInfoList[i].index;
					break;
			}

			ugcGridSign = instanceObj.GetComponent<UGCGridSign>();
			// Signs are keyed by grid index, so a repeated index replaces the earlier entry.
			ugcGridSignDict[posInfoList[i].index] = ugcGridSign;
			instanceObj.transform.SetParent(container.transform);
			instanceObj.transform.localRotation = Quaternion.identity;
			instanceObj.transform.localScale = Vector3.one * 0.4f;
			// The height is dropped so each sign, scaled to 0.4, sits at its container's height.
			Vector3 localPosition = new Vector3(posInfoList[i].localPosition.x, 0f, posInfoList[i].localPosition.z);

			instanceObj.transform.localPosition = localPosition;
			// The flag is set inside the loop, so an empty position list leaves it false and the
			// next ShowGrid tries again.
			alreadyGenerateGridSign = true;
		}
	}

	private IEnumerator Co_LoadCampsiteBuilding(List<UGCGridSerilizeData> _buildingList)
	{
		for (int i = 0; i < _buildingList.Count; i++)
		{
			UGCGridSerilizeData data = _buildingList[i];

			// The edit manager supplies the building object for this slot. Its index is recorded
			// before Initialize applies the saved data.
			UGCBuilding placedBuilding = Singleton<UGCCastleEditMgr>.Instance.GetUGCEditBuilding(data.mPosIndex, data.mBuildingType, data.mPlaceBuildingId);
			//建造完毕，设置状态变为0 防止再次被建造
			Singleton<UGCCastleEditMgr>.Instance.RecordBuildingIndex(data.mPosIndex, placedBuilding);
			placedBuilding.Initialize(data);

			// Yielding once per building spreads the work out: ten saved buildings take ten
			// frames.
			yield return null;

		}
	}
}
