using UnityEngine;

/// <summary>
/// 战斗跟随摄像机
/// Prefab Camera/OrbitCameraCtrl. The root follows the traced target (or
/// backupTargetPos when there is none) plus offset; it is turned by destCameraRotUp (pitch) and
/// destCameraRotSide (yaw); its child smoothFollow sits destDistance behind it and carries the
/// camera. Position, rotation and distance ease to their destinations over moveDampingDuration,
/// rotDampingDuration and zoomDampingDuration; Apply jumps there at once. In the TPS mode the
/// height and distance grow with the target's distance from the scene centre.
/// </summary>
public class OrbitFollowCameraCtrl : CameraCtrl
{
    private static OrbitFollowCameraCtrl s_Instance;

    public static OrbitFollowCameraCtrl Instance
    {
        get { return s_Instance; }
    }

    #region 参数

    //跟随目标
    public Transform traceTarget;
    //没有目标时看向的位置
    public Vector3 backupTargetPos;
    //看向点相对目标的偏移
    public Vector3 offset = Vector3.up;
    //摄像机挂点
    public Transform smoothFollow;
    public CC_RadialBlur radialBlur;
    public Animation shakeAnimation;

    //是否在更新
    public bool start = true;

    public float destDistance = 10f;
    public float destCameraRotUp = 35f;
    public float destCameraRotSide = 0f;

    public float moveDampingDuration = 0.1f;
    public float rotDampingDuration = 0.3f;
    public float zoomDampingDuration = 0.3f;

    //镜头挂点的基础高度与距离
    public float baseLocalPosY = 0f;
    public float baseLocalPosZ = -10f;

    //TPS模式
    public bool useTpsCamera = false;
    public Transform tpsCameraFollowTarget;
    public Vector3 tpsSceneCenter;
    public float tpsSceneR = 1f;
    public float tpsFactorY = 0f;
    public float tpsFactorZ = 0f;

    #endregion

    private bool lookFollow = false;
    //ChangeMoveTime 设置的临时移动时间，到达目标后恢复
    private float changedMoveTime = -1f;
    private Vector3 moveVelocity;
    private float rotUpVelocity;
    private float rotSideVelocity;
    private float distanceVelocity;
    private float curRotUp;
    private float curRotSide;
    private float curDistance;

    private void Awake()
    {
        s_Instance = this;
        if (smoothFollow == null)
        {
            smoothFollow = transform.Find("SmoothFollow");
            if (smoothFollow == null)
            {
                smoothFollow = new GameObject("SmoothFollow").transform;
                smoothFollow.SetParent(transform, false);
            }
        }
        if (cam == null)
        {
            cam = GetComponentInChildren<Camera>();
            if (cam == null)
            {
                GameObject camGo = new GameObject("Main Camera");
                camGo.transform.SetParent(smoothFollow, false);
                cam = camGo.AddComponent<Camera>();
            }
        }
        if (radialBlur == null)
        {
            radialBlur = cam.GetComponent<CC_RadialBlur>() ?? cam.gameObject.AddComponent<CC_RadialBlur>();
        }
        if (shakeAnimation == null)
        {
            shakeAnimation = cam.GetComponent<Animation>() ?? cam.gameObject.AddComponent<Animation>();
        }
        curRotUp = destCameraRotUp;
        curRotSide = destCameraRotSide;
        curDistance = destDistance;
    }

    private void OnDestroy()
    {
        if (s_Instance == this)
        {
            s_Instance = null;
        }
    }

    /// <summary>
    /// Follows a new target. With _lookFollow the camera also swings behind the target, turning
    /// with the way it faces; a null target keeps the camera on the last point it looked at.
    /// </summary>
    public void SetTraceTarget(Transform _target, bool _lookFollow = false)
    {
        if (_target == null && traceTarget != null)
        {
            backupTargetPos = traceTarget.position;
        }
        traceTarget = _target;
        lookFollow = _lookFollow;
    }

    /// <summary>
    /// Uses _time as the move damping until the camera has reached its target again.
    /// </summary>
    public void ChangeMoveTime(float _time)
    {
        changedMoveTime = Mathf.Max(0f, _time);
    }

