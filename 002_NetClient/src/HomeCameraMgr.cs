using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 主城（飞艇）摄像机
/// City_Camera (CameraPivot/CameraZoom/Main Camera). One finger turns the pivot
/// round the city; when a turn ends StopFromRotateEvent fires so the buildings resort their click
/// order. Looking at a building moves the zoom through the building's view points, and the reset
/// brings pivot and zoom back to the default view.
/// </summary>
public class HomeCameraMgr : SingletonMonoBehaviour<HomeCameraMgr>
{
    #region 组件

    //抽卡镜头动画
    public Animator ChoukaAnimator;

    #endregion

    #region 自定义参数

    //镜头默认角度
    public Vector3 DefaultCameraPivotRotation = new Vector3(20f, 0f, 0f);
    //屏幕宽度一次拖拽对应的旋转角度
    public float dragAngleScale = 180f;
    //旋转平滑时间
    public float rotateDamping = 0.3f;
    //单指操作容错最小像素
    public float moveStartTolerance = 10f;
    //观察建筑时每个点位的移动时间
    public float observeMoveTime = 0.5f;
    //开场展示时间
    public float mainCityShowTime = 2f;

    #endregion

    #region 变量声明

    private Transform cameraPivot;
    private Transform cameraZoom;
    private Vector3 defaultZoomLocalPosition;
    private Quaternion defaultZoomLocalRotation;

    private bool isAcceptOperation = true;
    private float destRotY;
    private float curRotY;
    private float rotYVel;
    private bool isTouch = false;
    private bool isRotating = false;
    private Vector3 firstTouchPos;
    private Vector3 lastTouchPos;

    private Coroutine observeCoroutine;

    public event Action StopFromRotateEvent;

    #endregion

