/*
 * Drives a map camera rig from touch or mouse input. Each frame, drags and pinches change a
 * destination position and zoom depth, and SmoothDamp eases the root transform and the child
 * camera toward them. The destination is clamped into the drag bounds only when the press ends, so
 * the view can overshoot while dragging and then glide back. StartViewCastle and StopViewCastle
 * run three coroutines timed by ViewCastlePosCurve; these turn the pivot, move the camera and move
 * the root, saving and later restoring the prior state. While they run, isCameraMoving halts
 * Update. While the castle view is active, the in-castle bounds and move rate apply, and zoom and
 * double-click checks are skipped.
 */
using System;
using System.Collections;
using UnityEngine;

public class UGCMapEnviroMgr : SingletonMonoBehaviour<UGCMapEnviroMgr>
{
    /// <summary>
    /// These are inspector defaults. Awake replaces every drag, finger, zoom, damping, tolerance
    /// and double-click value here with a general config value, while the inCastle fields below
    /// keep their serialized values.
    /// </summary>
    public float cameraDragXMin = -5100;
    public float cameraDragXMax = -4900;
    public float cameraDragZMin = -100;
    public float cameraDragZMax = 100;
    public float maxFingerLengthToMove = 0.1f;
    public float minFingerLengthToMove = 0.023f;
    public float fingerLengthToZ = 0.06f;
    public float maxZoomZ = -15;
    public float minZoomZ = -100;
    public float defaultZoomZ = -23f;
    public float moveDamping = 0.2f;
    public float zoomDamping = 0.3f;
    public float moveStartTolerance = 10f;
    public float doubleClickTime = 0.08f;
    public float inCastleFingerLengthToMove = 0.008f;
    public float inCastleCameraDragXMin = -5006f;
    public float inCastleCameraDragXMax = -4976f;
    public float inCastleCameraDragZMin = -1f;
    public float inCastleCameraDragZMax = 3.7f;
    private bool isAcceptInput = true;

    public bool IsAcceptInput
    {
        get { return isAcceptInput; }
        set { isAcceptInput = value; }
    }

    
    /// <summary>
    /// Offset added to the castle transform's world position to give the camera's end point in the
    /// castle view.
    /// </summary>
    public Vector3 ViewPosition;
    public AnimationCurve ViewCastlePosCurve;
    
    //注意！
    //视角起始角度是 90 0 0 Vector3 定义是逆时针 所以往前转45则是-45
    //也就是EulerAngles XYZ ： 45 0 0
    public Vector3 ViewEuler;
    public AnimationCurve ViewCastleRotCurve;

    private bool isViewingCastle = false;

    /// <summary>
    /// SmoothDamp velocity state for each axis; it has to persist between frames for the easing to
    /// stay continuous.
    /// </summary>
    private float curMoveXVel;
    private float curMoveZVel;
    private Vector3 firstTouchPos;
    private Vector3 curMovePos;
    private Vector3 destMovePos;
    private Vector3 lastTouchPos;
    private Vector3 curTouchPos;
    /// <summary>
    /// Gesture mode for the current press: None until a drag passes moveStartTolerance (Move) or
    /// two fingers touch (Scale), and reset to None on release.
    /// </summary>
    private UGCMapCtrlType ugcMapCtrlType = UGCMapCtrlType.None;
    private bool isTouch = false;
    private float curZoomZVel;
    private Transform ugcZoomTransform;
    /// <summary>
    /// curZoomZ is the camera's local z as eased so far, and destZoomZ is the target that pinches,
    /// LookAtCastle and ResetCamPosition set.
    /// </summary>
    private float curZoomZ;
    private float destZoomZ;
    Action zoomFinishCallBack = null;
    private bool inZoom = false;

    private Vector2 firstTouchOne;
    private Vector2 firstTouchTwo;
    private Vector2 lastTouchOne;
    private Vector2 lastTouchTwo;
    private Vector2 curTouchOne;
    private Vector2 curTouchTwo;

    private Vector3 defaultPos;

    private GameObject mGoUGCCameraPivot;

