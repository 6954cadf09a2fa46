/*
 * Pans and zooms a world-map camera rig: pivot's local x/z is the pan position, clamped to
 * cameraArea, and zoom's local z is the height, clamped to zoomRange. Each LateUpdate eases pivot
 * toward destPosition and zoom toward destZ with SmoothDamp, then reads input if touch is accepted
 * and no automatic move is running. A one-finger drag raycasts the pointer onto the Water layer
 * and offsets the target by the ground distance dragged, and a release can throw the camera
 * further. A two-finger pinch changes destZ and stores it in DungeonMgr. SetCameraPosition jumps
 * or glides to a point with an optional callback on arrival, and PlayCameraAnim plays a named clip
 * on pivot.
 */
using AR;
using UnityEngine;
using System;
using UnityEngine.EventSystems;

public class WorldCameraController : MonoBehaviour
{
    #region public
    public float smoothTime
    {
        get { return m_SmoothTime; }
        set { m_SmoothTime = value; }
    }
    public float sensitiveness
    {
        get { return m_Sensitiveness; }
        set { m_Sensitiveness = value; }
    }
    public CameraArea cameraArea
    {
        get { return m_CameraArea; }
        set { m_CameraArea = value; }
    }
    public float screenToZConversionRate
    {
        get { return m_ScreenToZConversionRate; }
        set { m_ScreenToZConversionRate = value; }
    }
    public CameraZoomRange zoomRange
    {
        get { return m_ZoomRange; }
        set { m_ZoomRange = value; }
    }
    /// <summary>
    /// Disabled in Awake when assigned.
    /// </summary>
    public Blur blur;
    #endregion

    #region private

    [System.NonSerialized]
    public bool isAcceptTouch = true;
    [SerializeField]
    private float m_SmoothTime = 0.2f;
    [SerializeField]
    private float m_Sensitiveness = 10f;
    [SerializeField]
    private float m_ScreenToZConversionRate = 0.5f;
    private float baseZ = -150f;
    /// <summary>
    /// Maximum length of the raycast in GetScreenToWorldPoint.
    /// </summary>
    private int rayDistance = 2000;
    private float moveDistance = 7.5f; //滑动时移动的距离倍数                                 

    [SerializeField]
    private CameraArea m_CameraArea; //镜头移动区域
    [SerializeField]
    private Vector3 m_DestPosition;
    /// <summary>
    /// Static, and reset to false on each press. It turns true once a one-finger drag's current
    /// ground hit is more than 1.5 units from the starting hit.
    /// </summary>
    public static bool isMove;
    private Vector3 startPosition;//滑动开始时的位置
    private Vector3 endPosition;  //结束时的位置
    /// <summary>
    /// Velocity state that SmoothDamp carries between frames for panning; refVelocityZoomZ does the
    /// same for height.
    /// </summary>
    private Vector3 refVelocity;

    private float lastTime;
    private float curTime;
    /// <summary>
    /// These times are swapped into smoothTime. The very short one is used while a finger is down
    /// so the camera tracks the drag. The longer ones are used for a throw after release and for
    /// automatic moves. Zoom easing shares the same smoothTime.
    /// </summary>
    private float velocitySmoothTime = 0.01f;
    private float DraggingSmoothTime = 0.15f;
    private float AutoMoveSmoothTime = 0.15f;
    [SerializeField]
    private CameraZoomRange m_ZoomRange;

    private float refVelocityZoomZ;

    [SerializeField]
    private float m_DestZ;
    private Vector3 originalPosition; //玩家进入世界地图时的摄像机位置
    private float originalZoomZ; //玩家进入世界地图时的摄像机Zoom位置

    public Transform pivot;
    public Transform zoom;

    public Camera m_Camera;

    /// <summary>
    /// Sets both current and target height to originalZoomZ, which Awake takes from
    /// zoomRange.InitializationZ, so UpdateZ has nothing left to ease.
    /// </summary>
    public void ResetZ()
    {
        float z = originalZoomZ;
        currentZ = z;
        destZ = z;
    }

    public enum OperationType
    {
        None,
        Move,
        Scale
    }
    [System.Serializable]
    public struct CameraArea
    {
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
        public float InitializationZ;
    }
    #endregion

