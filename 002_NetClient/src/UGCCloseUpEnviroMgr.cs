/*
 * Pans this object's own transform over X and Z from one-finger drags, where screen X maps to X
 * and screen Y maps to Z. A pinch moves the child camera's local Z between the zoom limits. Each
 * Update reads input, then eases position and zoom toward their targets with SmoothDamp. On
 * release the target is pulled back inside the drag bounds rather than snapped to view points.
 * Input is ignored during a CrossFadeExample transition, while inZoom is set, or while IsEditing
 * is true. LookAtCastle and ResetCamPosition set targets from outside, and the file also declares
 * the gesture mode enum used by both close-up managers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Gesture mode: None until a drag passes the tolerance or two fingers land, reset on release.
/// </summary>
public enum UGCMapCtrlType
{
    None,
    Move,//单指移动
    Scale,//双指缩放
}


public class UGCCloseUpEnviroMgr : SingletonMonoBehaviour<UGCCloseUpEnviroMgr> {


    #region 自定义参数

    //镜头拖拽范围限制
    public float cameraDragXMin = -5000f;
    /// <summary>
    /// These X and Z bounds are applied to destMovePos only on release, by BackToNearestBorder;
    /// during a drag the target can go past them.
    /// </summary>
    public float cameraDragXMax = -4990f;
    public float cameraDragZMin = 0f;
    public float cameraDragZMax = 10f;

    //最大/最小缩放限制
    public float maxZoomZ = -15f;
    public float minZoomZ = -76f;

    public float defaultZoomZ = -15.6f;

    //单指移动时,手指距离与移动距离的比例
    public float maxFingerLengthToMove = 0.1f;
    public float minFingerLengthToMove = 0.035f;

    //双指缩放时,手指距离与缩放距离的比例
    public float fingerLengthToZ = 0.1f;

    //移动时的平滑时间
    public float moveDamping = 0.2f;
    //缩放时的平滑时间
    public float zoomDamping = 0.3f;

    //单指操作容错最小像素
    public float moveStartTolerance = 10f;

    #endregion

    #region 变量声明

    //进行平滑缩放移动时的必要参数
    private float curMoveXVel;
    private float curMoveZVel;

    //单指移动的变量
    private Vector3 firstTouchPos;
    /// <summary>
    /// Cached eased position, with Y always 0, written to transform.localPosition; it is not reread
    /// from the transform, so ResetCamPosition updates it too.
    /// </summary>
    private Vector3 curMovePos;
    private Vector3 destMovePos;
    private Vector3 lastTouchPos;
    private Vector3 curTouchPos;
    private UGCMapCtrlType ugcMapCtrlType = UGCMapCtrlType.None;

    private bool isTouch = false;

    //相机缩放的变量
    private float curZoomZVel;
    /// <summary>
    /// Camera under CameraPivot/CameraZoom whose local Z is the zoom distance.
    /// </summary>
    private Transform ugcZoomTransform;
    private float curZoomZ;
    private float destZoomZ;

    private Action zoomFinishCallBack;

    //镜头是否正在动画缩放中
    private bool inZoom = false;
    //首次点击的两个点的位置
    private Vector2 firstTouchOne;
    private Vector2 firstTouchTwo;
    //上一次点击的两个点的位置
    private Vector2 lastTouchOne;
    private Vector2 lastTouchTwo;
    //当前点击的两个点的位置
    private Vector2 curTouchOne;
    private Vector2 curTouchTwo;
    //默认位置
    private Vector3 defaultPos;
    private GameObject mGoUGCCameraPivot;
    //正在编辑
    private bool isEditing = false;

    #endregion

    #region 属性
    public GameObject GoUGCCameraPivot
    {
        get
        {
            return mGoUGCCameraPivot;
        }
    }

    public bool IsEditing
    {
        get
        {
            return isEditing;
        }

        set
        {
            isEditing = value;
        }
    }
    #endregion

    #region 生命周期
    protected override void Awake()
    {
        base.Awake();
        mGoUGCCameraPivot = transform.Find("CameraPivot").gameObject;
        ugcZoomTransform = UGUITool.GetChildControl<Transform>(gameObject, "CameraPivot/CameraZoom/Main Camera");
        // Target, eased position and reset position all start at the placed position, so only zoom
        // moves until input or LookAtCastle.
        destMovePos = transform.localPosition;
        curMovePos = transform.localPosition;
        curZoomZ = ugcZoomTransform.localPosition.z;
        destZoomZ = defaultZoomZ;
        defaultPos = transform.localPosition;
    }

    private void Update()
    {
        OperationHandle();
        UpdateMove();
        UpdateZoom();
    }
    #endregion

    //开始移动到某位置
    public void LookAtCastle(Vector3 pos)
    {
        // UpdateMove eases only X and Z and pins Y to 0; this target is not clamped to the drag
        // bounds until the next release.
        destMovePos = pos;
        destZoomZ = defaultZoomZ;
    }

    //重置
    public void ResetCamPosition()
    {
        // Jumps at once: transform, cache and target all equal defaultPos, so UpdateMove stays
        // idle while zoom still eases back.
        transform.localPosition = defaultPos;
        curMovePos = defaultPos;
        destMovePos = defaultPos;

        destZoomZ = defaultZoomZ;
    }

    /// <summary>
    /// 更新位移
    /// </summary>
    private void UpdateMove()
    {
        if (Vector3.Distance(curMovePos, destMovePos) < 0.01f)
        {
            return;
        }

        float curMoveX = Mathf.SmoothDamp(curMovePos.x, destMovePos.x, ref curMoveXVel, moveDamping);
        // Each axis eases with its own velocity field; Y is forced to 0 whatever destMovePos.y
        // holds.
        float curMoveZ = Mathf.SmoothDamp(curMovePos.z, destMovePos.z, ref curMoveZVel, moveDamping);
        curMovePos = new Vector3(curMoveX, 0, curMoveZ);

        transform.localPosition = curMovePos;
    }

    /// <summary>
    /// 更新缩放
    /// </summary>
    private void UpdateZoom()
    {
        if (Mathf.Abs(this.curZoomZ - destZoomZ) < 0.01)
        {
            if (zoomFinishCallBack != null)
            {
                zoomFinishCallBack();
                // Runs once when the zoom settles, then is cleared.
                zoomFinishCallBack = null;
            }
            return;
        }
        float curZoomZ = Mathf.SmoothDamp(this.curZoomZ, destZoomZ, ref curZoomZVel, zoomDamping);
        this.curZoomZ = curZoomZ;


        ugcZoomTransform.localPosition = ugcZoomTransform.localPosition.SetZ(curZoomZ);
    }

    /// <summary>
    /// 操作处理
    /// </summary>
    private void OperationHandle()
    {
        //过渡进行中时禁止屏幕操作
        if (SingletonMonoBehaviour<CrossFadeExample>.Instance.InProgress)
        {
            return;
        }

        //动画播放时暂停操作
        if (inZoom)
        {
            return;
        }

        // While editing, release detection is skipped too, so isTouch keeps its value until
        // editing ends.
        if (isEditing)
        {
            return;
        }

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

    /// <summary>
    /// 按下操作
    /// </summary>
    private void DownHandle()
    {
        //如果是缩放
        if (Input.touchCount == 2)
        {
            // Exactly two touches zoom and exactly one pans; other counts do nothing.
            TwoFingerHandle();
        }
        //如果是移动
        if (Input.touchCount == 1)
        {
            OneFingerHandle();
        }
    }

    /// <summary>
    /// 单指处理
    /// </summary>
    private void OneFingerHandle()
    {
        if (ugcMapCtrlType == UGCMapCtrlType.Scale)
        {
            return;
        }
        // Screen Y maps to world Z, so the drag pans in both axes.
        curTouchPos = new Vector3(Input.mousePosition.x, 0, Input.mousePosition.y);

        if (lastTouchPos == Vector3.zero)
        {
            firstTouchPos = curTouchPos;
            lastTouchPos = curTouchPos;
            return;
        }

        //如果移动的位置超出了容错范围,则进入移动控制模式
        if (Vector3.Distance(curTouchPos, firstTouchPos) > moveStartTolerance && ugcMapCtrlType == UGCMapCtrlType.None)
        {
            ugcMapCtrlType = UGCMapCtrlType.Move;
        }

        switch (ugcMapCtrlType)
        {
            case UGCMapCtrlType.Move:

                // Same zoom-scaled factor as the camera manager: about 0.036 at the default zoom,
                // up to 0.1 when fully out.
                float lerpFactor = Mathf.Lerp(maxFingerLengthToMove, minFingerLengthToMove, (curZoomZ - minZoomZ) / (maxZoomZ - minZoomZ));
                // Moves opposite the finger; with no quick-flick handling here, the target simply
                // follows the accumulated drag.
                destMovePos -= (curTouchPos - lastTouchPos) * lerpFactor;

                lastTouchPos = curTouchPos;
                break;
        }
    }

    /// <summary>
    /// 双指处理
    /// </summary>
    private void TwoFingerHandle()
    {
        ugcMapCtrlType = UGCMapCtrlType.Scale;
        Touch touchOne = Input.touches[0];
        Touch touchTwo = Input.touches[1];
        curTouchOne = touchOne.position;
        curTouchTwo = touchTwo.position;

        //记录起始时的两指位置
        if (lastTouchOne == Vector2.zero)
        {

            firstTouchOne = curTouchOne;
            firstTouchTwo = curTouchTwo;

            lastTouchOne = curTouchOne;
            lastTouchTwo = curTouchTwo;
            return;
        }

        //缩放
        float lastLength = Vector2.Distance(lastTouchOne, lastTouchTwo);
        float curLength = Vector2.Distance(curTouchOne, curTouchTwo);
        // Spreading the fingers moves destZoomZ toward maxZoomZ, within the same clamps as the
        // camera manager.
        destZoomZ += (curLength - lastLength) * fingerLengthToZ;
        if (destZoomZ < minZoomZ)
        {
            destZoomZ = minZoomZ;
        }
        else if (destZoomZ > maxZoomZ)
        {
            destZoomZ = maxZoomZ;
        }

        lastTouchOne = curTouchOne;
        lastTouchTwo = curTouchTwo;
    }

    /// <summary>
    /// 松开操作
    /// </summary>
    private void ReleaseHandle()
    {
        ugcMapCtrlType = UGCMapCtrlType.None;
        lastTouchPos = Vector3.zero;
        // Release only pulls the target back inside the bounds, and UpdateMove then glides there.
        BackToNearestBorder();
        lastTouchPos = Vector3.zero;
        lastTouchOne = Vector2.zero;
        lastTouchTwo = Vector2.zero;
    }

    /// <summary>
    /// 回到最近的边界
    /// </summary>
    private void BackToNearestBorder()
    {
        // Each axis is clamped on its own; with the defaults, a target X of -4985 becomes -4990
        // and a Z of -3 becomes 0.
        if (destMovePos.x > cameraDragXMax)
        {
            destMovePos.x = cameraDragXMax;
        }
        else if (destMovePos.x < cameraDragXMin)
        {
            destMovePos.x = cameraDragXMin;
        }

        if (destMovePos.z > cameraDragZMax)
        {
            destMovePos.z = cameraDragZMax;
        }
        else if (destMovePos.z < cameraDragZMin)
        {
            destMovePos.z = cameraDragZMin;
        }
    }
}