    protected override void Awake()
    {
        base.Awake();
        
        cameraDragXMin = RefGeneral.GetFloatValue("UGCCameraDragXMin", 0);
        cameraDragXMax = RefGeneral.GetFloatValue("UGCCameraDragXMax", 0);
        cameraDragZMin = RefGeneral.GetFloatValue("UGCCameraDragZMin", 0);
        cameraDragZMax = RefGeneral.GetFloatValue("UGCCameraDragZMax", 0);

        maxFingerLengthToMove = RefGeneral.GetFloatValue("UGCMaxFingerLengthToMove", 0);
        minFingerLengthToMove = RefGeneral.GetFloatValue("UGCMinFingerLengthToMove", 0);
        fingerLengthToZ = RefGeneral.GetFloatValue("UGCFingerLengthToZ", 0);

        maxZoomZ = RefGeneral.GetFloatValue("UGCMaxZoomZ", 0);
        minZoomZ = RefGeneral.GetFloatValue("UGCMinZoomZ", 0);
        defaultZoomZ = RefGeneral.GetFloatValue("UGCDefaultZoomZ", 0);

        moveDamping = RefGeneral.GetFloatValue("UGCMoveDamping", 0);
        zoomDamping = RefGeneral.GetFloatValue("UGCZoomDamping", 0);

        moveStartTolerance = RefGeneral.GetFloatValue("UGCMoveStartTolerance", 0);

        doubleClickTime = RefGeneral.GetFloatValue("UGCDoubleClickTime", 0);

        // Both children must exist: Transform.Find returns null for a missing pivot, and reading
        // .gameObject on it throws here.
        mGoUGCCameraPivot = transform.Find("UGC_CameraPivot").gameObject;

        ugcZoomTransform = UGUITool.GetChildControl<Transform>(gameObject, "UGC_CameraPivot/Main Camera");
        destMovePos = transform.localPosition;
        curMovePos = this.transform.localPosition;

        // Zoom starts from the camera's scene depth and eases to defaultZoomZ over the first
        // frames.
        curZoomZ = ugcZoomTransform.localPosition.z;
        destZoomZ = defaultZoomZ;
        
        // Remembered so ResetCamPosition can snap back to it.
        defaultPos = this.transform.localPosition;
    }

    public GameObject GoUGCCameraPivot
    {
        get { return mGoUGCCameraPivot; }
    }

    void Update()
    {
        if (!IsAcceptInput)
        {
            return;
        }

        // During castle-view transitions the coroutines own the transforms, so input handling and
        // easing both pause.
        if (isCameraMoving)
        {
            return;
        }

        // Input is read first, so the destinations it changes are eased toward in the same frame.
        OperationHandle();

        UpdateMove();
        // In the castle view only panning stays live; zoom easing and double-click detection stop
        // until StopViewCastle.
        if (isViewingCastle)
        {
            return;
        }
        UpdateZoom();

        DoubleClickCheck();
    }

    public void LookAtCastle(Vector3 pos)
    {
        // Only sets targets; UpdateMove and UpdateZoom ease toward them over the following frames.
        destMovePos = pos;
        destZoomZ = defaultZoomZ;
    }

    public void StartViewCastle(Transform _transform, Action _callBack = null)
    {
        if (isCameraMoving)
        {
            return;
        }

        if (isViewingCastle)
        {
            return;
        }

        // Saved state that StopViewCastle restores; the isViewingCastle guard keeps a second call
        // from overwriting it.
        oldPos = this.transform.position;
        oldZoomPos = ugcZoomTransform.position;
        oldPivotRotation = mGoUGCCameraPivot.transform.localEulerAngles;

        // The three coroutines share ViewCastlePosCurve's duration, so rotation, camera move and
        // root move end together; only the camera move carries the callback.
        StartCoroutine(
            Co_CameraRotation(
                ViewEuler,
                false,
                null));

        StartCoroutine(
            Co_CameraZoom(_transform.position + ViewPosition,
                false,
                _callBack));

        // Centre of the in-castle drag box at the current height: with XMin -5006 and XMax -4976,
        // x is -4991; with ZMin -1 and ZMax 3.7, z is 1.35.
        Vector3 tempPos =
            new Vector3((inCastleCameraDragXMax + inCastleCameraDragXMin) * 0.5f,
                transform.position.y,
                (inCastleCameraDragZMax + inCastleCameraDragZMin) * 0.5f);

        StartCoroutine(
            Co_TrainformMove(
                tempPos,
                false));

        // Set at once rather than when the coroutines end, so a repeat call returns early;
        // isCameraMoving also blocks StopViewCastle until they finish.
        isViewingCastle = true;
    }

    public void StopViewCastle(Action _callBack = null)
    {
        if (isCameraMoving)
        {
            return;
        }

        if (!isViewingCastle)
        {
            return;
        }

        StartCoroutine(
            Co_CameraRotation(
                oldPivotRotation,
                true,
                null)
                );

        StartCoroutine(
            Co_CameraZoom(oldZoomPos,
                true,
                _callBack)
                );

        StartCoroutine(
            Co_TrainformMove(oldPos,
                true)
                );

        isViewingCastle = false;
    }

