/*
 * Animates an effect object each frame from inspector settings. OnEnable records the local
 * transform, the start times and the material's tint color, and registers the material's
 * tiled-texture animation with the SFXMotionFrameMgr singleton, which does the frame stepping;
 * OnDisable lowers that registration's count. Update can first turn the object to face along the
 * reverse of the main camera's forward, then runs the move, rotate, scale and alpha handlers in
 * that order. Move, scale and alpha each run their own Process, Wait, RollBack cycle, evaluating
 * an AnimationCurve at the Time.time elapsed since the phase began.
 */
using System;
using UnityEngine;

public class SFX : MonoBehaviour {
    /// <summary>
    /// Phase of each curve-driven channel; Wait uses the __prev_*_action_step field to decide which
    /// phase comes next.
    /// </summary>
    private enum ActionStep {
        Process = 0,
        Wait = 1,
        RollBack = 2,
        Loop = 3
    }
    /// <summary>
    /// RoolBack makes a channel play its curve forward and then backward, with a wait after each
    /// pass; Loop restarts it forward after each wait.
    /// </summary>
    public enum SFXActionType {
        RoolBack = 0,
        Loop
    }

    public float lifeTime = -1.0f;
    public bool faceCamera = false;
    private Vector3 __prev_forward = Vector3.zero;

    public bool moveEnable = false;
    public AnimationCurve moveCurve = new AnimationCurve();
    public Vector3 moveSpeed = Vector3.zero;
    public SFXActionType moveActionType = SFXActionType.RoolBack;
    public float moveDelayTime = 0.0f;

    public bool scaleEnable = false;
    public AnimationCurve scaleCurve = new AnimationCurve();
    public SFXActionType scaleActionType = SFXActionType.RoolBack;
    public float scaleDelayTime = 0.0f;

    public bool rotateEnable = false;
    public float xMinSpeed = 0.0f;
    public float yMinSpeed = 0.0f;
    public float zMinSpeed = 0.0f;
    public float xMaxSpeed = 0.0f;
    public float yMaxSpeed = 0.0f;
    public float zMaxSpeed = 0.0f;

    public bool alphaEnable = false;
    /// <summary>
    /// Color property read in OnEnable and written by HandleAlpha and ResetOriginal on the shared
    /// material, so every renderer using that material sees the change.
    /// </summary>
    public string colorPropertieName = "_TintColor";
    public AnimationCurve alphaCurve = new AnimationCurve();
    public SFXActionType alphaActionType = SFXActionType.RoolBack;
    public float alphaDelayTime = 0.0f;

    public bool uvFlowEnable = false;
    public AnimationCurve uvFlowCurve = new AnimationCurve();
    public Vector2 uvFlowSpeed = Vector2.zero;
    public float uvFlowDelayTime = 0.0f;
    public float totalFlowTime = 0.0f;

    private float __start_time = 0.0f;

    private Vector2 _size;
    private Renderer _myRenderer;

    public bool animatedTextureEnable = false;
    public int _uvTieX = 1; //贴图沿U方向（横向）排列的个数 
    public int _uvTieY = 1; //贴图沿V方向（纵向）排列的个数 
    public int _fps = 10;
    /// <summary>
    /// Pause after the last tile before the cycle restarts; 0 or less loops with no pause.
    /// </summary>
    public float motionTextureDelayTime = 0.0f;
    /// <summary>
    /// Seconds for one pass over all tiles, divided evenly by _uvTieX * _uvTieY to give the time
    /// per tile.
    /// </summary>
    public float motionTime = 1;
    private ActionStep motionTextureActionType;
    private float motionTextureStartTime;
    private float motionTextureDelayStartTime;
    private float interval;
    private int motionIndex;
    /// <summary>
    /// Built only when this material name was not yet registered; once handed to the manager, the
    /// manager does all stepping with it.
    /// </summary>
    private SFXMotionFrameMgr.MotionFrame m_MotionFrame = null;

    /// <summary>
    /// Snapshot taken in each OnEnable and restored by ResetOriginal.
    /// </summary>
    private Vector3 __original_localposition = Vector3.zero;
    private Vector3 __original_localscale = Vector3.zero;
    private Quaternion __original_localrotate;

    /// <summary>
    /// Base for HandleMove's offset, captured in OnEnable only when moveEnable is set.
    /// </summary>
    private Vector3 __start_position = Vector3.zero;

    private float __move_start_time = 0.0f;
    private float __move_delay_start_time = 0.0f;
    private ActionStep __current_move_action_step = ActionStep.Process;
    private ActionStep __prev_move_action_step = ActionStep.Process;
    private float __move_speed = 0.0f;

