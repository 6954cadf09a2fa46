/*
 * Drives a close-up camera from touch input by moving the zoom transform. A one-finger drag pans
 * it along X, a fast flick steps to the neighbouring view point, and a pinch changes its local Z.
 * Each Update first turns input into targets (destMovePos, destZoomZ), then eases position and
 * zoom toward them with SmoothDamp. View points come from the current terrain's scene data as
 * three parallel coordinate lists. On release the camera either snaps to the nearest point or
 * steps to a neighbour. MoveToNextViewPoint and MoveToLastViewPoint step the same way when called
 * directly, and each step or snap reports whether it landed on the first or last point through the
 * registered callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UGCCloseUpCameraMgr : SingletonMonoBehaviour<UGCCloseUpCameraMgr> {

    #region 组件

    //灰度后处理
    public GrayscaleEffect PostEffectGrayscale;

    #endregion

    #region 自定义参数

    //镜头拖拽范围限制
    public float cameraDragXMin = -5000f;
    /// <summary>
    /// UpdateMove clamps the eased X between cameraDragXMin and this value, a 10-unit band with the
    /// defaults.
    /// </summary>
    public float cameraDragXMax = -4990f;
    public float cameraDragZMin = 0f;
    public float cameraDragZMax = 10f;

    //最大/最小缩放限制
    public float maxZoomZ = -15f;
    /// <summary>
    /// TwoFingerHandle clamps destZoomZ into [minZoomZ, maxZoomZ]; minZoomZ is the farther, more
    /// negative end, where the drag factor is largest.
    /// </summary>
    public float minZoomZ = -76f;

    //_第三人称相机锚点
    public Transform poivt;
    //_第三人称相机
    public Transform zoom;

    public float defaultZoomZ = -15.6f;

    //单指移动时,手指距离与移动距离的比例
    public float maxFingerLengthToMove = 0.1f;
    /// <summary>
    /// OneFingerHandle interpolates between the two: maxFingerLengthToMove at minZoomZ,
    /// minFingerLengthToMove at maxZoomZ.
    /// </summary>
    public float minFingerLengthToMove = 0.035f;

    //双指缩放时,手指距离与缩放距离的比例
    public float fingerLengthToZ = 0.1f;

    //移动时的平滑时间
    public float moveDamping = 0.2f;
    //缩放时的平滑时间
    public float zoomDamping = 0.3f;

    //单指操作容错最小像素
    public float moveStartTolerance = 10f;

    /// <summary>
    /// A flick counts as fast when one frame's horizontal finger delta exceeds this fraction of
    /// screen width, scaled by 30 / targetFrameRate.
    /// </summary>
    public float quickSlideSensitivity = 0.02f;

    #endregion

    #region 变量声明

    //进行平滑缩放移动时的必要参数
    private float curMoveXVel;
    private float curMoveZVel;
    private float smoothTime = 0.4f;

    //单指移动的变量
    private Vector3 firstTouchPos;
    private Vector3 lastTouchPos;
    private Vector3 curTouchPos;
    /// <summary>
    /// Stays None until a drag passes moveStartTolerance (Move) or two fingers land (Scale), and
    /// returns to None on release; once Scale, one-finger input is ignored until all fingers lift.
    /// </summary>
    private UGCMapCtrlType ugcMapCtrlType = UGCMapCtrlType.None;

    /// <summary>
    /// Remembers that input was held last frame, so ReleaseHandle runs exactly once on the first
    /// frame with nothing held.
    /// </summary>
    private bool isTouch = false;

    //相机缩放的变量
    private float curZoomZVel;
    /// <summary>
    /// Eased zoom kept apart from the transform; UpdateZoom compares it with destZoomZ and copies
    /// it into zoom's local Z.
    /// </summary>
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

    //_私有的挪动变量
    private Vector3 destMovePos;
    /// <summary>
    /// Rereads the transform each time, so direct writes to zoom, as in ResetState, are seen at
    /// once.
    /// </summary>
    private Vector3 curMovePos { get { return zoom.localPosition; } }
    //平滑移动时的速度
    private Vector3 refMovePos;
    //当前点位下标
    private int cameraPointIndex = 0;
    //Action<是否是第1个点位置, 是否是最后点位置>
    private Action<bool, bool> cameraMoveCallBack = null;

    //快速滑动的方向
    private bool leftMoveStrong;
    /// <summary>
    /// Both flags are overwritten on every Move-mode frame from that frame's delta, so pausing
    /// before lifting clears them.
    /// </summary>
    private bool rightMoveStrong;
    //松手时是否对齐到最近的点位置
    private bool allowMoveToNearest = true;

    /// <summary>
    /// When false, OperationHandle skips input and release detection; easing continues, and a touch
    /// held at that moment is released only after input is re-enabled.
    /// </summary>
    private bool isAcceptInput = true;
    #endregion

    #region 主要方法

    public bool IsAcceptInput {
        get { return isAcceptInput; }
        set { isAcceptInput = value; }
    }

    //重置相机位置
    public void ResetState() {
        // The index is reset before the view-point check, so it returns to 0 even when no points
        // are configured.
        cameraPointIndex = 0;
        PostEffectGrayscale.enabled = false;
        isAcceptInput = true;
        cameraMoveCallBack = null;
        CastleTerrain castleTerrain = Singleton<UGCCastleEditMgr>.Instance.GetCurTerrain();
        RefUGCSceneData cameraData = castleTerrain.sceneData;
        // Only indices present in all three lists count; lengths 4, 3 and 5 give 3 points.
        int _point = Mathf.Min(cameraData.ViewPointX.Count, cameraData.ViewPointY.Count, cameraData.ViewPointZ.Count);
        if (_point <= 0) {
            CatDebugger.Log("请配置相机位置!");
            return;
        }
        var _x = cameraData.ViewPointX[cameraPointIndex];
        var _y = cameraData.ViewPointY[cameraPointIndex];
        var _z = cameraData.ViewPointZ[cameraPointIndex];
        var _moveTarget = new Vector3(_x, _y, _z);
        // Transform and target are written together, so UpdateMove finds no gap and the camera
        // jumps instead of easing; this is also the one place a view point's Z reaches the
        // transform directly.
        zoom.localPosition = destMovePos = _moveTarget;

        destZoomZ = defaultZoomZ;

    }
    //注册镜头移动的回调
    public void RegCameraMoveCallBack(Action<bool, bool> _callBack) {
        cameraMoveCallBack = _callBack;
    }
    //取消镜头移动的回调
    public void UnRegCameraMoveCallBack() {
        cameraMoveCallBack = null;
    }

    //流程性调用的对镜头移动方式
    public void MoveToNextViewPoint() {
        // Keeps the next ReleaseHandle from snapping to the nearest point, which would measure
        // from the not-yet-moved camera and undo this step.
        allowMoveToNearest = false;
        CastleTerrain castleTerrain = Singleton<UGCCastleEditMgr>.Instance.GetCurTerrain();
        RefUGCSceneData cameraData = castleTerrain.sceneData;
        int _point = Mathf.Min(cameraData.ViewPointX.Count, cameraData.ViewPointY.Count, cameraData.ViewPointZ.Count);
        if (_point <= 0) {
            CatDebugger.Log("请配置相机位置!");
            return;
        }
        cameraPointIndex++;
        // At the last point the increment is clamped back, so the same point is retargeted and the
        // callback still fires; with 3 points, index 2 becomes 3 and then 2.
        cameraPointIndex = Mathf.Clamp(cameraPointIndex, 0, _point - 1);
        var _x = cameraData.ViewPointX[cameraPointIndex];
        var _y = cameraData.ViewPointY[cameraPointIndex];
        var _z = cameraData.ViewPointZ[cameraPointIndex];
        var _moveTarget = new Vector3(_x, _y, _z);
        destMovePos = _moveTarget;
        destZoomZ = defaultZoomZ;

        var atLastPoint = cameraPointIndex >= _point - 1;
        var atFirstPoint = cameraPointIndex <= 0;
        if (cameraMoveCallBack != null) {
            // Arguments are (atFirstPoint, atLastPoint); with a single view point both are true.
            cameraMoveCallBack.Invoke(atFirstPoint, atLastPoint);
        }
    }
    //流程性调用的对镜头移动方式
    public void MoveToLastViewPoint() {
        allowMoveToNearest = false;
        CastleTerrain castleTerrain = Singleton<UGCCastleEditMgr>.Instance.GetCurTerrain();
        RefUGCSceneData cameraData = castleTerrain.sceneData;
        int _point = Mathf.Min(cameraData.ViewPointX.Count, cameraData.ViewPointY.Count, cameraData.ViewPointZ.Count);
        if (_point <= 0) {
            CatDebugger.Log("请配置相机位置!");
            return;
        }
        cameraPointIndex--;
        // Mirror of MoveToNextViewPoint: at index 0 the decrement is clamped back to 0.
        cameraPointIndex = Mathf.Clamp(cameraPointIndex, 0, _point - 1);
        var _x = cameraData.ViewPointX[cameraPointIndex];
        var _y = cameraData.ViewPointY[cameraPointIndex];
        var _z = cameraData.ViewPointZ[cameraPointIndex];
        var _moveTarget = new Vector3(_x, _y, _z);
        destMovePos = _moveTarget;
        destZoomZ = defaultZoomZ;

        var atLastPoint = cameraPointIndex >= _point - 1;
        var atFirstPoint = cameraPointIndex <= 0;
        if (cameraMoveCallBack != null) {
            cameraMoveCallBack.Invoke(atFirstPoint, atLastPoint);
        }
    }

    //进入背景置灰模式
    public void EnterBgGrayMode() {
        PostEffectGrayscale.enabled = true;
    }
    //退出背景置灰模式
    public void ExitBgGrayMode() {
        PostEffectGrayscale.enabled = false;
    }
    #endregion

    #region 生命周期
    protected override void Awake() {
        base.Awake();
        // Puts this manager's root at the world origin; all camera motion then happens on zoom's
        // local position.
        transform.position = Vector3.zero;
        // Seeding from the transform makes the first UpdateZoom ease from zoom's starting Z to
        // defaultZoomZ.
        curZoomZ = zoom.localPosition.z;
        destZoomZ = defaultZoomZ;
    }

    private void Update() {
        // Input runs first, so targets set this frame are already eased toward in the same frame.
        OperationHandle();
        UpdateMove();
        UpdateZoom();
    }
    #endregion

    /// <summary>
    /// 更新位移
    /// </summary>
    private void UpdateMove() {
        // Stops easing within 0.01 units so SmoothDamp is not called forever on tiny remainders.
        // Z is left to UpdateZoom, so only X and Y are eased toward the target here.
        Vector3 moveTarget = destMovePos.SetZ(curMovePos.z);
        // Only the eased result is clamped to the X range, not destMovePos, and refMovePos carries
        // SmoothDamp's velocity between frames.
        if (Vector3.Distance(curMovePos, moveTarget) < 0.01f) {
            return;
        }

        //计算三维的移动矢量
        Vector3 v = Vector3.SmoothDamp(curMovePos, moveTarget, ref refMovePos, moveDamping);
        //然后再限制X轴范围
        v = new Vector3(Mathf.Clamp(v.x, cameraDragXMin, cameraDragXMax), v.y, v.z);
        //变成最终的移动目标
        zoom.localPosition = v;
    }

    /// <summary>
    /// 更新缩放
    /// </summary>
    private void UpdateZoom() {
        //---ZOOM镜头----平滑变化--
        if (Mathf.Abs(this.curZoomZ - destZoomZ) < 0.01) {
            //执行完缩放回调事件
            if (zoomFinishCallBack != null) {
                zoomFinishCallBack();
                // Cleared after one call, so a later settle does not run it again.
                zoomFinishCallBack = null;
            }
            return;
        }
        float curZoomZ = Mathf.SmoothDamp(this.curZoomZ, destZoomZ, ref curZoomZVel, zoomDamping);
        this.curZoomZ = curZoomZ;
        // Only Z is written, keeping the X and Y that UpdateMove set this frame.
        zoom.localPosition = zoom.localPosition.SetZ(curZoomZ);
    }

    /// <summary>
    /// 操作处理
    /// </summary>
    private void OperationHandle() {
        if (!isAcceptInput) {
            return;
        }

        if (inZoom) {
            return;
        }
        // Holding runs DownHandle every frame; the first frame with nothing held runs
        // ReleaseHandle once.
        if (Input.anyKey) {
            isTouch = true;
            DownHandle();
        } else if (isTouch) {
            isTouch = false;
            ReleaseHandle();
        }
    }

    /// <summary>
    /// 按下操作
    /// </summary>
    private void DownHandle() {
        //如果是缩放
        if (Input.touchCount == 2) {
            // Exactly two touches zoom and exactly one pans; zero touches (a held mouse button or
            // key) or three or more reach neither handler.
            TwoFingerHandle();
        }
        //如果是移动
        if (Input.touchCount == 1) {
            OneFingerHandle();
        }
    }

    /// <summary>
    /// 单指处理
    /// </summary>
    private void OneFingerHandle() {
        // After a pinch, one finger may stay down; this keeps it from being read as a drag until
        // release.
        if (ugcMapCtrlType == UGCMapCtrlType.Scale) {
            return;
        }
        // Only screen X is kept, so vertical finger motion never moves this camera.
        curTouchPos = new Vector3(Input.mousePosition.x, 0, 0);

        // Vector3.zero marks that no sample has been taken since release; the first frame only
        // records the start.
        if (lastTouchPos == Vector3.zero) {
            firstTouchPos = curTouchPos;
            lastTouchPos = curTouchPos;
            return;
        }

        //如果移动的位置超出了容错范围,则进入移动控制模式
        if (Vector3.Distance(curTouchPos, firstTouchPos) > moveStartTolerance && ugcMapCtrlType == UGCMapCtrlType.None) {
            ugcMapCtrlType = UGCMapCtrlType.Move;
        }

        switch (ugcMapCtrlType) {
            case UGCMapCtrlType.Move:

                // Factor t is the zoom's position from minZoomZ (0) to maxZoomZ (1); at the
                // default -15.6, t ≈ 0.99, giving about 0.1 - 0.065 × 0.99 ≈ 0.036.
                float lerpFactor = Mathf.Lerp(maxFingerLengthToMove, minFingerLengthToMove, (curZoomZ - minZoomZ) / (maxZoomZ - minZoomZ));
                // The target moves opposite the finger: a 100 px rightward drag at that factor
                // shifts destMovePos.x by about -3.6.
                destMovePos -= (curTouchPos  - lastTouchPos) * lerpFactor;

                // At targetFrameRate 30 the threshold is 0.02 of screen width per frame, so on a
                // 1000 px screen more than 20 px per frame is a strong flick; at 60 it halves.
                if ((curTouchPos.x - lastTouchPos.x) / Screen.width > quickSlideSensitivity * 30 / Application.targetFrameRate) {
                    rightMoveStrong = true;
                    leftMoveStrong = false;
                } else if ((curTouchPos.x - lastTouchPos.x) / Screen.width < -quickSlideSensitivity * 30 / Application.targetFrameRate) {
                    leftMoveStrong = true;
                    rightMoveStrong = false;
                } else {
                    leftMoveStrong = false;
                    rightMoveStrong = false;
                }
                lastTouchPos = curTouchPos;
                break;
        }
    }

    /// <summary>
    /// 双指处理
    /// </summary>
    private void TwoFingerHandle() {
        // Setting Scale first locks out one-finger drags until release.
        ugcMapCtrlType = UGCMapCtrlType.Scale;
        Touch touchOne = Input.touches[0];
        Touch touchTwo = Input.touches[1];
        curTouchOne = touchOne.position;
        curTouchTwo = touchTwo.position;

        //记录起始时的两指位置
        if (lastTouchOne == Vector2.zero) {
            firstTouchOne = curTouchOne;
            firstTouchTwo = curTouchTwo;
            lastTouchOne = curTouchOne;
            lastTouchTwo = curTouchTwo;
            return;
        }

        //缩放
        float lastLength = Vector2.Distance(lastTouchOne, lastTouchTwo);
        float curLength = Vector2.Distance(curTouchOne, curTouchTwo);
        // Spreading the fingers raises destZoomZ toward maxZoomZ; 50 px wider at 0.1 adds 5.
        destZoomZ += (curLength - lastLength) * fingerLengthToZ;
        if (destZoomZ < minZoomZ) {
            destZoomZ = minZoomZ;
        } else if (destZoomZ > maxZoomZ) {
            destZoomZ = maxZoomZ;
        }

        lastTouchOne = curTouchOne;
        lastTouchTwo = curTouchTwo;
    }

    /// <summary>
    /// 松开操作
    /// </summary>
    private void ReleaseHandle() {
        ugcMapCtrlType = UGCMapCtrlType.None;
        lastTouchPos = Vector3.zero;
        // A pending step from MoveToNextViewPoint or MoveToLastViewPoint keeps its target, and the
        // flag is only re-armed.
        if (!allowMoveToNearest) {
            allowMoveToNearest = true;
        } else if (rightMoveStrong && cameraPointIndex > 0) {
            destMovePos = zoom.localPosition;
            MoveToLastViewPoint();
            // The step method cleared allowMoveToNearest; setting it again keeps the next release
            // snapping normally.
            allowMoveToNearest = true;
            rightMoveStrong = false;
            leftMoveStrong = false;
        } else if (leftMoveStrong && cameraPointIndex < GetViewPointCount() - 1) {
            destMovePos = zoom.localPosition;
            MoveToNextViewPoint();
            allowMoveToNearest = true;
            rightMoveStrong = false;
            leftMoveStrong = false;
        } else {
            //设置位置
            destMovePos = GetNearestViewPoint();
        }
        rightMoveStrong = false;
        leftMoveStrong = false;

        // Clearing these gives the next pinch a fresh baseline.
        lastTouchOne = Vector2.zero;
        lastTouchTwo = Vector2.zero;
    }
    //获取可用的观察位置数量
    private int GetViewPointCount() {
        RefUGCSceneData cameraData = Singleton<UGCCastleEditMgr>.Instance.GetCurTerrain().sceneData;
        return Mathf.Min(cameraData.ViewPointX.Count, cameraData.ViewPointY.Count, cameraData.ViewPointZ.Count);
    }
    //获取最近观察位置
    private Vector3 GetNearestViewPoint() {
        CastleTerrain castleTerrain = Singleton<UGCCastleEditMgr>.Instance.GetCurTerrain();
        RefUGCSceneData cameraData = castleTerrain.sceneData;
        int _point = Mathf.Min(cameraData.ViewPointX.Count, cameraData.ViewPointY.Count, cameraData.ViewPointZ.Count);
        float minDistance = float.MaxValue;
        Vector3 _destPointPos = Vector3.zero;
        // Scans the common prefix of the three lists by full 3D distance from zoom; strict < keeps
        // the lower index on ties.
        for (int i = 0; i < _point; i++) {
            var _x = cameraData.ViewPointX[i];
            var _y = cameraData.ViewPointY[i];
            var _z = cameraData.ViewPointZ[i];
            var _pointPos = new Vector3(_x, _y, _z);
            var _distance = Vector3.Distance(zoom.localPosition, _pointPos);
            if (_distance < minDistance) {
                minDistance = _distance;
                // The index is updated as a side effect, so later flicks or steps start from the
                // snapped point.
                cameraPointIndex = i;
                _destPointPos = _pointPos;
            }
        }
        cameraPointIndex = Mathf.Clamp(cameraPointIndex, 0, _point - 1);

        var atLastPoint = cameraPointIndex >= _point - 1;
        var atFirstPoint = cameraPointIndex <= 0;
        if (cameraMoveCallBack != null) {
            // Snaps report through the same callback as the step methods.
            cameraMoveCallBack.Invoke(atFirstPoint, atLastPoint);
        }
        return _destPointPos;
    }
}