    public void ResetCamPosition()
    {
        // Position snaps back at once, while zoom eases to the default through UpdateZoom.
        transform.localPosition = defaultPos;
        curMovePos = defaultPos;
        destMovePos = defaultPos;
        destZoomZ = defaultZoomZ;
    }

    void UpdateMove()
    {
        // Within 0.01 units the root is left alone, so updates stop once it has settled.
        if (Vector3.Distance(curMovePos, destMovePos) < 0.01f)
        {
            return;
        }

        var moveX = Mathf.SmoothDamp(curMovePos.x, destMovePos.x, ref curMoveXVel, moveDamping);
        var moveZ = Mathf.SmoothDamp(curMovePos.z, destMovePos.z, ref curMoveZVel, moveDamping);
        // The y component is written as 0, so the root's local height is zeroed while it eases.
        curMovePos = new Vector3(moveX, 0, moveZ);
        transform.localPosition = curMovePos;
    }

    void UpdateZoom()
    {
        // Once within 0.01 of the target, any pending finish callback runs once and is cleared.
        if (Mathf.Abs(curZoomZ - destZoomZ) < 0.01)
        {
            if (zoomFinishCallBack != null)
            {
                zoomFinishCallBack();
                zoomFinishCallBack = null;
            }
            return;
        }

        var zoomZ = Mathf.SmoothDamp(curZoomZ, destZoomZ, ref curZoomZVel, zoomDamping);
        curZoomZ = zoomZ;
        ugcZoomTransform.localPosition = ugcZoomTransform.localPosition.SetZ(curZoomZ);
    }

    private void OperationHandle()
    {
        if (CrossFadeExample.Instance.InProgress)
        {
            return;
        }
        //当正在Zoom的时候不进行其他操作
        if (inZoom)
        {
            return;
        }

        //鼠标按下 isTouch = true;
        //双指操作如果只有一个手指在移动就算最后一次操作
        if (Input.anyKey)
        {
            // Input.anyKey is also true while a mouse button is held. isTouch turns the first
            // frame with nothing held into a single ReleaseHandle call.
            isTouch = true;
            DownHandle();
        }
        //鼠标弹起 isTouch = false 第一次弹起有输出 ReleaseHandle();
        else if (isTouch)
        {
            isTouch = false;
            ReleaseHandle();
        }
    }

    private void DownHandle()
    {
        // A two-finger frame switches the mode to Scale, which OneFingerHandle ignores until
        // release, so lifting one finger of a pinch does not start a drag.
        if (Input.touchCount == 2)
        {
            TwoFingerHandle();
        }

        if (Input.touchCount == 1)
        {
            OneFingerHandle();
        }
    }

    private void OneFingerHandle()
    {
        //当移动改为Scale时不进行移动操作
        if (ugcMapCtrlType == UGCMapCtrlType.Scale)
        {
            return;
        }

        //拿到当前touch的位置
        curTouchPos = new Vector3(Input.mousePosition.x, 0, Input.mousePosition.y);

        //如果之前touch的位置为空 说明这是第一个点 直接赋值
        if (lastTouchPos == Vector3.zero)
        {
            // Vector3.zero marks that there is no previous point. ReleaseHandle restores it, so
            // the first frame of each press only records the start and moves nothing.
            firstTouchPos = curTouchPos;
            lastTouchPos = curTouchPos;
            return;
        }

        //如果不为空 判断touch和第一个点的距离 大于容差值 而且点击类型为none 变为move
        if ((Vector3.Distance(curTouchPos, firstTouchPos) > moveStartTolerance) && (ugcMapCtrlType == UGCMapCtrlType.None))
        {
            // Until the pointer leaves firstTouchPos by more than moveStartTolerance, lastTouchPos
            // stays at the start. The first Move frame therefore applies the whole distance at
            // once: with a tolerance of 10, a 12 pixel move pans by all 12 pixels' worth.
            ugcMapCtrlType = UGCMapCtrlType.Move;
        }


        //判断当前点击类型
        switch (ugcMapCtrlType)
        {
            case UGCMapCtrlType.None:
                break;
            // Pan rate per pixel is interpolated by zoom depth. With the field defaults and
            // curZoomZ -23, t = 77/85 ≈ 0.906, so the rate is 0.1 + (0.023 − 0.1) × 0.906 ≈ 0.030
            // and a 100 pixel drag moves about 3 units. Mathf.Lerp clamps t, and the castle view
            // uses a fixed rate instead. The delta is subtracted so the map follows the finger.
            case UGCMapCtrlType.Move:
                //生成手指移动距离变化比率
                float tempFingerLengthToMove = Mathf.Lerp(maxFingerLengthToMove, minFingerLengthToMove, (curZoomZ - minZoomZ) / (maxZoomZ - minZoomZ));
                //当前点击是城堡内部，对移动比例再次修正
                tempFingerLengthToMove = (isViewingCastle == false) ? tempFingerLengthToMove : inCastleFingerLengthToMove;
                //最后移动量 = 方向乘以距离
                destMovePos -= (curTouchPos - lastTouchPos) * tempFingerLengthToMove;

                //生成动画需要的数据，将当前开始和结束赋值
                lastTouchPos = curTouchPos;

                break;
        }
    }

