/*
 * Moves the orbit camera's traced actor in a test scene with a joystick, the mouse or the
 * keyboard. Start caches the actor, the camera, the Actor component and its base move speed, and
 * builds a speed-curve callback from w2rCurveInfo. Each Update takes the joystick path while the
 * left mouse button is held or the stick is off centre. Otherwise it stops a moving actor and,
 * once the actor is idle, reads the keyboard. Keyboard moves are relative to the actor's facing;
 * joystick moves are relative to the camera.
 */
using UnityEngine;

public class SkillEffectTesterMoveController : MonoBehaviour
{
    private Vector3 moveDirection = Vector3.zero;
    private bool movingBack = false;
    private bool isMoving = false;
    /// <summary>
    /// Units per second, used only on the keyboard path when no Actor component was cached.
    /// </summary>
    private int moveSpeed = 5;
    /// <summary>
    /// Degrees per second for A/D turning; at 60 fps that is 150/60 = 2.5 degrees per frame.
    /// </summary>
    private int rotateSpeed = 150;
    Camera mainCamera;
    public Transform actor;
    private int gameState;
    private Actor actorCache;
    public CatJoyStick joystick;
    public string Walk2RunCurvesName;
    public exTimebasedCurveInfo w2rCurveInfo;
    exEase.easeCallback callback;
    /// <summary>
    /// The actor's speed as captured in Start. The joystick path overwrites actorCache.MoveSpeed
    /// each frame, so scaling from this stored value keeps the scaling from compounding.
    /// </summary>
    private float RunSpeed;

    void Awake()
    {
    }

    void Start()
    {
        GameObject list = GameObject.Find("OrbitCameraCtrl");
        if (list != null)
        {
            actor = list.GetComponent<OrbitFollowCameraCtrl>().traceTarget;
            this.moveDirection = actor.TransformDirection(Vector3.forward);
            mainCamera = list.GetComponent<OrbitFollowCameraCtrl>().cam;
            actorCache = actor.GetComponent<Actor>();

            RunSpeed = actorCache.MoveSpeed;
        }
        if (w2rCurveInfo == null)
        {
            CatDebugger.LogError(string.Format("曲线{0}不存在！", Walk2RunCurvesName));
        }else
        {
            // The callback is either the ease function for the chosen type or the animation
            // curve's Evaluate. If w2rCurveInfo is null the callback stays null and the joystick
            // path never runs the actor.
            callback = w2rCurveInfo.useEaseCurve ? exEase.TypeToFunction(w2rCurveInfo.easeCurveType) : w2rCurveInfo.animationCurve.Evaluate;
        }
    }

    /// <summary>
    /// Q beats E and W beats S, so each axis takes one key; Q+W gives local (-1,0,1), which is
    /// turned into world space by the actor's rotation.
    /// </summary>
    private void KeyMover()
    {
        Vector3 dir = Vector3.zero;
        bool isMove = false;
        if (Input.GetKey(KeyCode.Q))// 左移
        {
            dir += Vector3.left;
            isMove = true;
        }
        else if (Input.GetKey(KeyCode.E))// 右
        {
            dir += Vector3.right;
            isMove = true;
        }

        if (Input.GetKey(KeyCode.W))// 前
        {
            dir += Vector3.forward;
            isMove = true;
        }
        else if (Input.GetKey(KeyCode.S))// 后
        {
            dir += Vector3.back;
            isMove = true;
        }
       
        if (isMove)
        {
            dir = actor.TransformDirection(dir);
            // Flattening keeps movement horizontal however the actor is tilted.
            dir.y = 0;
            if (actorCache != null)
            {
                actorCache.DestDir = dir;
                actorCache.Run();
            }
            else
            {
                // Normalizing keeps diagonals as fast as straight moves; with moveSpeed 5 and
                // deltaTime 0.02 the step is 0.1 units.
                Vector3 pos = actor.transform.position + dir.normalized * moveSpeed * Time.deltaTime;
                if (actor.GetComponent<Actor>().IsActorCanMove(pos))
                {
                    actor.transform.position = pos;
                }
            }
        }
        else
        {
            if (actorCache != null && actorCache.IsMoving)
            {
                actorCache.Stand();
            }
        }

        if (Input.GetKey(KeyCode.A))// 左旋
        {
            // Yaw around world Y is applied on top of the current rotation, and DestDir follows
            // the new forward so the actor keeps facing it.
            var q = Quaternion.Euler(0, -rotateSpeed * Time.deltaTime, 0) * actor.transform.rotation;
            actor.rotation = q;
            if (actorCache != null)
            {
                actorCache.DestDir = actor.transform.forward;
            }
        }
        else if (Input.GetKey(KeyCode.D))// 右
        {
            var q = Quaternion.Euler(0, rotateSpeed * Time.deltaTime, 0) * actor.transform.rotation;
            actor.rotation = q;
            if (actorCache != null)
            {
                actorCache.DestDir = actor.transform.forward;
            }
        }
    }

    /// <summary>
    /// Mouse button first, then stick deflection, then keyboard; the keyboard is read only when
    /// neither joystick condition holds.
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            ProcessJoystickMovementInput();
        }
        else if (joystick.StickDirection.magnitude != 0)
        {
            ProcessJoystickMovementInput();
        }
        else
        {
            if (actorCache.IsMoving)
            {
                actorCache.Stand();
            }

            if (actorCache.IsIdle)
            {
                KeyMover();
            }
        }
    }

    protected Vector3 GetMoveVector()
    {
        // Stick x/y map to world x/z relative to the camera. After normalizing only the direction
        // is left, so speed comes from the raw stick magnitude instead.
        Vector3 moveVec = new Vector3(joystick.StickDirection.x, 0f, joystick.StickDirection.y);
        moveVec = mainCamera.transform.TransformDirection(moveVec);
        moveVec.y = 0.0f;
        return moveVec.normalized;
    }

    protected void ProcessJoystickMovementInput()
    {
        // Input is ignored unless the actor is in the Normal body state and not attacking.
        if (actorCache.ActorState == EActorBodyState.Normal && !actorCache.IsAttacking)
        {
            Vector3 destDir = GetMoveVector();

            if (joystick.StickDirection.magnitude > 30.0f)
            {
                actorCache.FaceDirection(destDir);
            }

            // Below a magnitude of 30 the actor stands. At exactly 30 neither branch runs, so the
            // actor runs without being turned.
            if (joystick.StickDirection.magnitude < 30.0f)
            {
                actorCache.Stand();
                return;
            }
     
            if (callback != null)
            {
                // The magnitude is divided by 180 for the curve input; for example a magnitude of
                // 90 gives 0.5. The result is clamped to 0..1 and multiplied by RunSpeed.
                float speedPercentage = callback(joystick.StickDirection.magnitude / 180f);
                speedPercentage = Mathf.Clamp01(speedPercentage);
                actorCache.MoveSpeed = RunSpeed * speedPercentage;
                // The animator gets the absolute speed, not the percentage.
                actorCache.Animator.SetFloat("Speed", actorCache.MoveSpeed);
                actorCache.Run();
            }
        }
    }
}
