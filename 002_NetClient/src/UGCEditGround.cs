/*
 * Pans and pinch-zooms a RectTransform from touch drags, and builds the tile grid, the attack
 * start marker and the hero portrait controller it hosts. The drag callbacks only write target
 * values (destScale and destPosition), which their setters clamp. LateUpdate then eases the real
 * scale and anchored position toward those targets. Every handler reads biz, so Init must run
 * before any drag or frame, and both touch handling and easing stop while biz is drawing a path.
 * It also pools path patch objects and lends out its single portrait controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class UGCEditGround : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// Inclusive bounds that clamp both the target scale and the applied scale.
    /// </summary>
    [Serializable]
	public struct ScaleRange
	{
		public float min;
		public float max;
	}
	/// <summary>
	/// Pan bounds in unscaled units; destPosition multiplies them by destScale, so zooming in
	/// widens the allowed range.
	/// </summary>
	[Serializable]
	public struct MoveArea
	{
		public float Left;
		public float Right;
		public float Top;
		public float Bottom;
	}
    [SerializeField]
    private RectTransform m_Ground;
    public RectTransform ground
    {
        get
        {
            return m_Ground;
        }
        set
        {
            m_Ground = value;
        }
    }
    //====================
    [SerializeField]
    private Transform gridContainer;
    
    //=================== scale
    [SerializeField]
    private ScaleRange m_ScaleRange;
    public ScaleRange scaleRange
    {
        get
        {
            return m_ScaleRange;
        }
        set
        {
            m_ScaleRange = value;
        }
    }
    [SerializeField]
    private float m_DefaultScale = 0.0f;
    public float defaultScale
    {
        get
        {
            return m_DefaultScale;
        }
    }
    [SerializeField]
    private float m_DestScale = 1.0f;
    public float destScale
    {
        get { return m_DestScale; }
        // Clamped to scaleRange; with min 0.5 and max 2, assigning 3 stores 2.
        set { m_DestScale = Mathf.Clamp(value, scaleRange.min, scaleRange.max); }
    }
    /// <summary>
    /// Reads only the x component and writes a uniform scale, clamped again, so x stands for all
    /// axes.
    /// </summary>
    private float currentScale
    {
        get { return ground.localScale.x; }
        set { ground.localScale = Vector3.one * Mathf.Clamp(value, scaleRange.min, scaleRange.max); }
    }
    //============ position
    [SerializeField]
    private MoveArea m_MoveArea;
    [SerializeField]
    private Vector2 m_DestPosition = Vector2.zero;//destPosition
    public MoveArea moveArea
    {
        get { return m_MoveArea; }
    }
    public Vector2 destPosition
    {
        get { return m_DestPosition; }
        set { 
            // The bounds scale with destScale: with Left -100, Right 100 and destScale 2, x is
            // clamped to [-200, 200]. Bottom and Top bound y the same way.
            m_DestPosition = new Vector2(Mathf.Clamp(value.x, moveArea.Left * destScale, moveArea.Right * destScale), 
                                                           Mathf.Clamp(value.y, moveArea.Bottom * destScale, moveArea.Top * destScale)); 
        }
    }
    private Vector2 currentPosition
    {
        get { return ground.anchoredPosition; }
        set { 
            ground.anchoredPosition = value; 
        }
    }

    //================
    public RectTransform rectTransform
    {
        get
        {
            return base.transform as RectTransform;
        }
    }
    /// <summary>
    /// Touch point in this object's local space and ground position recorded when a one-finger drag
    /// starts; panning is measured from these, not frame to frame.
    /// </summary>
    private Vector2 startTouchPosition01;
    private Vector2 startGroundPosition;
    /// <summary>
    /// Screen positions of both fingers in the previous and current frame of a pinch.
    /// </summary>
    private Vector2 lastTouchPosition01;
    private Vector2 curTouchPosition01;
    private Vector2 lastTouchPosition02;
    private Vector2 curTouchPosition02;
    /// <summary>
    /// Touch count seen by the previous drag callback, used to restart a gesture's baseline when
    /// fingers are added or lifted.
    /// </summary>
    private int lastTouchCount;
    //====================
    private UGCEditGuide startPoint;
    //================
    private HeroPortraitCtrl heroPortraitController;

    private UGCTileEditBiz biz;
    /// <summary>
    /// Set after the first Init so child objects are created only once; Dispose does not reset it.
    /// </summary>
    private bool isAlreadyBuildGrid = false;
    /// <summary>
    /// SmoothDamp velocity state for position and scale, carried between frames.
    /// </summary>
    private Vector2 refPosition = Vector2.zero;
    private float refScale;

    /// <summary>
    /// Grid components keyed by index 0 to 120, as created in GenerateGrid.
    /// </summary>
    private Dictionary<int, UGCEditGrid> gridDict = new Dictionary<int, UGCEditGrid>();
    /// <summary>
    /// Inactive path patches waiting for reuse; requests take from the front.
    /// </summary>
    private List<GameObject> pathPatchList = new List<GameObject>();

    public void Init(UGCTileEditBiz _biz)
    {
        biz = _biz;
        // The chained assignment passes the unclamped zero to currentPosition while destPosition
        // stores the clamped value, so both start at zero only if the move area contains zero.
        this.currentPosition = this.destPosition = Vector3.zero;
        if (!isAlreadyBuildGrid) {
            GenerateGrid();
            GenerateStartPoint();
            GenerateHeroPortraitController();
            isAlreadyBuildGrid = true;
        }

        // Each Init rebinds every grid to this ground and the new biz before the start point,
        // whose Init looks up its grid through TryGetGrid.
        foreach (var index in this.gridDict.Keys) {
            this.gridDict[index].ground = this;
            this.gridDict[index].Init(index, biz);
        }
        if (this.startPoint != null) {
            this.startPoint.Init(biz, this);
        }
    }
    /// <summary>
    /// Releases the grids but keeps them in gridDict, so a later Init reinitialises the same
    /// instances.
    /// </summary>
    public void Dispose()
    {
        foreach (var index in this.gridDict.Keys) {
            this.gridDict[index].Dispose();
        }
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Reset first so an early return leaves no stale count.
        lastTouchCount = 0;
        if (biz.drawPathNode || biz.state == UGCTileEditBiz.State.Path) {
            return;
        }
        // Only one or two touches start a gesture; any other count, including mouse input with no
        // touches, does nothing here.
        if (Input.touchCount == 2) { TwoFingerHandleBegin(); }
        if (Input.touchCount == 1) { OneFingerHandleBegin(eventData); }
        lastTouchCount = Input.touchCount;
    }
    public void OnDrag(PointerEventData eventData)
    {
        if (biz.drawPathNode || biz.state == UGCTileEditBiz.State.Path) {
            return;
        }
        // When the finger count changes mid-drag, the matching Begin resets the baseline first, so
        // going from one finger to two does not make the scale or position jump.
        if (Input.touchCount == 2) { if (lastTouchCount != 2) { TwoFingerHandleBegin(); } TwoFingerHandle(); }
        if (Input.touchCount == 1) { if (lastTouchCount != 1) { OneFingerHandleBegin(eventData); } OneFingerHandle(eventData); }
        lastTouchCount = Input.touchCount;
    }
    /// <summary>
    /// Targets are left as they are; LateUpdate keeps easing toward them after the drag ends.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (biz.drawPathNode || biz.state == UGCTileEditBiz.State.Path) {
            return;
        }
    }


    void LateUpdate()
    {
        // Easing pauses while biz.drawPathNode is set.
        if (biz.drawPathNode) return;
        // Thresholds stop easing once within 0.01 scale or 0.1 units; the SmoothDamp times are 0.2
        // s for scale and 0.1 s for position.
        if (Mathf.Abs(this.currentScale - destScale) > 0.01f) {
            var scale = Mathf.SmoothDamp(this.currentScale, destScale, ref this.refScale, 0.2f);
            this.currentScale = scale;
        }
        if (Vector2.Distance(currentPosition, destPosition) > 0.1f) {
            var pos = Vector2.SmoothDamp(currentPosition, destPosition, ref refPosition, 0.1f);
            this.currentPosition = pos;
        }
    }

    private void OneFingerHandleBegin(PointerEventData eventData)
    {
        this.startTouchPosition01 = Vector2.zero;
        // The success flag is not checked here; the drag origin is whatever the call writes.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.rectTransform, eventData.position, eventData.pressEventCamera, out this.startTouchPosition01);
        this.startGroundPosition = this.currentPosition;
    }
    private void OneFingerHandle(PointerEventData eventData)
    {
        Vector2 localPoint;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(this.rectTransform, eventData.position, eventData.pressEventCamera, out localPoint)) {
            // Pan follows the finger: if the touch began at local (10, 0) with the ground at (50,
            // 0) and is now at (40, 0), the target becomes (80, 0) before clamping.
            var dtPos = localPoint - this.startTouchPosition01;
            this.destPosition = this.startGroundPosition + dtPos;
        }
    }
    private void TwoFingerHandle()
    {
        Touch t0 = Input.touches[0];
        Touch t1 = Input.touches[1];

        curTouchPosition01 = t0.position;
        curTouchPosition02 = t1.position;

        var lastMag = Vector2.Distance(lastTouchPosition01, lastTouchPosition02);
        var curMag = Vector2.Distance(curTouchPosition01, curTouchPosition02);

        // Scale changes by the ratio of finger spacing: going from 100 to 150 pixels multiplies
        // destScale by 1.5 before clamping. lastMag is floored at 1 so that coinciding touches do
        // not divide by zero.
        this.destScale *= curMag / Mathf.Clamp(lastMag, 1.0f, float.MaxValue);
        // Storing this frame as the baseline makes each call apply only the change since the
        // previous frame.
        lastTouchPosition01 = curTouchPosition01;
        lastTouchPosition02 = curTouchPosition02;
    }
    private void TwoFingerHandleBegin()
    {
        // Only records both touches as the baseline; the scale is left unchanged.
        Touch t0 = Input.touches[0];
        Touch t1 = Input.touches[1];

        curTouchPosition01 = t0.position;
        curTouchPosition02 = t1.position;

        lastTouchPosition01 = curTouchPosition01;
        lastTouchPosition02 = curTouchPosition02;
    }

    public bool TryGetGrid(int _index, out UGCEditGrid _grid)
    {
        // Returns false and a null grid for an index outside the built set.
        return gridDict.TryGetValue(_index, out _grid);
    }
    private void GenerateGrid()
    {
        // Creates 121 instances of the grid prefab under gridContainer, named Grid_0 to Grid_120,
        // each keyed by its loop index.
        int gridCount = 121;
        var originObj = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("UGCEditGrid", false);
        for (int i = 0; i < gridCount; i++) {
            var go = GameObject.Instantiate(originObj) as GameObject;
            go.transform.SetParentEx(gridContainer, Vector3.zero, Quaternion.identity, Vector3.one);
            var comp = go.GetComponent<UGCEditGrid>();
            go.name = StringUtil.StringBuild("Grid_", i.ToString());
            gridDict[i] = comp;
        }
    }
    private void GenerateStartPoint()
    {
        var originObj = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("UGCEditAttackStartPoint", false);
        var go = GameObject.Instantiate(originObj) as GameObject;
        go.transform.SetParentEx(gridContainer, Vector3.zero, Quaternion.identity, Vector3.one);
        // The start marker sits beside the grids under gridContainer.
        startPoint = go.AddMissingComponent<UGCEditGuide>();
        go.name = "AttackStartPoint";
    }
    private void GenerateHeroPortraitController()
    {
        var originObj = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("UGCEditHeroHeadPortraitCtrl", false);
        var go = GameObject.Instantiate(originObj) as GameObject;
        // Parented under this object rather than gridContainer.
        go.transform.SetParent(this.transform);
        this.heroPortraitController = go.AddMissingComponent<HeroPortraitCtrl>();
        go.name = "UGCEditHeroHeadPortraitCtrl";
    }

    /// <summary>
    /// Reuses the front pooled patch or instantiates a new one, and the result is active either
    /// way. A newly created patch is left unparented for the caller to place.
    /// </summary>
    public GameObject RequestUGCEditPathPatch()
    {
        GameObject pathPatch = null;
        if (pathPatchList.Count > 0) {
            pathPatch = pathPatchList[0];
            pathPatchList.RemoveAt(0);
        }
        else {
            var originObj = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab(StringUtil.StringBuild("UGCEditPathPatch"), false);
            pathPatch = GameObject.Instantiate(originObj) as GameObject;
        }
        pathPatch.SetActive(true);
        return pathPatch;
    }
    public void RecyclePathPatch(GameObject _patch)
    {
        // Patches are reparented here and hidden so RequestUGCEditPathPatch can hand them out
        // again.
        pathPatchList.Add(_patch);
        _patch.transform.SetParent(this.transform);
        _patch.SetActive(false);
    }


    /// <summary>
    /// Returns the single controller made in the first Init, which is null before then; it is not
    /// activated or moved here.
    /// </summary>
    public HeroPortraitCtrl RequestHeroHead()
    {
        return heroPortraitController;
    }
    public void RecycleHeroHead()
    {
        if (heroPortraitController != null) {
            heroPortraitController.transform.SetParent(this.transform);
            heroPortraitController.gameObject.SetActive(false);
        }
    }
}