    private float __scale_start_time = 0.0f;
    private float __scale_delay_start_time = 0.0f;
    private ActionStep __current_scale_action_step = ActionStep.Process;
    private ActionStep __prev_scale_action_step = ActionStep.Process;
    private Vector3 __start_scale = Vector3.zero;

    private float __xSpeed = 0.0f;
    private float __ySpeed = 0.0f;
    private float __zSpeed = 0.0f;
    public bool randomRotateEnable = false;
    /// <summary>
    /// Seconds between new random speeds in HandleRotate.
    /// </summary>
    public float randomInterval = 0.0f;
    private float __random_start_time = 0.0f;

    private float __alpha_start_time = 0.0f;
    private float __alpha_delay_start_time = 0.0f;
    private ActionStep __current_alpha_action_step = ActionStep.Process;
    private ActionStep __prev_alpha_action_step = ActionStep.Process;
    /// <summary>
    /// Read only when a renderer exists at OnEnable; HandleAlpha keeps its RGB and replaces only
    /// the alpha.
    /// </summary>
    private Color __original_color;

    /// <summary>
    /// Releases this component's references; a MotionFrame already handed to the manager stays in
    /// the manager's list.
    /// </summary>
    private void OnDestroy() {
        moveCurve = null;
        scaleCurve = null;
        uvFlowCurve = null;
        _myRenderer = null;
        m_MotionFrame = null;
    }

    /// <summary>
    /// Restarts each enabled channel at the current time, so re-enabling replays the curves from
    /// their start; the current rotation speeds carry over.
    /// </summary>
    private void OnEnable() {
        __start_time = Time.time;
        __original_localposition = transform.localPosition;
        __original_localscale = transform.localScale;
        __original_localrotate = transform.localRotation;

        if(moveEnable) {
            __move_start_time = __start_time;
            __start_position = transform.localPosition;
            __current_move_action_step = ActionStep.Process;
        }
        //重复旋转时间初始化
        if(rotateEnable)
            __random_start_time = __start_time;
        if(scaleEnable) {
            __scale_start_time = __start_time;
            __start_scale = transform.localScale;
            __current_scale_action_step = ActionStep.Process;
        }
        if(alphaEnable) {
            __alpha_start_time = __start_time;
            __alpha_delay_start_time = __start_time;
            // Reads sharedMaterial rather than material, so no per-object material copy is made
            // here.
            if(renderer) {
                __original_color = renderer.sharedMaterial.GetColor(colorPropertieName);
            }
            __current_alpha_action_step = ActionStep.Process;
        }
        
        if(animatedTextureEnable) {

            
            
            if(!renderer) {
                // Without a renderer the flag is cleared, so OnDisable does not try to unregister.
                animatedTextureEnable = false;
            } else {
                // Registration is keyed by material name: if another SFX already registered this
                // name, this one only raises the count and its own tile settings are not used.
                if(Singleton<SFXMotionFrameMgr>.Instance.HasMaterial(renderer.sharedMaterial.name)) {
                    Singleton<SFXMotionFrameMgr>.Instance.AMotionFrameEnable(renderer.sharedMaterial.name);
                } else {
                    m_MotionFrame = new SFXMotionFrameMgr.MotionFrame();
                    m_MotionFrame.material = renderer.sharedMaterial;
                    m_MotionFrame.internalStep = 0;
                    m_MotionFrame.totalFrameCount = _uvTieX * _uvTieY;
                    // For example, 4 by 4 tiles with motionTime 1 give 16 frames of 0.0625 s each
                    // and a tile size of (0.25, 0.25).
                    m_MotionFrame.interval = motionTime / m_MotionFrame.totalFrameCount;
                    m_MotionFrame.motionTextureStartTime = 0f;
                    m_MotionFrame.motionIndex = 0;
                    m_MotionFrame.uvTieX = _uvTieX;
                    m_MotionFrame.uvTieY = _uvTieY;
                    m_MotionFrame.size = new Vector2(1f / _uvTieX, 1f / _uvTieY);
                    m_MotionFrame.motionTextureDelayTime = motionTextureDelayTime;
                    // 自动托管运行时间
                    Singleton<SFXMotionFrameMgr>.Instance.AMotionFrameEnable(m_MotionFrame);
                }
            }
        }
    }