    //相机的世界坐标
    private Vector3 currentPostion
    {
        get { return pivot.localPosition; }
        // Every write goes through this clamp and forces y to 0; e.g. with Left -50 and Right 50,
        // writing x = 80 stores 50.
        set { pivot.localPosition = new Vector3(Mathf.Clamp(value.x, cameraArea.Left, cameraArea.Right), 0, Mathf.Clamp(value.z, cameraArea.Bottom, cameraArea.Top)); }
    }
    private Vector3 destPosition
    {
        get { return m_DestPosition; }
        // The target is clamped the same way, so a throw past the border stops at the edge instead
        // of easing beyond it.
        set { m_DestPosition = new Vector3(Mathf.Clamp(value.x, cameraArea.Left, cameraArea.Right), 0, Mathf.Clamp(value.z, cameraArea.Bottom, cameraArea.Top)); }
    }


    //相机的高度
    private float currentZ { get { return zoom.localPosition.z; } set { zoom.localPosition = zoom.localPosition.SetZ(value); } }

    public float destZ
    {
        get { return m_DestZ; }
        // Only the target is clamped. A height written straight to currentZ outside the range, as
        // Awake can do with a saved zoom, is eased back inside by UpdateZ.
        set { m_DestZ = Mathf.Clamp(value, zoomRange.MinZ, zoomRange.MaxZ); }
    }

    //操作方式
    private OperationType operationType;
    private bool isTouch;
    private bool isAuto;
    private Vector2 lastTouchOne;
    private Vector2 lastTouchTwo;
    private Vector2 curTouchOne;
    private Vector2 curTouchTwo;

    private float moveDampingShadow;
    /// <summary>
    /// One-shot callback, run and cleared by UpdateMove once the pivot settles on its target.
    /// </summary>
    private System.Action cameraFollowEndEvent;

    private int m_Layer;

    private void Awake()
    {
        ChapterModel model = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        WorldMapModel WorldModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
        // While firstEnter is true, LateUpdate does nothing; it stays that way until
        // SetFirstEnter(false) is called.
        firstEnter = CreateRoleStage.LastStageIsCreatRoleStage;

        // A zero saved position leaves pivot and destPosition as the scene placed them.
        if (Singleton<DungeonMgr>.Instance.curPosition != Vector3.zero)
        {
            originalPosition = Singleton<DungeonMgr>.Instance.curPosition;
            currentPostion = originalPosition;
            destPosition = originalPosition;
        }

        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;

        if (Singleton<DungeonMgr>.Instance.curZoom != 0)
        {
            originalZoomZ = zoomRange.InitializationZ;
            float z = Singleton<DungeonMgr>.Instance.curZoom;
            currentZ = z;
            destZ = z;
        }
        else
        {
            originalZoomZ = zoomRange.InitializationZ;
            float z = originalZoomZ;
            currentZ = z;
            destZ = z;
        }

        // Falls back to a Camera on the zoom transform and makes sure it has a PhysicsRaycaster.
        if (m_Camera == null)
        {
            m_Camera = zoom.GetComponent<Camera>();
        }
        if (m_Camera != null)
        {
            UGUITool.AddMissingComponent<PhysicsRaycaster>(m_Camera);
        }

        if (blur)
        {
            blur.enabled = false;
        }

        m_Layer = LayerMask.NameToLayer("Water");
        // Converts the layer index into a bitmask, so Physics.Raycast only hits colliders on the
        // Water layer.
        m_Layer = 1 << m_Layer;
    }

    public void SetFirstEnter(bool isFrist)
    {
        firstEnter = isFrist;
    }

    bool firstEnter = false;
    private void LateUpdate()
    {
        //如果是在战斗界面，则不处理
        if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.Battle || firstEnter)
        {
            return;
        }


        //更新摄像机世界坐标,高度
        UpdateMove();
        // Easing runs before input handling, so a target set by this frame's touch starts to take
        // effect on the next frame.
        UpdateZ();

