/*
 * Pans and zooms a camera rig from touch input by easing toward clamped target values. Each
 * LateUpdate first eases this object's local x and z toward destPosition and the zoom transform's
 * local z toward destZ with SmoothDamp, then reads input. One finger drags the pan target and two
 * fingers pinch the zoom target. The destPosition and destZ setters clamp to cameraArea and
 * zoomRange, so the input handlers only push targets. operationType latches for the whole press:
 * once it is Scale, one-finger input is ignored until release clears it and the zeroed last-touch
 * markers.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UGCTileCameraController : MonoBehaviour
{
    /// <summary>
    /// Gesture mode for the current press; the handlers set it and only ReleaseHandle clears it.
    /// </summary>
    public enum OperationType
    {
        None,
        Move,
        Scale
    }

    [System.Serializable]
    public struct CameraArea
    {
        /// <summary>
        /// Left and Right bound the pan target's x; Top and Bottom bound its z, not y.
        /// </summary>
        public float Left;
        public float Right;
        public float Top;
        public float Bottom;
    }

    [System.Serializable]
    public struct CameraZoomRange
    {
        public float MinZ;
        public float MaxZ;
    }

    [SerializeField]
    private Camera m_TileCamera;
    public Camera tileCamera { set { m_TileCamera = value; } get { return m_TileCamera; } }

    [SerializeField]
    private Camera m_TearDownCamera;
    public Camera tearDownCamera { get { return m_TearDownCamera; } }    

    public GrayscaleEffect m_PostEffectGrayScale;
    public GrayscaleEffect postEffectGrayScale { set { m_PostEffectGrayScale = value; } get { return m_PostEffectGrayScale; } }

    public Transform pivot;
    public Transform zoom;

    [SerializeField]
    private float m_SmoothTime = 0.2f;
    public float smoothTime { set { m_SmoothTime = value; } get { return m_SmoothTime; } }

    [SerializeField]
    private float m_Sensitiveness = 10;
    public float sensitiveness { set { m_Sensitiveness = value; } get { return m_Sensitiveness; } }

    [SerializeField]
    private CameraArea m_CameraArea;
    public CameraArea cameraArea { set { m_CameraArea = value; } get { return m_CameraArea; } }

    private float refVelocityMoveX;
    private float refVelocityMoveZ;
    private Vector3 currentPostion { get { return transform.localPosition; } set { transform.localPosition = value; } }

    [SerializeField]
    private Vector3 m_OriginalPosition;
    [SerializeField]
    private Vector3 m_DestPosition;
    public Vector3 destPosition
    {
        // y is forced to 0. For example, with Left -5 and Right 5, a value.x of 8 is stored as 5.
        set { m_DestPosition = new Vector3(Mathf.Clamp(value.x, cameraArea.Left, cameraArea.Right), 0, Mathf.Clamp(value.z, cameraArea.Bottom, cameraArea.Top)); }
        get { return m_DestPosition; }
    }

    [SerializeField]
    private float m_ScreenToZConversionRate = 0.5f;
    public float screenToZConversionRate
    {
        set { m_ScreenToZConversionRate = value; }
        get { return m_ScreenToZConversionRate; }
    }

    [SerializeField]
    private CameraZoomRange m_ZoomRange;
    public CameraZoomRange zoomRange { set { m_ZoomRange = value; } get { return m_ZoomRange; } }
    private float refVelocityZoomZ;
    private float currentZ { set { zoom.localPosition = Unity.SetZ(zoom.localPosition, value); } get { return zoom.localPosition.z; } }

    [SerializeField]
    private float m_OriginalZ;
    [SerializeField]
    private float m_DestZ;
    public float destZ
    {
        // Pinch deltas past the range are dropped rather than stored, so reversing a pinch at the
        // limit responds at once.
        set { m_DestZ = Mathf.Clamp(value, zoomRange.MinZ, zoomRange.MaxZ); }
        get { return m_DestZ; }
    }    

    // touch
    private Vector3 firstTouchPos;
    private Vector3 lastTouchPos;
    private Vector3 curTouchPos;

    private OperationType operationType;
    /// <summary>
    /// Remembers that input was held last frame, so ReleaseHandle runs once per release.
    /// </summary>
    private bool isTouch = false;

    private Vector2 lastTouchOne;
    private Vector2 lastTouchTwo;
    private Vector2 curTouchOne;
    private Vector2 curTouchTwo;

    private float moveDampingShadow;

    public void Reset()
    {
        postEffectGrayScale.enabled = false;
        destPosition = m_OriginalPosition;
        // Assigns currentZ first, so zoom snaps to m_OriginalZ with no easing, while position
        // still eases back.
        destZ = currentZ = m_OriginalZ;
    }

    private void Awake()
    {
        // A PhysicsRaycaster lets EventSystem pointer events hit 3D colliders seen through the
        // tile camera.
        UGUITool.AddMissingComponent<PhysicsRaycaster>(tileCamera);
        CameraManager.UGCCloseUpCamera = tileCamera;
        destPosition = m_OriginalPosition;
        destZ = currentZ = m_OriginalZ;
    }

    private void LateUpdate()
    {
        // Easing runs before input, so targets changed by this frame's input start moving on the
        // next frame.
        UpdateMove();
        UpdateZ();
        OperationHandle();
    }

    private void UpdateMove()
    {
        // Below 0.01 units, SmoothDamp stops being called, which ends the tiny residual motion.
        if (Vector3.Distance(currentPostion, destPosition) > 0.01)
        {
            // pos
            var posX = Mathf.SmoothDamp(currentPostion.x, destPosition.x, ref refVelocityMoveX, smoothTime);
            var posZ = Mathf.SmoothDamp(currentPostion.z, destPosition.z, ref refVelocityMoveZ, smoothTime);
            currentPostion = new Vector3(posX, currentPostion.y, posZ);
        }
    }

    private void UpdateZ()
    {
        if (Mathf.Abs(currentZ - destZ) > 0.01)
        {
            // pos
            var posZ = Mathf.SmoothDamp(currentZ, destZ, ref refVelocityZoomZ, smoothTime);
            currentZ = posZ;
        }
    }    

    private void OperationHandle()
    {
        if (Input.anyKey)
        {
            isTouch = true;
            DownHandle();
        }
        else if (isTouch)
        {
            isTouch = false;
            ReleaseHandle();
        }
    }

    private void DownHandle()
    {
        if (Input.touchCount == 2)
            TwoFingerHandle();
        if (Input.touchCount == 1)
            OneFingerHandle();
    }

    private void OneFingerHandle()
    {
        if (operationType == OperationType.Scale)
            return;
        // Screen y is stored in z, so screen deltas line up with the ground-plane axes.
        curTouchPos = new Vector3(Input.mousePosition.x, 0, Input.mousePosition.y);
        // A zero lastTouchPos marks a new press, so this frame only records the start point.
        if (lastTouchPos == Vector3.zero)
        {
            firstTouchPos = curTouchPos;
            lastTouchPos = curTouchPos;
            return;
        }

        // Panning starts only after the finger travels more than sensitiveness pixels from the
        // start point. With the default of 10, a 12-pixel drag starts Move.
        if (Vector3.Distance(curTouchPos, firstTouchPos) > sensitiveness && operationType == OperationType.None)
            operationType = OperationType.Move;

        switch (operationType)
        {
            case OperationType.Move:
                // touch move
                // we need to convert the z to y, because of the unity3d data
                Vector3 moveDelta = Unity.SetZ((curTouchPos - lastTouchPos), -(curTouchPos - lastTouchPos).z) * 0.03f;
                destPosition = destPosition - moveDelta;
                lastTouchPos = curTouchPos;

                break;
            default:
                break;
        }
    }

    private void TwoFingerHandle()
    {
        // While guiding, pinches are ignored and operationType is left unchanged.
        if (Singleton<GameGuideManager>.Instance.InGuiding)
        {
            return;
        }

        // Set on the first two-finger frame, which blocks one-finger panning until release.
        operationType = OperationType.Scale;
        Touch touchOne = Input.touches[0];
        Touch touchTwo = Input.touches[1];
        curTouchOne = touchOne.position;
        curTouchTwo = touchTwo.position;
        // A zero lastTouchOne marks the first pinch frame, which only records the finger
        // positions.
        if (lastTouchOne == Vector2.zero)
        {
            lastTouchOne = curTouchOne;
            lastTouchTwo = curTouchTwo;
            return;
        }

        float distanceLast = Vector2.Distance(lastTouchOne, lastTouchTwo);
        float distanceCur = Vector2.Distance(curTouchOne, curTouchTwo);

        // Spreading the fingers raises destZ. For example, a finger distance going from 200 to 240
        // at rate 0.5 adds 20.
        destZ = destZ + (distanceCur - distanceLast) * screenToZConversionRate;
        lastTouchOne = curTouchOne;
        lastTouchTwo = curTouchTwo;
    }

    private void ReleaseHandle()
    {
        //引导中不会自动还原
        if (Singleton<GameGuideManager>.Instance.InGuiding)
        {
            // Clearing the mode here makes the switch skip BackToBorder while guiding.
            operationType = OperationType.None;
        }

        switch (operationType)
        {
            case OperationType.None:
                break;
            default:
                BackToBorder();
                break;
        }

        operationType = OperationType.None;
        // The zeroed markers make the next press start fresh in both finger handlers.
        lastTouchPos = Vector3.zero;
        lastTouchOne = Vector2.zero;
        lastTouchTwo = Vector2.zero;
    }

    private void BackToBorder()
    {
    }
}