    private void Update() {
        // z is saved, forward is set to the reverse of the camera's forward, then x and y are kept
        // and the saved z is restored, so a z spin from HandleRotate carries across frames.
        if(faceCamera && CameraManager.MainCamera != null) {
            float z;
            z = transform.eulerAngles.z;
            __prev_forward = -CameraManager.MainCamera.transform.forward;
            transform.forward = __prev_forward;
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, z);

        }
        HandleMove();
        HandleRotate();
        HandleScale();
        HandleAlpha();
    }

    
    private void HandleMove() {
        // Guarded on a non-empty curve because its last key is indexed below.
        if(moveEnable && moveCurve.length > 0) {
            float animationTime;
            float moveFactor;
            switch(__current_move_action_step) {
                case ActionStep.Process:
                    animationTime = Time.time - __move_start_time;
                    moveFactor = moveCurve.Evaluate(animationTime);
                    // The curve value scales the whole vector: moveSpeed (0, 2, 0) with a value of
                    // 0.5 puts the object at the start position plus (0, 1, 0).
                    transform.localPosition = __start_position + moveSpeed * moveFactor;
                    // Passing the last key's time ends the forward pass and starts the wait.
                    if(animationTime > moveCurve[moveCurve.length - 1].time) {
                        __prev_move_action_step = ActionStep.Process;
                        __current_move_action_step = ActionStep.Wait;
                        __move_delay_start_time = Time.time;
                    }
                    break;
                case ActionStep.Wait:
                    // After moveDelayTime, RoolBack alternates forward and backward passes, while
                    // Loop always returns to Process, which jumps back to the curve's start.
                    if(Time.time - __move_delay_start_time > moveDelayTime) {
                        if(moveActionType == SFXActionType.RoolBack) {
                            if(__prev_move_action_step == ActionStep.Process) {
                                __current_move_action_step = ActionStep.RollBack;
                            } else if(__prev_move_action_step == ActionStep.RollBack) {
                                __current_move_action_step = ActionStep.Process;
                            }
                        } else {
                            __current_move_action_step = ActionStep.Process;
                        }
                        __move_start_time = Time.time;
                    }
                    break;
                case ActionStep.RollBack:
                    // Plays the curve backwards: with the last key at 1.0 s, 0.25 s into the
                    // rollback evaluates at 0.75 s; the pass ends once the time drops below the
                    // first key.
                    animationTime = moveCurve[moveCurve.length - 1].time - (Time.time - __move_start_time);
                    moveFactor = moveCurve.Evaluate(animationTime);
                    
                    transform.localPosition = __start_position + moveSpeed * moveFactor;
                    if(animationTime < moveCurve[0].time) {
                        __prev_move_action_step = ActionStep.RollBack;
                        __current_move_action_step = ActionStep.Wait;
                        __move_delay_start_time = Time.time;
                    }
                    break;

            }
        }
    }

    /// <summary>
    /// Runs the same cycle as HandleMove, but scaleCurve needs at least one key because its last
    /// key is indexed with no length check. The curve value multiplies the start scale on all axes,
    /// so 1.5 turns (2, 2, 2) into (3, 3, 3).
    /// </summary>
    private void HandleScale() {
        if(scaleEnable) {
            float animationTime;
            switch(__current_scale_action_step) {
                case ActionStep.Process:
                    animationTime = Time.time - __scale_start_time;
                    transform.localScale = __start_scale * scaleCurve.Evaluate(animationTime);
                    if(animationTime > scaleCurve[scaleCurve.length - 1].time) {
                        __prev_scale_action_step = ActionStep.Process;
                        __current_scale_action_step = ActionStep.Wait;
                        __scale_delay_start_time = Time.time;
                    }
                    break;
                case ActionStep.Wait:
                    if(Time.time - __scale_delay_start_time > scaleDelayTime) {
                        if(scaleActionType == SFXActionType.RoolBack) {
                            // Both ifs test __prev_scale_action_step, which the first one does not
                            // change; Wait is only entered from Process or RollBack, so exactly
                            // one of them applies.
                            if(__prev_scale_action_step == ActionStep.Process) {
                                __current_scale_action_step = ActionStep.RollBack;
                            }
                            if(__prev_scale_action_step == ActionStep.RollBack) {
                                __current_scale_action_step = ActionStep.Process;
                            }
                        } else {
                            __current_scale_action_step = ActionStep.Process;
                        }
                        __scale_start_time = Time.time;
                    }
                    break;
                case ActionStep.RollBack:
                    animationTime = scaleCurve[scaleCurve.length - 1].time - (Time.time - __scale_start_time);
                    transform.localScale = __start_scale * scaleCurve.Evaluate(animationTime);

                    if(animationTime < scaleCurve[0].time) {
                        __prev_scale_action_step = ActionStep.RollBack;
                        __current_scale_action_step = ActionStep.Wait;
                        __scale_delay_start_time = Time.time;
                    }
                    break;
            }
        }
    }

    
    /// <summary>
    /// Speeds are degrees per second scaled by Time.deltaTime, so 90 at 0.02 s per frame turns 1.8
    /// degrees. With randomRotateEnable, new speeds are drawn between each axis's min and max every
    /// randomInterval seconds; otherwise the min speeds are used as fixed speeds.
    /// </summary>
    private void HandleRotate() {
        if(rotateEnable) {
            if(randomRotateEnable) {
                if(Time.time - __random_start_time > randomInterval) {
                    __xSpeed = UnityEngine.Random.Range(xMinSpeed, xMaxSpeed);
                    __ySpeed = UnityEngine.Random.Range(yMinSpeed, yMaxSpeed);
                    __zSpeed = UnityEngine.Random.Range(zMinSpeed, zMaxSpeed);
                    __random_start_time = Time.time;
                }
            } else {
                __xSpeed = xMinSpeed;
                __ySpeed = yMinSpeed;
                __zSpeed = zMinSpeed;
            }
            // With faceCamera only z is applied, since the billboard step in Update overwrites x
            // and y every frame.
            if(faceCamera) {
                transform.Rotate(new Vector3(0, 0, __zSpeed) * Time.deltaTime);
            } else {
                transform.Rotate(new Vector3(__xSpeed, __ySpeed, __zSpeed) * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Runs the same cycle as HandleMove and writes the curve value as the alpha of the original
    /// color; alphaCurve needs at least one key.
    /// </summary>
    private void HandleAlpha() {
        if(alphaEnable && renderer != null && renderer.sharedMaterial != null) {
            float animationTime;
            float alphaFactor;
            Color newColor;
            switch(__current_alpha_action_step) {
                case ActionStep.Process:
                    animationTime = Time.time - __alpha_start_time;
                    alphaFactor = alphaCurve.Evaluate(animationTime);
                    newColor = new Color(__original_color.r, __original_color.g, __original_color.b, alphaFactor);
                    renderer.sharedMaterial.SetColor(colorPropertieName, newColor);
                    if(animationTime > alphaCurve[alphaCurve.length - 1].time) {
                        __prev_alpha_action_step = ActionStep.Process;
                        __current_alpha_action_step = ActionStep.Wait;
                        __alpha_delay_start_time = Time.time;
                    }
                    break;
                case ActionStep.Wait:
                    if(Time.time - __alpha_delay_start_time > alphaDelayTime) {
                        if(alphaActionType == SFXActionType.RoolBack) {
                            if(__prev_alpha_action_step == ActionStep.Process) {
                                __current_alpha_action_step = ActionStep.RollBack;
                            }
                            if(__prev_alpha_action_step == ActionStep.RollBack) {
                                __current_alpha_action_step = ActionStep.Process;
                            }
                        } else {
                            __current_alpha_action_step = ActionStep.Process;
                        }
                    }
                    // This runs on every Wait frame, not only when the delay ends, so the next
                    // phase measures its time from the frame in which it begins.
                    __alpha_start_time = Time.time;
                    break;
                case ActionStep.RollBack:
                    animationTime = alphaCurve[alphaCurve.length - 1].time - (Time.time - __alpha_start_time);
                    alphaFactor = alphaCurve.Evaluate(animationTime);
                    newColor = new Color(__original_color.r, __original_color.g, __original_color.b, alphaFactor);
                    renderer.sharedMaterial.SetColor(colorPropertieName, newColor);

                    if(animationTime < alphaCurve[0].time) {
                        __prev_alpha_action_step = ActionStep.RollBack;
                        __current_alpha_action_step = ActionStep.Wait;
                        __alpha_delay_start_time = Time.time;
                    }
                    break;
            }
        }

    }
    private void HandleAnimatedTileTexture() {
        //此处已经由SFXMotionFrameMgr处理
    }

    /// <summary>
    /// Restores the values snapshotted by the last OnEnable; the color is restored only when alpha
    /// animation is enabled.
    /// </summary>
    public void ResetOriginal() {
        transform.localPosition = __original_localposition;
        transform.localRotation = __original_localrotate;
        transform.localScale = __original_localscale;
        if(alphaEnable && renderer && renderer.sharedMaterial) {
            renderer.sharedMaterial.SetColor(colorPropertieName, __original_color);
        }
    }

    private void OnDisable() {
        
        if(animatedTextureEnable) {
            // Lowers the count registered under this material name; the manager skips materials
            // whose count is zero.
            Singleton<SFXMotionFrameMgr>.Instance.AMotionFrameDisable(renderer.sharedMaterial.name);
        }
    }
}
