/*
 * Connects the on-screen joystick to the main player. While enabled, it listens to touch, move and
 * lift events and turns stick input into a camera-relative flat direction for the player's move
 * handler. A touch cancels auto-fight and any leader change in progress. A lift stops movement and
 * restarts ReturnToFire when older auto-fire is set. Camera target accessors forward to
 * OrbitFollowCameraCtrl, and PlayerActionCtrl reads IsTouched to suppress attack facing.
 */
using UnityEngine;

public class PlayerInputListener : MonoBehaviour
{
    /// <summary>
    /// Scales the joystick's DragRadius into dragRadiusFix when the component is enabled.
    /// </summary>
    public float MoveSensitivity = 0.3f;

    bool isTouched = false;

    /// <summary>
    ///  hasOtherTouch != hasMoved,,,
    /// during dragging a joystick, other touches always ... good idea to disable other touches
    /// </summary>
    public bool IsTouched
    {
        get { return isTouched; }
    }

    private Actor player;
    /// <summary>
    /// The main player.
    /// </summary>
    public Actor MainPlayer
    {
        get { return player; }
        // Assigning a player also makes the camera follow it. Assigning null leaves the camera
        // target unchanged.
        set
        {
            player = value;
            if (player != null)
            {
                SetCameraTarget(player.transform);
            }
        }
    }

    public void SetCameraTarget(Transform _target)
    {
        if (OrbitFollowCameraCtrl.Instance != null)
        {
            OrbitFollowCameraCtrl.Instance.traceTarget = _target;
        }
    }

    public Transform GetCameraTarget()
    {
        if (OrbitFollowCameraCtrl.Instance != null)
        {
            return OrbitFollowCameraCtrl.Instance.traceTarget;
        }
        return null;
    }

    public void SetTpsCameraFollowTarget(Transform _target)
    {
        if (OrbitFollowCameraCtrl.Instance != null)
        {
            OrbitFollowCameraCtrl.Instance.tpsCameraFollowTarget = _target;
        }
    }

    public Transform GetTpsCameraFollowTarget()
    {
        if (OrbitFollowCameraCtrl.Instance != null)
        {
            return OrbitFollowCameraCtrl.Instance.tpsCameraFollowTarget;
        }
        return null;
    }

    Vector3 joystickDir = Vector3.zero;

    /// <summary>
    /// Subscriptions mirror OnDisable. Both do nothing when the current stage is not a
    /// DungeonStage.
    /// </summary>
    void OnEnable()
    {
        var stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;      
        if (stage != null)
        {
            stage._JoyStick.FingerTouchedEvent += OnFingerTouched;
            stage._JoyStick.ControllerMovedEvent += OnFingerTouchMove;
            stage._JoyStick.FingerLiftedEvent += OnFingerLifted;

            // For example, DragRadius 100 with sensitivity 0.3 gives 30.
            dragRadiusFix = stage._JoyStick.DragRadius * MoveSensitivity;
        }
    }

    void OnDisable()
    {
        var stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        if (stage != null)
        {
            stage._JoyStick.FingerTouchedEvent -= OnFingerTouched;
            stage._JoyStick.ControllerMovedEvent -= OnFingerTouchMove;
            stage._JoyStick.FingerLiftedEvent -= OnFingerLifted;
        }
    }

    void OnDestroy()
    {
        MainPlayer = null;
    }

    public Vector3 JoystickDir
    {
        get { return joystickDir; }
    }

    /// <summary>
    /// Stick x/y map to world x/z and are rotated into camera space. The vertical part is then
    /// dropped and the result normalised. Input (0,1) therefore points where the camera looks, and
    /// zero input gives a zero vector. The result is also cached as JoystickDir.
    /// </summary>
    public Vector3 GetMoveVector(Vector3 _input)
    {
        var _move = new Vector3(_input.x, 0, _input.y);
        if (OrbitFollowCameraCtrl.Instance != null)
            _move = OrbitFollowCameraCtrl.Instance.cam.transform.TransformDirection(_move);
        _move.y = 0;
        joystickDir = _move.normalized;
        return joystickDir;
    }