    public bool IsAcceptOperation
    {
        get { return isAcceptOperation; }
        set
        {
            isAcceptOperation = value;
            // A drag in progress ends when operation is taken away.
            if (!value)
            {
                isTouch = false;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        cameraPivot = UGUITool.GetChildControl<Transform>(gameObject, "CameraPivot");
        cameraZoom = UGUITool.GetChildControl<Transform>(gameObject, "CameraPivot/CameraZoom");
        defaultZoomLocalPosition = cameraZoom.localPosition;
        defaultZoomLocalRotation = cameraZoom.localRotation;
        curRotY = destRotY = DefaultCameraPivotRotation.y;
        cameraPivot.localEulerAngles = DefaultCameraPivotRotation;
    }

    private void Update()
    {
        if (isAcceptOperation)
        {
            OperationHandle();
        }
        UpdateRotate();
    }

    private void OperationHandle()
    {
        if (Input.GetMouseButtonDown(0))
        {
            isTouch = true;
            firstTouchPos = lastTouchPos = Input.mousePosition;
        }
        else if (isTouch && Input.GetMouseButton(0))
        {
            Vector3 curTouchPos = Input.mousePosition;
            // Turning starts only once the finger has moved past the tolerance.
            if (!isRotating && Vector3.Distance(curTouchPos, firstTouchPos) > moveStartTolerance)
            {
                isRotating = true;
            }
            if (isRotating && Screen.width > 0)
            {
                destRotY += (curTouchPos.x - lastTouchPos.x) / Screen.width * dragAngleScale;
            }
            lastTouchPos = curTouchPos;
        }
        else if (isTouch && Input.GetMouseButtonUp(0))
        {
            isTouch = false;
        }
    }

    private void UpdateRotate()
    {
        curRotY = Mathf.SmoothDamp(curRotY, destRotY, ref rotYVel, rotateDamping);
        cameraPivot.localEulerAngles = new Vector3(DefaultCameraPivotRotation.x, curRotY, DefaultCameraPivotRotation.z);
        // The turn is over when the finger is up and the pivot has settled.
        if (isRotating && !isTouch && Mathf.Abs(curRotY - destRotY) < 0.01f)
        {
            isRotating = false;
            if (StopFromRotateEvent != null)
            {
                StopFromRotateEvent();
            }
        }
    }

    /// <summary>
    /// Back to the default view at once: pivot angle, zoom position and rotation.
    /// </summary>
    public void ReSetCameraTransform()
    {
        StopObserve();
        isTouch = false;
        isRotating = false;
        rotYVel = 0f;
        curRotY = destRotY = DefaultCameraPivotRotation.y;
        cameraPivot.localEulerAngles = DefaultCameraPivotRotation;
        cameraZoom.localPosition = defaultZoomLocalPosition;
        cameraZoom.localRotation = defaultZoomLocalRotation;
    }

    /// <summary>
    /// 主城开场展示
    /// The camera starts from the default view, input waits until the show is over,
    /// then _callBack runs.
    /// </summary>
    public void MainCityShow(Action _callBack)
    {
        ReSetCameraTransform();
        isAcceptOperation = false;
        observeCoroutine = StartCoroutine(CO_MainCityShow(_callBack));
    }

    private System.Collections.IEnumerator CO_MainCityShow(Action _callBack)
    {
        yield return new WaitForSeconds(mainCityShowTime);
        observeCoroutine = null;
        isAcceptOperation = true;
        if (_callBack != null)
        {
            _callBack();
        }
    }

    /// <summary>
    /// 观察建筑
    /// Input stops and the zoom moves through the building's view points (position and
    /// angles in pairs, as far as both lists go), then _callBack runs.
    /// </summary>
    public void CameraObserveBuilding(List<Vector3> _posList, List<Vector3> _rotList, Action _callBack)
    {
        StopObserve();
        isAcceptOperation = false;
        isTouch = false;
        observeCoroutine = StartCoroutine(CO_MoveZoom(_posList, _rotList, _callBack));
    }

    /// <summary>
    /// 结束观察
    /// The zoom moves back to the default view, then _callBack runs. Input stays with
    /// the caller to give back.
    /// </summary>
    public void CameraObserveBuildingReset(Action _callBack)
    {
        StopObserve();
        List<Vector3> posList = new List<Vector3>() { defaultZoomLocalPosition };
        List<Vector3> rotList = new List<Vector3>() { defaultZoomLocalRotation.eulerAngles };
        observeCoroutine = StartCoroutine(CO_MoveZoom(posList, rotList, _callBack));
    }

    public void CameraObserveBuildingResetImmediately()
    {
        StopObserve();
        cameraZoom.localPosition = defaultZoomLocalPosition;
        cameraZoom.localRotation = defaultZoomLocalRotation;
    }

    private void StopObserve()
    {
        if (observeCoroutine != null)
        {
            StopCoroutine(observeCoroutine);
            observeCoroutine = null;
        }
    }

    private System.Collections.IEnumerator CO_MoveZoom(List<Vector3> _posList, List<Vector3> _rotList, Action _callBack)
    {
        int count = Mathf.Min(_posList.Count, _rotList.Count);
        for (int i = 0; i < count; i++)
        {
            Vector3 startPos = cameraZoom.localPosition;
            Quaternion startRot = cameraZoom.localRotation;
            Quaternion endRot = Quaternion.Euler(_rotList[i]);
            float time = 0f;
            while (time < observeMoveTime)
            {
                time += Time.deltaTime;
                float t = observeMoveTime > 0f ? Mathf.Clamp01(time / observeMoveTime) : 1f;
                cameraZoom.localPosition = Vector3.Lerp(startPos, _posList[i], t);
                cameraZoom.localRotation = Quaternion.Slerp(startRot, endRot, t);
                if (t >= 1f)
                {
                    break;
                }
                yield return null;
            }
            cameraZoom.localPosition = _posList[i];
            cameraZoom.localRotation = endRot;
        }
        observeCoroutine = null;
        if (_callBack != null)
        {
            _callBack();
        }
    }
}