    private void TwoFingerHandle()
    {
        // Entering Scale here locks out one-finger panning until ReleaseHandle resets the mode.
        ugcMapCtrlType = UGCMapCtrlType.Scale;

        var tempTouchOne = Input.touches[0];
        var tempTouchTwo = Input.touches[1];

        curTouchOne = tempTouchOne.position;
        curTouchTwo = tempTouchTwo.position;

        if (lastTouchOne == Vector2.zero)
        {
            // The first two-finger frame only records positions; a zero lastTouchOne is the
            // no-previous-frame marker that ReleaseHandle restores.
            firstTouchOne = curTouchOne;
            firstTouchTwo = curTouchTwo;

            lastTouchOne = curTouchOne;
            lastTouchTwo = curTouchTwo;
            return;
        }

        var lastDis = Vector2.Distance(lastTouchOne, lastTouchTwo);
        var curDis = Vector2.Distance(curTouchOne, curTouchTwo);
        // Depth changes with the change in finger spread: spreading from 200 to 260 pixels with
        // factor 0.06 adds 3.6, and the result is then clamped to [minZoomZ, maxZoomZ].
        destZoomZ += (curDis - lastDis) * fingerLengthToZ;

        //判断缩放是否越界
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

    private void ReleaseHandle()
    {
        ugcMapCtrlType = UGCMapCtrlType.None;
        lastTouchPos = Vector3.zero;

        // Clamping happens only here, on release, so a drag can carry the destination past the
        // bounds, and the camera then eases back inside.
        BackToNearestBorder();
        //lastTouch数据重置
        lastTouchPos = Vector3.zero;
        // Clearing the pinch marker makes the next pinch start fresh instead of jumping by the
        // spread change since the previous pinch.
        lastTouchOne = Vector2.zero;
        lastTouchTwo = Vector2.zero;
    }

    private void BackToNearestBorder()
    {
        // The castle view swaps in the smaller in-castle box; each axis is clamped on its own.
        if (isViewingCastle)
        {
            //当前在城堡视角内部 只修改视角内的范围
            if (destMovePos.x > inCastleCameraDragXMax)
            {
                destMovePos.x = inCastleCameraDragXMax;
            }
            else if (destMovePos.x < inCastleCameraDragXMin)
            {
                destMovePos.x = inCastleCameraDragXMin;
            }

            if (destMovePos.z > inCastleCameraDragZMax)
            {
                destMovePos.z = inCastleCameraDragZMax;
            }
            else if (destMovePos.z < inCastleCameraDragZMin)
            {
                destMovePos.z = inCastleCameraDragZMin;
            }
            return;
        }

        //X方向越界判断
        if (destMovePos.x > cameraDragXMax)
        {
            destMovePos.x = cameraDragXMax;
        }
        else if (destMovePos.x < cameraDragXMin)
        {
            destMovePos.x = cameraDragXMin;
        }

        //Z方向越界判断
        if (destMovePos.z > cameraDragZMax)
        {
            destMovePos.z = cameraDragZMax;
        }
        else if (destMovePos.z < cameraDragZMin)
        {
            destMovePos.z = cameraDragZMin;
        }
    }

    IEnumerator Co_CameraRotation(Vector3 _endEuler, bool _isReset, Action _callBack)
    {
        // Duration is the span between the curve's first and last keys, and clamping the elapsed
        // time makes the last frame land exactly on the end key.
        float timeCount = ViewCastlePosCurve.keys[ViewCastlePosCurve.length - 1].time -
                          ViewCastlePosCurve.keys[0].time;
        float time = 0;
        float t = 0;
        Quaternion start = Quaternion.Euler(mGoUGCCameraPivot.transform.localEulerAngles);
        Quaternion target = Quaternion.Euler(_endEuler);
        isCameraMoving = true;
        while (time < timeCount)
        {
            time += Time.deltaTime;
            time = Mathf.Clamp(time, 0, timeCount);
            // The curve value is clamped into [0,1] so that keys outside that range cannot push
            // past the start or target rotation.
            t = Mathf.Clamp(ViewCastlePosCurve.Evaluate(time), 0f, 1f);
            if (_isReset)
            {
                mGoUGCCameraPivot.transform.localRotation = Quaternion.Lerp(target, start, 1.0f - t);
            }
            else
            {
                mGoUGCCameraPivot.transform.localRotation = Quaternion.Lerp(start, target, t);
            }
            yield return null;
        }
        // Each of the three coroutines sets isCameraMoving false when it ends, which lets Update
        // handle input again.
        isCameraMoving = false;

        //局部标识回调完成，外部也可以是否已经缩放完成
        if (_callBack != null)
        {
            _callBack();
            _callBack = null;
        }
    }

    IEnumerator Co_CameraZoom(Vector3 _endPos, bool _isReset, Action _callBack)
    {
        float timeCount = ViewCastlePosCurve.keys[ViewCastlePosCurve.length - 1].time -
                          ViewCastlePosCurve.keys[0].time;
        float timer = 0;
        float t = 0;
        Vector3 startPos = ugcZoomTransform.position;
        isCameraMoving = true;
        while (timer < timeCount)
        {
            timer += Time.deltaTime;
            timer = Mathf.Clamp(timer, 0, timeCount);
            t = Mathf.Clamp(ViewCastlePosCurve.Evaluate(timer), 0f, 1f);
            if (_isReset)
            {
                ugcZoomTransform.position = Vector3.Lerp(_endPos, startPos, 1.0f - t);
            }
            else
            {
                ugcZoomTransform.position = Vector3.Lerp(startPos, _endPos, t);
            }

            yield return null;
        }
        isCameraMoving = false;
        //局部标识回调完成，外部也可以是否已经缩放完成
        if (_callBack != null)
        {
            _callBack();
            _callBack = null;
        }
    }

    private float lastTouchTime;
    private bool hasOneClick = false;

    private void DoubleClickCheck()
    {
        if (Input.anyKey)
        {
            down = true;

            if (hasOneClick)
            {
                // The gap runs from the last release to this press: a release at 10.00 s and a
                // press at 10.05 s give 0.05, under a doubleClickTime of 0.08, so DoubleClick is
                // sent.
                var time = Time.time - lastTouchTime;
                if (time < doubleClickTime)
                {
                    MsgSender.SendMsg(SendType.DoubleClick, null);
                }

                // Any press after a recorded release clears it, so a slow second tap triggers
                // nothing, and only the next release re-arms the check.
                hasOneClick = false;
            }
        }
        else
        {
            if (down)
            {
                down = false;

                // Each release arms the check and stamps its time.
                hasOneClick = true;
                lastTouchTime = Time.time;
            }
        }
    }

    /// <summary>
    /// StartViewCastle captures these as the root's world position, the camera's world position and
    /// the pivot's local angles, and StopViewCastle plays them back.
    /// </summary>
    Vector3 oldPos, oldZoomPos, oldPivotRotation;

    private bool isCameraMoving;

    private bool down = false;

    IEnumerator Co_TrainformMove(Vector3 _endPos, bool _isReset)
    {
        float timeCount = ViewCastlePosCurve.keys[ViewCastlePosCurve.length - 1].time -
                          ViewCastlePosCurve.keys[0].time;
        float timer = 0;
        float t = 0;
        // Works in world space; StartViewCastle's target keeps the current height.
        Vector3 startPos = transform.position;
        isCameraMoving = true;
        while (timer < timeCount)
        {
            timer += Time.deltaTime;
            timer = Mathf.Clamp(timer, 0, timeCount);
            t = Mathf.Clamp(ViewCastlePosCurve.Evaluate(timer), 0f, 1f);

            Vector3 tempPos = Vector3.zero;
            if (_isReset)
            {
                // Writing curMovePos and destMovePos along with the transform keeps UpdateMove
                // from pulling the root back to an old target once the coroutine ends.
                tempPos = transform.position = curMovePos = destMovePos = Vector3.Lerp(_endPos, startPos, 1.0f - t);
            }
            else
            {
                tempPos = transform.position = curMovePos = destMovePos = Vector3.Lerp(startPos, _endPos, t);
            }

            yield return null;
        }
        isCameraMoving = false;
    }
}
