/*
 * Edit-mode trap building. After either Initialize overload it turns off its ping-pong movers, so
 * the trap stands still while it is edited. On Recycle it returns itself to the edit manager.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 编辑模式下的陷阱
/// </summary>
public class UGCEditTrap : UGCBuilding
{

    UGCBuildingPingPongMove[] pingPongMoveArray;
    #region UGCBuilding



    public override void Initialize(UGC_BUILDING_TYPE _type, int _id, Vector3 _postion, int _gridIndex)
    {
        base.Initialize( _type, _id, _postion, _gridIndex);

        AfterInit();
    }

    public override void Initialize(UGCGridSerilizeData _buildingData)
    {
        base.Initialize(_buildingData);
        AfterInit();
    }

    public override void Recycle()
    {
        base.Recycle();
        Singleton<UGCCastleEditMgr>.Instance.RecycleEditBuilding(this);
    }

    #endregion

    protected override void Awake()
    {
        base.Awake();
        // Collects the movers on this object and its active children, once; AfterInit relies on
        // this array.
        pingPongMoveArray = transform.GetComponentsInChildren<UGCBuildingPingPongMove>();
    }

    void AfterInit()
    {
        for (int i = 0; i < pingPongMoveArray.Length;i++)
        pingPongMoveArray[i].enabled = false;

    }
}
