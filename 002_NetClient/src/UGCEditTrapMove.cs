/*
 * Drags a trap building across the terrain in edit mode and places it on release. While any key or
 * button is held, Update casts a ray from the close-up camera to the ground. It moves the building
 * to the hit point in terrain space, raised by a configured height, and blocks the camera's input.
 * On left-button release it tries to tile the trap on the cell under the pointer, either on an
 * allowed cell or by replacing a trap, and recycles the building if neither works. It then clears
 * the grid highlight, runs the callback once and removes this component.
 */
using UnityEngine;

/// <summary>
/// 陷阱在编辑状态下的的移动组件
/// </summary>
public class UGCEditTrapMove : MonoBehaviour
{
    Vector3 destMovePos;
    /// <summary>
    /// Init overwrites this value from config.
    /// </summary>
    float suspensionHeight = 0.5f;

    UGCBuilding building;
    UGC_BUILDING_TYPE type;
    int trapId;

    System.Action mouseUpCallBack;

    public void Init(UGCBuilding _building, UGC_BUILDING_TYPE _type, int _id,System.Action _mouseUpCallBack)
    {
        building = _building;
        type = _type;
        trapId = _id;
        suspensionHeight = RefGeneral.GetFloatValue("UGCEditTrapOffsetY", 0);
        mouseUpCallBack = _mouseUpCallBack;
    }
    void Update()
    {
        
        if (Input.anyKey)
        {
            CastleTerrain terrain = Singleton<UGCCastleEditMgr>.Instance.GetCurTerrain();
            Ray ray = CameraManager.UGCCloseUpCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit info;
            // Only the ground layer is tested, up to 200 units away. On a miss, info keeps its
            // default zero point, so the building goes to local zero plus the height.
            Physics.Raycast(ray, out info, 200, Layer.GroundMask);
            
            if (info.collider != null)
            {
                // The hit point is converted into the terrain's local space before it is used as
                // localPosition.
                info.point = terrain.transform.InverseTransformPoint(info.point);
            }

            building.transform.localPosition = info.point + new Vector3(0, suspensionHeight, 0);

            SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.IsAcceptInput = false;

        }

        if (Input.GetMouseButtonUp(0))
        {
            CastleTerrain terrain = Singleton<UGCCastleEditMgr>.Instance.GetCurTerrain();
            NewUGCBuildingData mousePositionBuildingData = CastleTerrain.GetMousePositionGridData(terrain.terrainId, terrain.terrainLevel);
            int mouseGridIndex = mousePositionBuildingData.gridIndex;

            UGCMapModel mapModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
            if (mapModel.CanTileId(mouseGridIndex, trapId, true))
            {
                bool tileSuccess = Singleton<UGCCastleEditMgr>.Instance.TileTrap(mouseGridIndex, trapId, building, mousePositionBuildingData.localPosition);

                if (!tileSuccess)
                {
                    Singleton<UGCCastleEditMgr>.Instance.RecycleEditBuilding(building);
                }
            }
            else if (Singleton<UGCCastleEditMgr>.Instance.CanReplaceTrap(mouseGridIndex, trapId))
            {
                bool tileSuccess = Singleton<UGCCastleEditMgr>.Instance.TileTrap(mouseGridIndex, trapId, building, mousePositionBuildingData.localPosition);

                if (!tileSuccess)
                {
                    Singleton<UGCCastleEditMgr>.Instance.RecycleEditBuilding(building);
                }
            }
            else
            {
                Singleton<UGCCastleEditMgr>.Instance.RecycleEditBuilding(building);
            }

            Singleton<UGCCastleEditMgr>.Instance.GetCurTerrain().ShowPlaceabeGrid(UGC_BUILDING_TYPE.TYPE_NONE, 0);
            if (mouseUpCallBack!=null)
            {
                mouseUpCallBack.Invoke();
                // The callback is cleared after it is invoked, so it runs only once.
                mouseUpCallBack = null;
            }

            // Destroys only this component, not the building.
            Destroy(this);
        }
    }
}
