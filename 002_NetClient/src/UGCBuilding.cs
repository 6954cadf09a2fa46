using UnityEngine;
using UnityEngine.EventSystems;

public class UGCBuilding : MonoBehaviour, IPointerClickHandler {
    public NewUGCBuilding ugcBuilding;
    public UGCTileGridData data { get; private set; }
    public int modelId { get; private set; }

    // In the castle editor: the trap, turret or barrack id placed, its kind and its grid cell.
    public int Id { get; private set; }
    public UGC_BUILDING_TYPE Type { get; private set; }
    public int gridIndex { get; private set; }

    #region Sys Func
    /// <summary>
    /// Every child renderer is given the same shared material. The -180 degree yaw turns the model
    /// to face the board.
    /// </summary>
    public virtual void Initialize(UGCTileGridData _data, int _modelId) {
        data = _data;
        modelId = _modelId;
        transform.localPosition = data.localPosition;
        transform.localEulerAngles = new Vector3(0, -180, 0);
        transform.localScale = Vector3.one;

        Transform _childTransform;
        Renderer _renderer;
        for(int i = 0; i < transform.childCount; i++) {
            _childTransform = transform.GetChild(i);
            _renderer = _childTransform.GetComponent<Renderer>();
            if(_renderer != null) {
                _renderer.material = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial("Race_851_Game");
            }
        }
    }

    /// <summary>
    /// Places the building on a cell of the castle editor, facing the board like the tiles above.
    /// </summary>
    public virtual void Initialize(UGC_BUILDING_TYPE _type, int _id, Vector3 _position, int _gridIndex) {
        Type = _type;
        Id = _id;
        gridIndex = _gridIndex;
        transform.localPosition = _position;
        transform.localEulerAngles = new Vector3(0, -180, 0);
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Places a building saved in the layout (mPosIndex, mPlaceBuildingId, mLocalPosition).
    /// </summary>
    public virtual void Initialize(UGCGridSerilizeData _data) {
        Initialize(_data.mBuildingType, _data.mPlaceBuildingId, _data.mLocalPosition, _data.mPosIndex);
    }

    /// <summary>
    /// In tear-down mode a tap on a placed trap or turret dismantles it, as a tap on its cell does.
    /// </summary>
    public virtual void OnPointerClick(PointerEventData eventData) {
        if (Type != UGC_BUILDING_TYPE.TYPE_TRAP && Type != UGC_BUILDING_TYPE.TYPE_TURRENT) {
            return;
        }
        if (Singleton<UGCCastleEditMgr>.Instance.EditState == UGCEditState.TearDown) {
            Singleton<UGCCastleEditMgr>.Instance.TearDownTrap(gridIndex);
        }
    }

    public virtual void Recycle() {}

    protected virtual void Awake() {}

    protected virtual void Update() {}
    #endregion
}