        if (isAcceptTouch && isAuto == false)
        {
            OperationHandle();
        }
    }

    //平滑过渡到当前位置
    private void UpdateMove()
    {
        // Within 0.001 units the move counts as done. This branch runs every frame while settled.
        // It saves the position to DungeonMgr only when it differs, fires the follow callback just
        // once, and ends automatic mode so input is read again.
        if (Vector3.Distance(currentPostion, destPosition) > 0.001f)
        {
            Vector3 smoothed = Vector3.SmoothDamp(currentPostion, destPosition, ref refVelocity, smoothTime);
            currentPostion = new Vector3(smoothed.x, 0, smoothed.z);
        }
        else
        {
            if (Singleton<DungeonMgr>.Instance.curPosition != currentPostion)
            {
                Singleton<DungeonMgr>.Instance.curPosition = currentPostion;
            }

            if (cameraFollowEndEvent != null)
            {
                cameraFollowEndEvent();
                cameraFollowEndEvent = null;
            }

            isAuto = false;            
        }
    }

    //渐入渐出的过渡
    private void UpdateZ()
    {
        // Stops easing within 0.01 so SmoothDamp is not called forever on tiny differences.
        if (Mathf.Abs(currentZ - destZ) > 0.01f)
        {
            currentZ = Mathf.SmoothDamp(currentZ, destZ, ref refVelocityZoomZ, smoothTime);
        }
    }

    //操作处理
    void OperationHandle()
    {
        // The press frame and held frames both go to DownHandle. A release only matters if a drag
        // or pinch set isTouch.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
        {
            DownHandle();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (isTouch)
            {
                isTouch = false;
                ReleaseHandle();
            }
        }
    }

    //点击处理
    void DownHandle()
    {
        //双指
        if (Input.touchCount == 2)
        {
            TwoFingerHandle();
        }
        //单指
        if (Input.touchCount == 1)
        {
            OneFingerHandle();
        }

    }

    void OneFingerHandle()
    {
        // After a pinch, operationType stays Scale until release, so lifting one finger mid-pinch
        // does not start a drag.
        if (operationType == OperationType.Scale)//缩放时不做拖动处理
        {
            return;
        }

        // On the press frame, records the start ground point and time and switches to the fast
        // smoothTime.
        if (Input.GetMouseButtonDown(0))
        {
            GetScreenToWorldPoint(out startPosition);
            lastTime = Time.time;
            smoothTime = velocitySmoothTime;
            isTouch = true;

            isMove = false;
        }


        if (isTouch && Input.GetMouseButton(0))
        {
            if (GetScreenToWorldPoint(out endPosition))
            {
                // The target is the current pivot plus the ground offset from the current hit back
                // to the start hit. E.g. a start hit at (10,0,10) and a current hit at (12,0,10)
                // give (-2,0,0), so the target is 2 units left of the pivot. A missed raycast
                // leaves the target unchanged.
                destPosition = new Vector3((startPosition - endPosition).x, 0, (startPosition - endPosition).z) + currentPostion;
                if (Vector3.Distance(startPosition, endPosition) > 1.5f)
                {
                    isMove = true;
                }
            }
            isAuto = false;
        }
    }

    /// <summary>
    /// Casts from m_Camera through Input.mousePosition; on a miss it returns false and outputs a
    /// zero vector.
    /// </summary>
    bool GetScreenToWorldPoint(out Vector3 _point)
    {
        RaycastHit hit;
        Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit, rayDistance, m_Layer))
        {
            _point = hit.point;
            return true;
        }
        else
        {
            _point = Vector3.zero;
            return false;
        }
    }

    void TwoFingerHandle()
    {
        //引导中屏蔽双指触屏操作
        if (Singleton<GameGuideManager>.Instance.InGuiding)
        {
            return;
        }

        operationType = OperationType.Scale;
        Touch touchOne = Input.touches[0];
        Touch touchTwo = Input.touches[1];

        curTouchOne = touchOne.position;
        curTouchTwo = touchTwo.position;


        // A zero lastTouchOne marks the first pinch frame: it only stores positions, so spacing
        // changes are measured from the next frame on. ReleaseHandle zeroes it again.
        if (lastTouchOne == Vector2.zero)
        {
            lastTouchOne = curTouchOne;
            lastTouchTwo = curTouchTwo;
        }
        else
        {

            float lastDistance = Vector2.Distance(lastTouchOne, lastTouchTwo);
            float curDistance = Vector2.Distance(curTouchOne, curTouchTwo);
           
			// E.g. fingers moving from 200 to 260 pixels apart with a rate of 0.5 raise destZ by
			// 30, which the destZ setter then clamps to zoomRange.
			destZ += (curDistance - lastDistance) * screenToZConversionRate;
           
			//缓存Z用于模式切换后保持镜头的高度
            Singleton<DungeonMgr>.Instance.curZoom = destZ;

            lastTouchOne = curTouchOne;
            lastTouchTwo = curTouchTwo;

            // Setting isTouch makes the release go through ReleaseHandle, which clears the pinch
            // state.
            isTouch = true;
        }
    }

    void ReleaseHandle()
    {

        operationType = OperationType.None;

        //引导中屏蔽滑动引起的效果
        if (Singleton<GameGuideManager>.Instance.InGuiding)
        {
            return;
        }

        //如果速度大于设定值
        if (Input.GetMouseButtonUp(0) && isDragging())
        {
            destPosition = new Vector3((startPosition - endPosition).x * moveDistance, 0, (startPosition - endPosition).z * moveDistance) + currentPostion;
            smoothTime = DraggingSmoothTime;
        }

        operationType = OperationType.None;
        lastTouchOne = Vector2.zero;
        lastTouchTwo = Vector2.zero;
    }
    bool isDragging()
    {
        curTime = Time.time - lastTime;
        return curTime > 0.05f;
    }

    /// <summary>
    /// With _isAuto, the camera glides using AutoMoveSmoothTime and input is ignored until
    /// UpdateMove sees arrival. Otherwise it jumps, and any callback fires on the next settled
    /// UpdateMove. Either way a pending callback is replaced without being run.
    /// </summary>
    public void SetCameraPosition(Vector3 position, bool _isAuto = false, System.Action _Event = null)
    {
        if (_isAuto)
        {
            destPosition = position;
            smoothTime = AutoMoveSmoothTime;
        }
        else
        {
            Vector3 currentPos = position;
            currentPostion = currentPos;
            destPosition = currentPos;
        }

        isTouch = false;
        isAuto = _isAuto;
        this.cameraFollowEndEvent = _Event;
    }

    public void PlayCameraAnim(string _animName, Action _event = null)
    {
        // Adds the Animation and WorldCameraEvent components to pivot if they are missing, so
        // repeated calls reuse them.
        Animation anim = pivot.AddMissingComponent<Animation>();

        WorldCameraEvent cameraEvent = pivot.AddMissingComponent<WorldCameraEvent>();
        cameraEvent.cameraEvent = _event;

        AnimationClip clip = Resources.Load(string.Format("Camera/Animations/{0}", _animName)) as AnimationClip;

        // A missing clip ends at once through OnAnimEnd, so the caller's callback still runs.
        if (null == clip)
        {
            CatDebugger.LogWarning(string.Format("no found animation clip name is -> {0}", _animName));
            cameraEvent.OnAnimEnd();
            return;
        }

        // The clip is registered under _animName only the first time, then played by that name.
        if (null == anim.GetClip(_animName))
        {
            anim.AddClip(clip, _animName);
        }

        anim.Play(_animName);
    }

    public void RemoveCameraAnim()
    {
        // Looks for the Animation on this GameObject and destroys it, logging a warning if there
        // is none.
        Animation anim = gameObject.GetComponent<Animation>();

        if (null == anim)
        {
            CatDebugger.LogWarning("no found animation");
            return;
        }

        GameObject.Destroy(anim);
    }

    void BackToBorder()
    {
    }
}

/// <summary>
/// Holds a one-shot callback: OnAnimEnd invokes it and then clears it, so later calls do nothing
/// until a new callback is assigned.
/// </summary>
public class WorldCameraEvent : MonoBehaviour
{
    public System.Action cameraEvent;

    public void OnAnimEnd()
    {
        if (cameraEvent != null)
        {
            cameraEvent();

            cameraEvent = null;
        }
    }
}
