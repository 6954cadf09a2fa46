/*
 * Marks the attack starting point on the edit ground and lets a press on it start path drawing.
 * Init binds it to the grid at biz.startingPointPathNode and subscribes to biz events, so the
 * marker re-finds that grid whenever path nodes change and shows its pointer only in the Path
 * state. Each frame it eases toward that grid's world position. Once no input is held, it ends
 * path drawing and re-enables raycasts on itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UGCEditGuide : MonoBehaviour, IPointerDownHandler
{
    [SerializeField]
    private GameObject pointer;

    private UGCEditGround m_Ground;
    public UGCEditGround ground
    {
        get{
            return m_Ground;
        }
        set{
            m_Ground = value;
        }
    }
    private UGCEditGrid startNode;
    private Vector3 currentPosition
    {
        get { return base.transform.position; }
        set { base.transform.position = value; }
    }
    private Vector3 destPosition
    {
        // With no start grid the target is the world origin, so the marker moves there.
        get { return startNode == null ? Vector3.zero : startNode.transform.position; }
    }

    private ScreenClickActionProcessor clickOtherProcessor;
    private UGCTileEditBiz biz;

    private Vector3 m_DestionPosition = Vector2.zero;
    private Vector3 refPosition = Vector3.zero;

    public void Init(UGCTileEditBiz _biz, UGCEditGround _ground)
    {
        this.biz = _biz;
        this.ground = _ground;
        // Snaps straight to the grid so the first frames do not animate in from elsewhere; if the
        // lookup fails, startNode is null.
        if (ground.TryGetGrid(biz.startingPointPathNode, out this.startNode)) {
            currentPosition = destPosition;
        }
        OnEditStateChange();

        // Removing each handler before adding it keeps one subscription per handler when Init runs
        // more than once.
        biz.AddPathNodeEvent -= OnPathNodeUpdate;
        biz.AddPathNodeEvent += OnPathNodeUpdate;
        biz.RemovePathNodeEvent -= OnPathNodeUpdate;
        biz.RemovePathNodeEvent += OnPathNodeUpdate;
        biz.EditStateChangeEvent -= OnEditStateChange;
        biz.EditStateChangeEvent += OnEditStateChange;
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
        // Presses start path drawing only when biz.functionType is All; the interaction report
        // above is sent regardless.
        if (biz.functionType != UGCTileEditBiz.FunctionType.All) {
            return;
        }
        Vector2 localPoint;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(base.transform as RectTransform, eventData.pressPosition, eventData.pressEventCamera, out localPoint)) {
            int errorId = 0;
            biz.TrySelectTile(UGCTile.Zero, out errorId);
            // Sets the Path state and drawPathNode together; UGCEditGround stops panning while
            // either holds.
            this.biz.state = UGCTileEditBiz.State.Path;
            this.biz.drawPathNode = true;
            UGUITool.IgnoreRaycast(this.gameObject);
        }
    }

	void LateUpdate()
	{
		if (Vector3.Distance(currentPosition, destPosition) > 0.01f)
		{
			// A 0.02 s smoothing time makes the marker follow its grid almost at once.
			var pos = Vector3.SmoothDamp(currentPosition, destPosition, ref refPosition, 0.02f);
			this.currentPosition = pos;
		}
        // While no key or mouse button is held, each frame ends path drawing and re-enables
        // raycasts.
        if (Input.anyKey) {

        }
        else {
            if (biz.drawPathNode) {
                biz.drawPathNode = false;
            }
            UGUITool.AcceptRaycast(this.gameObject);
        }
	}
    void Awake()
    {
        // Registers OnCickOther, which returns the Path state to None.
        clickOtherProcessor = this.AddMissingComponent<ScreenClickActionProcessor>();
        clickOtherProcessor.SetCallBack(OnCickOther);
    }
    private void OnPathNodeUpdate(int _index)
    {
        // Re-reads the start grid from biz on every node add or remove event.
        ground.TryGetGrid(this.biz.startingPointPathNode, out this.startNode);
    }
    private void OnEditStateChange()
    {
        pointer.SetActive(biz.state == UGCTileEditBiz.State.Path);
    }
    private void OnCickOther()
    {
        if (biz.state == UGCTileEditBiz.State.Path) biz.state = UGCTileEditBiz.State.None;
    }
}