    /// <summary>
    /// The point the camera looks at: the target (or the backup position) plus offset.
    /// </summary>
    public Vector3 GetLookAtPoint()
    {
        Vector3 basePos = traceTarget != null ? traceTarget.position : backupTargetPos;
        return basePos + offset;
    }

    /// <summary>
    /// 立即到位
    /// Position, angles and distance jump to their destinations.
    /// </summary>
    public override void Apply()
    {
        UpdateLookFollow();
        transform.position = GetLookAtPoint();
        curRotUp = destCameraRotUp;
        curRotSide = destCameraRotSide;
        curDistance = destDistance;
        moveVelocity = Vector3.zero;
        rotUpVelocity = 0f;
        rotSideVelocity = 0f;
        distanceVelocity = 0f;
        changedMoveTime = -1f;
        ApplyTransform();
    }

    /// <summary>
    /// 胜利镜头遮挡检查
    /// Pulls the camera in front of whatever stands between it and the point it
    /// looks at.
    /// </summary>
    public void VictoryCheckOcclusion()
    {
        Vector3 lookAt = GetLookAtPoint();
        Vector3 toCamera = cam.transform.position - lookAt;
        float length = toCamera.magnitude;
        if (length <= 0.001f)
        {
            return;
        }
        RaycastHit hit;
        if (Physics.Raycast(lookAt, toCamera / length, out hit, length, -1))
        {
            // Stays a little in front of the obstacle.
            destDistance = Mathf.Max(0.5f, hit.distance - 0.2f);
        }
    }

    private void LateUpdate()
    {
        if (!start)
        {
            return;
        }
        UpdateLookFollow();
        float dt = Time.deltaTime;

        Vector3 lookAt = GetLookAtPoint();
        float moveTime = changedMoveTime >= 0f ? changedMoveTime : moveDampingDuration;
        transform.position = Vector3.SmoothDamp(transform.position, lookAt, ref moveVelocity, moveTime, Mathf.Infinity, dt);
        if (changedMoveTime >= 0f && (transform.position - lookAt).sqrMagnitude < 0.0001f)
        {
            changedMoveTime = -1f;
        }

        curRotUp = DampAngle(curRotUp, destCameraRotUp, ref rotUpVelocity, rotDampingDuration, dt);
        curRotSide = DampAngle(curRotSide, destCameraRotSide, ref rotSideVelocity, rotDampingDuration, dt);
        curDistance = Mathf.SmoothDamp(curDistance, destDistance, ref distanceVelocity, zoomDampingDuration, Mathf.Infinity, dt);
        ApplyTransform();
    }

    /// <summary>
    /// Eases an angle the short way round: 350 to 10 degrees turns 20, not 340.
    /// </summary>
    private static float DampAngle(float _current, float _target, ref float _velocity, float _time, float _dt)
    {
        float delta = (_target - _current) % 360f;
        if (delta > 180f)
        {
            delta -= 360f;
        }
        else if (delta < -180f)
        {
            delta += 360f;
        }
        return Mathf.SmoothDamp(_current, _current + delta, ref _velocity, _time, Mathf.Infinity, _dt);
    }

    private void UpdateLookFollow()
    {
        if (lookFollow && traceTarget != null)
        {
            destCameraRotSide = traceTarget.eulerAngles.y;
        }
    }

    private void ApplyTransform()
    {
        transform.rotation = Quaternion.Euler(curRotUp, curRotSide, 0f);
        if (useTpsCamera)
        {
            // The farther the target is from the scene centre (in scene radii), the higher and
            // farther the camera: at the edge it is tpsFactorY higher and tpsFactorZ farther.
            Vector3 target = traceTarget != null ? traceTarget.position : backupTargetPos;
            Vector3 flat = new Vector3(target.x - tpsSceneCenter.x, 0f, target.z - tpsSceneCenter.z);
            float ratio = tpsSceneR > 0.001f ? Mathf.Clamp01(flat.magnitude / tpsSceneR) : 0f;
            smoothFollow.localPosition = new Vector3(0f, baseLocalPosY + ratio * tpsFactorY, baseLocalPosZ - ratio * tpsFactorZ);
        }
        else
        {
            smoothFollow.localPosition = new Vector3(0f, baseLocalPosY, -curDistance);
        }
    }
}