    private bool hasMoved = false;

    /// <summary>
    /// Input is ignored after the stage is completed or while a team skill is being cast.
    /// </summary>
    public void ProcessJoystickMovementInput(Vector3 _input)
    {
        if (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().IsCompleted.Value)
        {
            return;
        }

        if (TeamSkillManager.Instance != null)
            if (TeamSkillManager.Instance.IsTeamSkillCasting)
                return;

        Vector3 moveVector = GetMoveVector(_input);

        // Straightline movement
        if (MainPlayer != null)
        {
            // Near-zero input is ignored only until the first real movement of a touch. After that
            // it is still forwarded until a lift clears hasMoved.
            if (_input.magnitude < 0.001f && !hasMoved)
            {
                // Needn't move (MoveSpeedPercentage == 0), and it hasn't moved without joytick moving
                return;
            }
            hasMoved = true;

            var speedPercentage = 1f;
            var handler = MainPlayer.GetMoveHandler();
            if (handler != null)
            {

                // In these modes, without the TPS camera, a horizontal stick component beyond ±0.1
                // also turns the camera. For example, speed 90 and x 0.5 add 45 × deltaTime.
                if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.GuildWar5V5 || Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.MeleeBattle)
                {
                    float speed = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().cameraRotateSpeed;
                    if (!(Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().isUsingTpsCamera) && speed > 0.001f)
                    {
                        Vector3 normalizedInput = _input.normalized;

                        if (normalizedInput.x > 0.1f || normalizedInput.x < -0.1f)
                        {
                            OrbitFollowCameraCtrl.Instance.destCameraRotSide += speed * normalizedInput.x * Time.deltaTime;
                        }
                    }
                }

                // Path finding is switched off so that direct stick input drives the movement.
                MainPlayer.UsePathFinding = false;
                handler.OnMoveInput(moveVector, speedPercentage);
            }
        }
    }

    float dragRadiusFix;

    /// <summary>
    /// Starting a touch sets walk speed, switches off auto-fight and aborts any leader change by
    /// removing both timer callbacks.
    /// </summary>
    protected void OnFingerTouched(CNAbstractController _dPad)
    {
        if (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().IsCompleted.Value)
        {
            return;
        }

        // Set before the player checks, so the flag is raised even when no player is assigned.
        isTouched = true;

        if (MainPlayer != null)
        {
            if (MainPlayer.GetMoveHandler() != null)
            {
                MainPlayer.MoveSpeed = MainPlayer.WalkSpeed;
            }
        }

        //自动战斗关闭
        if (Singleton<AutoFightMgr>.Instance.IsAutoFire)
        {
            Singleton<AutoFightMgr>.Instance.Closedfire();
        }

        //切人过程被打断
        if (Singleton<PlayerMgr>.Instance.IsChangeLeader)
        {
            MainPlayer.UsePathFinding = false;
            Singleton<PlayerMgr>.Instance.IsChangeLeader = false;
            GameTimer.Instance.UpdateCallBack.Del(Singleton<PlayerMgr>.Instance.CheckChaneNow);
            GameTimer.Instance.UpdateCallBack.Del(Singleton<PlayerMgr>.Instance.CheckChaneOld);
        }
    }

    protected void OnFingerLifted(CNAbstractController _dPad)
    {
        if (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().IsCompleted.Value)
        {
            return;
        }

        isTouched = false;

        // Reset so that the next touch again ignores zero input until it really moves.
        hasMoved = false;

        joystickDir = Vector3.zero;

        var handler = MainPlayer.GetMoveHandler();
        if (handler != null)
            handler.OnStopMoveInput();

        //自动战斗计时器计时开启 
        if (Singleton<AutoFightMgr>.Instance.IsolderAutoFire)
        {
            // Stopping the coroutine first restarts its timer instead of running two copies.
            MainPlayer.StopCoroutine("ReturnToFire");
            MainPlayer.StartCoroutine("ReturnToFire");
        }
    }

    private void OnFingerTouchMove(Vector3 _input, CNAbstractController _dPad)
    {
        ProcessJoystickMovementInput(_input);
    }
}
