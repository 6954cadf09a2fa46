using UnityEngine;

public class UGCBuilding : MonoBehaviour {
    public NewUGCBuilding ugcBuilding;
    public UGCTileGridData data { get; private set; }
    public int modelId { get; private set; }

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
    public virtual void Recycle() {}

    protected virtual void Awake() {}

    protected virtual void Update() {}
    #endregion
}
