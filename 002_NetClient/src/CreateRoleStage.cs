/*
 * Builds the character-creation scene and makes its three scene props react to clicks. When the
 * stage loads, PreLoad finds the anchor, camera and light objects, spawns one actor for each of
 * the ids 111, 120 and 129, and adds a CreateRoleClick to each collider it finds. Only after that
 * does DoLogicLoad report the dungeon as loaded and open the selection window. Each
 * CreateRoleClick checks its own object name to choose one effect, sound or gong animation, and a
 * busy flag stops a new click from restarting it. Outside callers use the public stage methods to
 * turn the camera, play actor animations, swap lights and ambience, and release the thunder sound.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using FMOD.Studio;
using FMODUnity;
using EventInstance = FMOD.Studio.EventInstance;

/// <summary>
/// Attached at runtime by CreateRoleStage.PreLoad. Its behaviour depends only on the GameObject
/// name, so any other name gets no effect but its clicks are still reported.
/// </summary>
public class CreateRoleClick : MonoBehaviour,IPointerClickHandler
{
    private GameObject Effect_111;
    private Animator animator_129;
    private GameObject Effect_120;

    /// <summary>
    /// Holds the hash of the "IsGong" parameter, computed once in Awake so the gong coroutine need
    /// not hash the string on each click.
    /// </summary>
    private int IsGongHash = 0;

    /// <summary>
    /// True while a coroutine is running and for its whole wait. OnPointerClick ignores clicks
    /// while it is set, so effects never overlap.
    /// </summary>
    private bool isMoving = false;


    // Use this for initialization
    void Awake()
    {
        // Each branch looks up only the effect or animator for its own object name. A missing
        // child leaves the field null, and OnPointerClick then skips that object.
        if (gameObject.name == "Race_111_Collider")
        {
            GameObject parent = GameObject.Find("Race_111_scenemodel_Prefab");

            if (parent.transform.Find("E_Race_111_scenemodel_Leaf_01") != null)
            {
                Effect_111 = parent.transform.Find("E_Race_111_scenemodel_Leaf_01").gameObject;
            }
        }
        else if (gameObject.name == "Race_120_Collider")
        {
            GameObject parent = GameObject.Find("Race_120_scenemodel_Prefab");

            if (parent.transform.Find("E_Race_120_scenemodel_Fire_01") != null)
            {
                Effect_120 = parent.transform.Find("E_Race_120_scenemodel_Fire_01").gameObject;
            }
        }
        else if (gameObject.name == "Race_129_Collider")
        {
            // The gong animator is found by full hierarchy path, not as a child of this collider.
            GameObject gong = GameObject.Find("Race_129_scenemodel_Prefab/Race_129_Gong/Race_129_Gong_A/Race_129_Gong_A");
            animator_129 = gong.GetComponent<Animator>();
            IsGongHash = Animator.StringToHash("IsGong");
        }
    }

    /// <summary>
    /// The fire effect shows for 1.4 seconds of scaled time, then hides and clears the busy flag.
    /// </summary>
    IEnumerator Co_120()
    {
        isMoving = true;
        Effect_120.SetActive(true);

		yield return new WaitForSeconds(1.4f);
		Effect_120.SetActive(false);
        isMoving = false;
    }

    IEnumerator Co_111()
    {
        isMoving = true;

        RuntimeManager.PlayOneShot("event:/ambience/leaf");

        Effect_111.SetActive(true);

        yield return new WaitForSeconds(1.4f);
        Effect_111.SetActive(false);
        isMoving = false;
    }

    /// <summary>
    /// The gong routine plays its sound and animation at once, then spends 1.7 seconds only as a
    /// busy window, so it never hides anything.
    /// </summary>
    IEnumerator Co_129()
    {
        isMoving = true;

        RuntimeManager.PlayOneShot("event:/ambience/gong");

        // Play jumps the animator straight to the Race_129_Gong_B state without going through its
        // transitions.
        animator_129.SetBool(IsGongHash, true);
        animator_129.Play("Race_129_Gong_B");
        animator_129.SetBool(IsGongHash, false);
        yield return new WaitForSeconds(1.7f);
        isMoving = false;
    }

    /// <summary>
    /// The coroutine is started by name, so the strings "Co_111", "Co_120" and "Co_129" must match
    /// the method names exactly.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        // Every click is reported, even one that is then ignored because an effect is already
        // running.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);

        if (isMoving)
            return;

        if (gameObject.name == "Race_111_Collider")
        {
            if (Effect_111 != null)
            {
                StartCoroutine("Co_111");
            }
        }
        else if (gameObject.name == "Race_120_Collider")
        {
            if (Effect_120 != null)
            {
                StartCoroutine("Co_120");
            }
        }
        else if (gameObject.name == "Race_129_Collider")
        {
            if (animator_129 != null)
            {
                StartCoroutine("Co_129");
            }
        }
    }
}
/// <summary>
/// Drives the character-creation dungeon stage: it loads the scene props, the three selectable
/// actors, the lights and the ambience, and lets UI code switch between them.
/// </summary>
public class CreateRoleStage : DungeonStage
{
    public static bool LastStageIsCreatRoleStage = false;  // 主要用于未创建角色杀掉进程，再次登入时默认构建为用户创建角色的初始场景。

    // Actor instance
    private GameObject actor_111 = null;
    private GameObject actor_120 = null;
    private GameObject actor_129 = null;

    //角色的位置
    private GameObject Char_Position_Race_120 = null;
    private GameObject Char_Position_Race_129 = null;
    private GameObject Char_Position_Race_111 = null;

    //相机
    private GameObject CameraPivot = null;

    //空间触发器
    private GameObject Race_111_Collider = null;
    private GameObject Race_120_Collider = null;
    private GameObject Race_129_Collider = null;

    //场景地灯光
    private GameObject Directional_light_Race_111 = null;
    private GameObject Directional_light_Race_120 = null;
    private GameObject Directional_light_Race_129 = null;

    /// <summary>
    /// Created once in PreLoad. ChangeDirectionalLight starts it only for id 120 and fades it out
    /// for the other two ids.
    /// </summary>
    private EventInstance race_120_fmod;

    /// <summary>
    /// The order matters here. PreLoad must finish, so that actors and colliders exist, before the
    /// server is told loading is done and the selection window opens. The new-response flag is
    /// raised last.
    /// </summary>
    protected override IEnumerator DoLogicLoad(Stage.OnProgress onProgress)
    {
        // preload
        yield return StartCoroutine(PreLoad(onProgress));

        // new user wait to select birth
        MsgSender.SendMsg(SendType.DungeonLoadFinished);
        Singleton<UIWindowController>.Instance.OpenWindow("NoviceChargenWin");


        // accept new response
        NetClient.LogicSession.isNeedGuildDungeonStage = true;
    }

	/// <summary>
	/// Runs the base scene-end handling first, then posts a guide step number to the PHP guide
	/// endpoint.
	/// </summary>
	protected override void DoOnSceneLoadEnd()
	{
		base.DoOnSceneLoadEnd ();
        LuaFramework.UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70014);
	}


    // preload
    IEnumerator PreLoad(Stage.OnProgress onProgress)
    {
        // Yields one frame before searching the scene, so the searches run on a later frame than
        // the call.
        yield return null;

        Char_Position_Race_120 = GameObject.Find("Char_Position_Race_120");
        Char_Position_Race_129 = GameObject.Find("Char_Position_Race_129");
        Char_Position_Race_111 = GameObject.Find("Char_Position_Race_111");

        CameraPivot = GameObject.Find("CameraPivot");
        // The raycaster is added to the camera so that pointer events, including CreateRoleClick,
        // reach the 3D colliders.
        GameObject tCamera = CameraPivot.transform.Find("Camera").gameObject;
        if(tCamera != null)
        UGUITool.AddMissingComponent<PhysicsRaycaster>(tCamera);        // 确保Physics Raycaster 存在，否则InputEvent无法响应（如FrameScroll）


        // Each actor is created at the world origin, then parented to its anchor. The zero local
        // position and rotation below place it exactly on the anchor.
        actor_111 = CreatRoleGo(111);
        actor_120 = CreatRoleGo(120);
        actor_129 = CreatRoleGo(129);

        actor_111.transform.SetParent(Char_Position_Race_111.transform);
        actor_120.transform.SetParent(Char_Position_Race_120.transform);
        actor_129.transform.SetParent(Char_Position_Race_129.transform);

        actor_129.transform.localPosition = Vector3.zero;
        actor_120.transform.localPosition = Vector3.zero;
        actor_111.transform.localPosition = Vector3.zero;

        actor_129.transform.localEulerAngles = Vector3.zero;
        actor_120.transform.localEulerAngles = Vector3.zero;
        actor_111.transform.localEulerAngles = Vector3.zero;

        Race_111_Collider = GameObject.Find("Race_111_Collider");
        Race_120_Collider = GameObject.Find("Race_120_Collider");
        Race_129_Collider = GameObject.Find("Race_129_Collider");

        Directional_light_Race_111 = CameraPivot.transform.Find("Directional light_Race_111").gameObject;
        Directional_light_Race_120 = CameraPivot.transform.Find("Directional light_Race_120").gameObject;
        Directional_light_Race_129 = CameraPivot.transform.Find("Directional light_Race_129").gameObject;

        // Warms up the victory and skill-end effects with a count of 1 each, so they are ready
        // before they are first used.
        LocalAssetMgr.Instance.PreLoadEffectCtrl("Race_111@E_Victory_1", 1);
        LocalAssetMgr.Instance.PreLoadEffectCtrl("E_SkillEnd_1", 1);
        LocalAssetMgr.Instance.PreLoadEffectCtrl("Race_129@E_Victory_1_2", 1);
        LocalAssetMgr.Instance.PreLoadEffectCtrl("Race_129@E_Victory_1_1", 1);
        LocalAssetMgr.Instance.PreLoadEffectCtrl("Race_120@E_Victory_1", 1);

        // The clickers are added only to colliders that were found. AddMissingComponent keeps a
        // second load from adding a duplicate.
        if(Race_111_Collider != null)
        {
            UGUITool.AddMissingComponent<CreateRoleClick>(Race_111_Collider);
        }

        if(Race_120_Collider != null)
        {
            UGUITool.AddMissingComponent<CreateRoleClick>(Race_120_Collider);
        }

        if (Race_129_Collider != null)
        {
            UGUITool.AddMissingComponent<CreateRoleClick>(Race_129_Collider);
        }

        if (race_120_fmod == null)
        {
            race_120_fmod = RuntimeManager.CreateInstance("event:/ambience/thunder_novice");
        }

        // Starts the selection music. The meaning of the true and -1 arguments is set by
        // SoundManager.PlayMusic.
        SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic("event:/music/chooseHero", true, -1f);
    }

    // creat actor's go to get official source model
    private GameObject CreatRoleGo(int _actorId)
    {
        // Returns null when the reference data has an Id of 0. Otherwise it returns a configured
        // instance of the model.
        GameObject go = null;
        RefActor raw = RefActor.GetRefData(_actorId);
        // An Id of 0 is treated as "no such actor", so no model is instantiated.
        if (raw.Id != 0)
        {
            go = UnityEngine.Object.Instantiate(LocalAssetMgr.Instance.Load_Actor(raw.ModelId, false));
            go.transform.position = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            // Renamed to "Race_<ModelId>" because SwitchMat looks up the body mesh by this same
            // name pattern.
            go.name = string.Format("Race_{0}", raw.ModelId);

            UGUITool.AddMissingComponent<SFXEventHelper>(go);

            Animator animator = go.transform.GetComponent<Animator>();
            // AlwaysAnimate keeps the actors animating even when they are off screen or culled.
            animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
            animator.runtimeAnimatorController = LocalAssetMgr.Instance.Load_CommonAnimatorController("NovicStage_Animator");

            // All three ids replace the same four base slots but with different clips. For
            // example, id 111 maps NoneShow→Idle_2, IdleWalk_1→View_1, IdleRun_1→Victory_2 and
            // Run_1→Select_1.
            if (_actorId == 111)
            {
                ChangeAnimationClip(_actorId, animator, new string[] { "NoneShow", "IdleWalk_1", "IdleRun_1", "Run_1" }, new string[] { "Idle_2", "View_1", "Victory_2", "Select_1" });
            }
            if (_actorId == 120)
            {
                ChangeAnimationClip(_actorId, animator, new string[] { "NoneShow", "IdleWalk_1", "IdleRun_1", "Run_1" }, new string[] { "Idle_1", "View_1", "Victory_1", "Select_1" });
            }
            if (_actorId == 129)
            {
                ChangeAnimationClip(_actorId, animator, new string[] { "NoneShow", "IdleWalk_1", "IdleRun_1", "Run_1" }, new string[] { "Idle_2", "View_1", "Victory_2", "Select_1" });
            }

            SwitchMatByType(ActorMatType.GUI, raw, go);
        }

        return go;
    }

	/// <summary>
	/// Wraps the animator's current controller in an override that swaps clips pairwise. The
	/// replaced name at index i takes the clip loaded for index i of the new names. The second
	/// array must be at least as long as the first, or the loop goes out of range.
	/// </summary>
	private void ChangeAnimationClip(int _model_id, Animator _animator, string[] _replaced_clip_names, string[] _new_clip_names)
    {
        string tSourceClipName;
        string tTargetClipName;

        // The override is keyed by the clip names of the base controller, which is why the
        // replaced names must exist in NovicStage_Animator.
        var animatorOverrideController = new AnimatorOverrideController();
        animatorOverrideController.runtimeAnimatorController = (_animator).runtimeAnimatorController;

        for (int i = 0; i < _replaced_clip_names.Length; i++)
        {
            tTargetClipName = _replaced_clip_names[i];
            tSourceClipName = _new_clip_names[i];
            AnimationClip clip0 = LocalAssetMgr.Instance.Load_AnimationClip(_model_id, tSourceClipName);
            animatorOverrideController[tTargetClipName] = clip0;
        }

        (_animator).runtimeAnimatorController = animatorOverrideController;
    }

    /// <summary>
    /// Only ActorMatType.GUI sets a suffix and requests instantiation. Any other type passes an
    /// empty suffix and false.
    /// </summary>
    public virtual void SwitchMatByType(ActorMatType _matType, RefActor _refActor, GameObject _go)
    {
        bool needInstantiate = false;
        string part1 = _refActor.ModelId.ToString();
        string part2 = String.Empty;
        switch (_matType)
        {
            case ActorMatType.GUI:
                part2 = "GUI";
                needInstantiate = true;
                break;
        }

        SwitchMat(part1, part2, needInstantiate, _refActor, _go);
    }

    /// <summary>
    /// The body and weapon are handled separately. Each releases its current material to
    /// MaterialFactory before assigning a new one, so every Get is paired with a later Release.
    /// </summary>
    protected virtual void SwitchMat(string _part1, string _part2, bool _needInstantiate, RefActor _refData, GameObject _go)
    {
        // body
        var body = UGUITool.GetChildControl<SkinnedMeshRenderer>(_go, string.Format("Race_{0}", _part1, _part2));
        // weapon
        var weapon2 = UGUITool.GetChildControl<SkinnedMeshRenderer>(_go, string.Format("Race_{0}_Weapon_2", _part1));
        Material mat;
        string matName;

        if (body != null)
        {
            if (body.material)
                Singleton<MaterialFactory>.Instance.Release(body.material);

            // For model 111 with the GUI suffix, this gives "Race_111_GUI".
            matName = string.Format("Race_{0}_{1}", _part1, _part2);
            string matName2 = matName;
            mat = LocalAssetMgr.Instance.Load_ActorMaterial(matName);
            if (mat != null)
            {
                // When instantiation is requested, the renderer takes the material from
                // MaterialFactory by name. The loaded asset then serves only to check that such a
                // material exists.
                body.material = _needInstantiate ? Singleton<MaterialFactory>.Instance.Get(matName) : mat;
            }
            else
            {
                mat = LocalAssetMgr.Instance.Load_ActorMaterial(matName2);
                if (mat != null)
                {
                    body.material = _needInstantiate ? Singleton<MaterialFactory>.Instance.Get(matName2) : mat;
                }
            }
        }

        if (weapon2 != null)
        {
            if (weapon2.material)
                Singleton<MaterialFactory>.Instance.Release(weapon2.material);

            // The weapon material name is built as Race_<model>_wep_<suffix>_2, for example
            // "Race_111_wep_GUI_2".
            matName = StringUtil.StringBuild("Race_", _part1, "_wep_", _part2, "_2");
            mat = LocalAssetMgr.Instance.Load_ActorMaterial(matName);
            if (mat != null)
            {
                weapon2.material = _needInstantiate ? Singleton<MaterialFactory>.Instance.Get(matName) : mat;
            }
        }
    }

    /// <summary>
    /// Returns the pivot's world Y euler angle, which Unity reports in the range 0 to 360.
    /// </summary>
    public float GetCameraPivotRotY()
    {
        return CameraPivot.transform.eulerAngles.y;
    }

    /// <summary>
    /// Replaces only the Y angle and keeps the pivot's current X and Z.
    /// </summary>
    public void SetCameraPivotRotY(float _value)
    {
        CameraPivot.transform.eulerAngles =  new Vector3(CameraPivot.transform.eulerAngles.x, _value, CameraPivot.transform.eulerAngles.z);
    }

    /// <summary>
    /// An id other than 111, 120 or 129 leaves the animator null, so the call does nothing. The
    /// clip name is passed to Animator.Play as a state name.
    /// </summary>
    public void PlayActorAnimator(int _actorId, string _clipName)
    {
        Animator animator = null;

        switch (_actorId)
        {
            case 111:
                animator = actor_111.GetComponent<Animator>();
                break;
            case 120:
                animator = actor_120.GetComponent<Animator>();
                break;
            case 129:
                animator = actor_129.GetComponent<Animator>();
                break;
        }

        if (animator != null)
        {
            animator.Play(_clipName);
        }
    }

    /// <summary>
    /// For a known id, exactly one of the three lights ends up active, the time-shift preset is set
    /// to 0, 1 or 2 in the same order, and the thunder ambience plays only for 120. An unknown id
    /// changes nothing.
    /// </summary>
    public void ChangeDirectionalLight(int _actorId)
    {
        switch (_actorId)
        {
            case 111:
                {
                    if (Directional_light_Race_111 != null)
                    {
                        Directional_light_Race_111.SetActive(true);
                    }
                    if (Directional_light_Race_120 != null)
                    {
                        Directional_light_Race_120.SetActive(false);
                    }
                    if (Directional_light_Race_129 != null)
                    {
                        Directional_light_Race_129.SetActive(false);
                    }
                    m_TimeShiftManager.TimeShift_Playing(0, true);
                    if (race_120_fmod != null)
                    {
                        race_120_fmod.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                    }
                }
                break;
            case 120:
                {
                    if (Directional_light_Race_111 != null)
                    {
                        Directional_light_Race_111.SetActive(false);
                    }
                    if (Directional_light_Race_120 != null)
                    {
                        Directional_light_Race_120.SetActive(true);
                    }
                    if (Directional_light_Race_129 != null)
                    {
                        Directional_light_Race_129.SetActive(false);
                    }
                    m_TimeShiftManager.TimeShift_Playing(1, true);
                    // The thunder loop is started only when the actor with id 120 is chosen.
                    // Switching to either other id fades it out.
                    if (race_120_fmod != null)
                    {
                        race_120_fmod.start();
                    }
                }
                break;
            case 129:
                {
                    if (Directional_light_Race_111 != null)
                    {
                        Directional_light_Race_111.SetActive(false);
                    }
                    if (Directional_light_Race_120 != null)
                    {
                        Directional_light_Race_120.SetActive(false);
                    }
                    if (Directional_light_Race_129 != null)
                    {
                        Directional_light_Race_129.SetActive(true);
                    }
                    m_TimeShiftManager.TimeShift_Playing(2, true);
                    if (race_120_fmod != null)
                    {
                        race_120_fmod.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Releases the thunder instance created in PreLoad.
    /// </summary>
    public void ReleaseFmode()
    {
        if (race_120_fmod != null)
            race_120_fmod.release();
    }
}
