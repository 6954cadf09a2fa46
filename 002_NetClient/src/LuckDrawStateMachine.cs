/*
 * Runs the luck-draw presentation through a five-state machine built in Awake: idle, present, card
 * reveal, result confirm, exit, then back to idle. Its Tick is called at the start of each Update.
 * Callers start a round with BeginLuckDraw, which the idle state notices through LuckDrawStarted,
 * and end it with LuckDrawOver. The states request visual effects, and the component drives them
 * through flags that Update reads each frame: weather fades on the city weather manager, a
 * _Blender shader blend on the god's swapped material, a god skill animation, and a water
 * animation that freezes near its end. Tuning values come from the serialized LuckDrawPhaseData,
 * which holds a set for each draw type.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using fsm;

/// <summary>
/// Inspector-editable tuning for the draw. The machine picks the Gold, Activity or Diamond set of
/// weather targets and water colors by its current LuckDrawType.
/// </summary>
[Serializable]
public class LuckDrawPhaseData
{
	public float One_EnvironmentDuration;
	public float EnvironmentDuration;
	public float Gold_totalBrightness;
	public float Gold_lightBloom;
	public float Gold_flareStrength;
	public float Gold_shadowStrength;
	public float Gold_oceanReflection;
	public Color Gold_selectedTint;
	public Color Gold_WaterColorDark;
	public Color Gold_WaterColorBright;
	public float Activity_totalBrightness;
	public float Activity_lightBloom;
	public float Activity_flareStrength;
	public float Activity_shadowStrength;
	public float Activity_oceanReflection;
	public Color Activity_selectedTint;
	public Color Activity_WaterColorDark;
	public Color Activity_WaterColorBright;
	public float Diamond_totalBrightness;
	public float Diamond_lightBloom;
	public float Diamond_flareStrength;
	public float Diamond_shadowStrength;
	public float Diamond_oceanReflection;
	public Color Diamond_selectedTint;
	public Color Diamond_WaterColorDark;
	public Color Diamond_WaterColorBright;
	/// <summary>
	/// Seconds the weather keeps fading in, counted from WeatherFadeIn, before Update switches it
	/// to fading out.
	/// </summary>
	public float Weather_keep_duration;
	public float godSkillDelay;
	/// <summary>
	/// Peak _Blender value: blend-in rises from 0 to it, and blend-out falls from it to 0.
	/// </summary>
	public float blendMaterial;
	/// <summary>
	/// Seconds over which a material blend runs. Under 0.01, each blend uses the frame's deltaTime
	/// as its interpolation factor instead.
	/// </summary>
	public float blendDuration;
	/// <summary>
	/// Normalized clip time at which the water animation freezes for a single draw; other draws use
	/// 0.95.
	/// </summary>
	public float OneShot_WaterNormalizeTime;
	/// <summary>
	/// Animator speed given to the water clip when PlayWater starts it.
	/// </summary>
	public float waterNormalizeSpeed;
	public float waterAnimatorDelay;
	public List<EffectInfomation> Gold_EffectNameList;
	public List<EffectInfomation> Gold_One_EffectNameList;
	public List<EffectInfomation> Diamond_EffectNameList;
	public List<EffectInfomation> Diamond_One_EffectNameList;
	public List<EffectInfomation> Activity_EffectNameList;
	public List<EffectInfomation> Activity_One_EffectNameList;
}

/// <summary>
/// Transition between luck-draw states. It passes when its trigger is set or, failing that, when
/// the condition given to when() returns true.
/// </summary>
public class LuckDrawStateTransition : Transition
{
	public bool trigger;
	System.Func<bool> onDoCheck;
	
	public LuckDrawStateTransition()
	{
		// Routes the base class's onCheck to this class's check, so every evaluation looks at the
		// trigger first.
		onCheck = this.OnCheck;
	}
	
	/// <summary>
	/// Stores the condition and returns the same transition so it chains onto to(). With a null
	/// condition, only the trigger can fire the transition.
	/// </summary>
	public LuckDrawStateTransition when(System.Func<bool> _onCheck = null)
	{
		this.onDoCheck = _onCheck;
		return this;
	}
	
	/// <summary>
	/// The trigger is consumed: it is reset before returning true, so setting it once lets the
	/// transition pass once. With no trigger and no condition, the transition never passes.
	/// </summary>
	bool OnCheck()
	{
		if (trigger)
		{
			trigger = false;
			return true;
		}

		if(this.onDoCheck != null)
			return this.onDoCheck();
		else
			return false;
	}
};

/// <summary>
/// Base for the luck-draw states. It binds the fsm callbacks to overridable Enter, Action and Exit
/// and keeps the owning machine for its subclasses.
/// </summary>
public class LuckDrawState : State
{
	/// <summary>
	/// Time.time at the last Enter. It is set only when a subclass's Enter calls the base.
	/// </summary>
	protected float __beginTime;
	protected LuckDrawStateMachine luckDrawStateMachine;
	protected int __index;
	
	public LuckDrawState(LuckDrawStateMachine _fsm, int _index, string _name, State _parent = null) : base(_name, _parent)
	{
		onEnter = Enter;
		onAction = Action;
		onExit = Exit;
		__index = _index;
		luckDrawStateMachine = _fsm;
	}
	
	protected virtual void Enter(State _exit, State _enter)
	{
		__beginTime = Time.time;
	}
	
	protected virtual void Action(State _state)
	{
	}
	
	protected virtual void Exit(State _exit, State _enter)
	{
	}
	
	/// <summary>
	/// Hides the base to() so that transitions are LuckDrawStateTransition, which carry the trigger
	/// and the when() condition. Each call appends one more transition to this state's list.
	/// </summary>
	new public LuckDrawStateTransition to(LuckDrawState _targetState)
	{
		LuckDrawStateTransition trans = new LuckDrawStateTransition();
		trans.source = this;
		trans.target = _targetState;
		
		transitionList.Add(trans);
		
		return trans;
	}

	/// <summary>
	/// Default condition for leaving the state: true, so a state that does not override it is done
	/// at once.
	/// </summary>
	public virtual bool Completed()
	{
		return true;
	}

	/// <summary>
	/// Set by a state that is done: sets the trigger of its transitions, so the next check takes
	/// the first of them once.
	/// </summary>
	public bool trigger
	{
		get
		{
			return transitionList.Exists(x => x.trigger);
		}
		set
		{
			for (int i = 0; i < transitionList.Count; i++)
			{
				transitionList[i].trigger = value;
			}
		}
	}
}


public class LuckDrawStateMachine : FSMBase
{
	private GameObject __god;
	
	private LuckDrawType __type;

	/// <summary>
	/// True for a single draw and false otherwise. It chooses the camera clip and the water stop
	/// time.
	/// </summary>
	private bool __Oneshot;
	
	/// <summary>
	/// Set by BeginLuckDraw and cleared by LuckDrawOver. While it is set, further BeginLuckDraw
	/// calls are ignored.
	/// </summary>
	private bool __started;

	private bool __confirmed;

	/// <summary>
	/// Set by LuckDrawOver and cleared by BeginLuckDraw. While it is set, Update skips both weather
	/// fades.
	/// </summary>
	private bool __over;

	/// <summary>
	/// Weather values read once in Start. Fade-out brings brightness, light bloom and tint back to
	/// them.
	/// </summary>
	private float __oldBrightness;
	private float __oldLightBloom;
	private float __oldFlareStrength;
	private float __oldShadowStrength;
	private float __oldOceanReflection;
	private Color __oldTintColor;

	[NonSerialized]
	public bool Test = false;

	private CityWeatherManager weatherManager;

	public SkinnedMeshRenderer ActivityRender;
	public Animator ActivityAnimator;

	public SkinnedMeshRenderer DiamondRender;
	public Animator DiamondAnimator;

	public SkinnedMeshRenderer GoldRender;
	public Animator GoldAnimator;

	public MeshRenderer waterRender;
	public Animator waterAnimator;

	public Transform effectStartPointOneShot;
	public Transform[] effectStartPointTenShot;

	public LuckDrawPhaseData __luckDrawEnvData = new LuckDrawPhaseData();

	private static LuckDrawStateMachine instance;

	/// <summary>
	/// LuckDrawType and IsOneShot are read-write views of __type and __Oneshot, which BeginLuckDraw
	/// also sets.
	/// </summary>
	public LuckDrawType LuckDrawType 
	{
		get
		{
			return __type;
		}

		set
		{
			__type = value;
		}
	}

	public bool IsOneShot
	{
		get
		{ 
			return __Oneshot;
		}

		set
		{
			__Oneshot = value;
		}
	}
	
	/// <summary>
	/// Returns the instance that last ran Awake; when there is none, it logs and returns null.
	/// </summary>
	public static LuckDrawStateMachine Instance
	{
		get
		{
			if(instance == null)
			{
                CatDebugger.Log(typeof(LuckDrawStateMachine) + " is null");
			}
			return instance;
		}
	}

	/// <summary>
	/// The states are built here because Unity calls Awake before OnEnable, and OnEnable starts the
	/// machine.
	/// </summary>
	void Awake()
	{
		instance = this;
		InitState();
	}

	// Use this for initialization
	void Start()
	{
		// Snapshots the city weather before any fade changes it. Without a weather manager, the
		// snapshot keeps its default values.
		weatherManager = SingletonMonoBehaviour<CityWeatherManager>.Instance;

		if(weatherManager != null)
		{
			__oldBrightness = weatherManager.TotalBrightness;
			__oldLightBloom = weatherManager.LightBloom;
			__oldFlareStrength = weatherManager.FlareStrength;
			__oldShadowStrength = weatherManager.ShadowStrength;
			__oldOceanReflection = weatherManager.OceanReflection;
			__oldTintColor = weatherManager.SelectedTint;
		}
		if(waterRender != null)
		{
			// The water stays hidden until PlayWater shows it.
			waterRender.enabled = false;
		}
	}

	/// <summary>
	/// Moves brightness, light bloom and tint a fraction _delta of the way toward the draw type's
	/// targets. Targets start as the current values, so a type with no case leaves the weather as
	/// it is. Called with deltaTime, the approach slows near the target: brightness 1.0 toward 2.0
	/// with _delta 0.02 gives 1.02, then 1.0396.
	/// </summary>
	void DoWeatherFadeIn(float _delta)
	{
		float targetBrightness = weatherManager.TotalBrightness;
		float targetLightBloom = weatherManager.LightBloom;
		Color targetTintColor = weatherManager.SelectedTint;
		switch(__type)
		{
		case LuckDrawType.diamond:
			targetBrightness = __luckDrawEnvData.Diamond_totalBrightness;
			targetLightBloom = __luckDrawEnvData.Diamond_lightBloom;
			targetTintColor = __luckDrawEnvData.Diamond_selectedTint;
			break;
		case LuckDrawType.gold:
			targetBrightness = __luckDrawEnvData.Gold_totalBrightness;
			targetLightBloom = __luckDrawEnvData.Gold_lightBloom;
			targetTintColor = __luckDrawEnvData.Gold_selectedTint;
			break;
		case LuckDrawType.Activity:
			targetBrightness = __luckDrawEnvData.Activity_totalBrightness;
			targetLightBloom = __luckDrawEnvData.Activity_lightBloom;
			targetTintColor = __luckDrawEnvData.Activity_selectedTint;
			break;
		}

		float nextBrightness = Mathf.Lerp(weatherManager.TotalBrightness, targetBrightness, _delta);
		weatherManager.TotalBrightness = nextBrightness;
		nextBrightness = Mathf.Lerp(weatherManager.LightBloom, targetLightBloom, _delta);
		weatherManager.LightBloom = nextBrightness;
		Color lerpcolor = Color.Lerp(weatherManager.SelectedTint, targetTintColor, _delta);
		weatherManager.SelectedTint = lerpcolor;
	}

	/// <summary>
	/// Makes the same per-frame approach back to the Start snapshot. Fade-out ends once
	/// CatMathUtil.CompareTo reports brightness and bloom equal to the snapshot; the tint is not
	/// compared.
	/// </summary>
	void DoWeatherFadeOut(float _delta)
	{
		float nextBrightness = Mathf.Lerp(weatherManager.TotalBrightness, __oldBrightness, _delta);
		weatherManager.TotalBrightness = nextBrightness;
		nextBrightness = Mathf.Lerp(weatherManager.LightBloom, __oldLightBloom, _delta);
		weatherManager.LightBloom = nextBrightness;
		Color lerpcolor = Color.Lerp(weatherManager.SelectedTint, __oldTintColor, _delta);
		weatherManager.SelectedTint = lerpcolor;

		if(CatMathUtil.CompareTo(weatherManager.TotalBrightness, __oldBrightness) == 0 && 
		   CatMathUtil.CompareTo(weatherManager.LightBloom, __oldLightBloom) == 0)
		{
			__weatherFadeOut = false;
		}
	}

	private bool __weatherFadeIn = false;

	/// <summary>
	/// Time.time of the last WeatherFadeIn call; Update measures Weather_keep_duration from it.
	/// </summary>
	private float __weatherFadeInTime = 0.0f;

	private bool __weatherFadeOut = false;

	// Update is called once per frame
	void Update()
	{
		// Tick, from FSMBase, runs before the per-frame effects below.
		Tick();

		// Fade-in stops once Weather_keep_duration elapses, and fade-out takes over from then on.
		if(__weatherFadeIn && !__over)
		{
			DoWeatherFadeIn(Time.deltaTime);
			if(Time.time - __weatherFadeInTime >= __luckDrawEnvData.Weather_keep_duration)
			{
				__weatherFadeIn = false;
				__weatherFadeOut = true;
			}
		}
		// Fade-out also runs in the same frame in which fade-in hands over to it.
		if(__weatherFadeOut && !__over)
		{
			DoWeatherFadeOut(Time.deltaTime);
		}

		if(blendMaterial_In && curMaterial != null)
		{
			// Without a duration, t is this frame's deltaTime. With one, t is the elapsed time
			// over blendDuration, which Mathf.Lerp clamps to 0..1. Example: a blendDuration of 2
			// with 1 s elapsed gives t 0.5, so _Blender is half of blendMaterial.
			float lerpValue = Time.deltaTime;
			if(needBlendDuration)
			{
				lerpValue =  (Time.time - changeMaterialTime) / __luckDrawEnvData.blendDuration;
			}

			float blend  = Mathf.Lerp(0, __luckDrawEnvData.blendMaterial, lerpValue);
			curMaterial.SetFloat("_Blender", blend);

			// Blend-in stops once t reaches 1, leaving _Blender at blendMaterial; with a duration,
			// that happens after blendDuration seconds.
			if(lerpValue >= 1.0f)
			{
				blendMaterial_In = false;
			}
		}

		if(blendMaterial_Out && curMaterial != null)
		{
			float lerpValue = Time.deltaTime;
			if(needBlendDuration)
			{
				lerpValue =  (Time.time - changeMaterialTime) / __luckDrawEnvData.blendDuration;
			}
			
			float blend  = Mathf.Lerp(__luckDrawEnvData.blendMaterial, 0f, lerpValue);
			curMaterial.SetFloat("_Blender", blend);
			
			// Blend-out stops only once t passes 1. At that point all three gods get Material1
			// back.
			if(lerpValue > 1.0f)
			{
				blendMaterial_Out = false;

				GetBackGodMaterial();
			}
		}

		// Clears playGodSkill once the current god's animator, on layer 0, is in the Idle_1 state.
		if(playGodSkill)
		{
			Animator animator = null;
			switch(__type)
			{
			case LuckDrawType.Activity:animator = ActivityAnimator; break;
			case LuckDrawType.diamond:animator = DiamondAnimator; break;
			case LuckDrawType.gold:animator = GoldAnimator; break;
			}
			
			if(animator != null)
			{
				AnimatorStateInfo stateinfo = animator.GetCurrentAnimatorStateInfo(0);
				if(stateinfo.IsName("Idle_1"))
				{
					playGodSkill = false;
				}
			}
		}

		// Freezes the water clip by setting its speed to 0 once its normalized time passes the
		// threshold: OneShot_WaterNormalizeTime for a single draw, 0.95 otherwise.
		if(__waterPlaying && waterAnimator != null)
		{
			float normalizeTime = 0.95f;
			if(OneShot)
			{
				normalizeTime = __luckDrawEnvData.OneShot_WaterNormalizeTime;
			}
			if(waterAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >  normalizeTime)
			{
				waterAnimator.speed = 0;
				__waterPlaying = false;
			}
		}
	}

	void OnEnable()
	{

		// Starts the machine each time the component is enabled; OnDisable stops it.
		StartFSM();
	}

	void OnDisable()
	{
		if(stateMachine != null)
		{
			stateMachine.Stop();
		}
	}


	/// <summary>
	/// Unity's Invoke calls a method of this component by name after _inTime seconds. That lets
	/// callers schedule the private effect methods here, such as PlayWater or PlayGodSkill.
	/// </summary>
	public void InvokeMethod(string _methodName, float _inTime)
	{
		Invoke(_methodName, _inTime);
	}

	/// <summary>
	/// Plays the camera clip from its start: a per-type clip for a single draw, the Ten clip
	/// otherwise. Nothing happens without a ChoukaAnimator.
	/// </summary>
	private void PlayCameraAnimation()
	{
		if (SingletonMonoBehaviour<HomeCameraMgr>.Instance.ChoukaAnimator != null) 
		{
			SingletonMonoBehaviour<HomeCameraMgr>.Instance.ChoukaAnimator.enabled = true;
			SingletonMonoBehaviour<HomeCameraMgr>.Instance.ChoukaAnimator.speed = 1f;

			if(OneShot)
			{
				switch(__type)
				{
				case LuckDrawType.Activity:SingletonMonoBehaviour<HomeCameraMgr>.Instance.ChoukaAnimator.Play("Activity",0,0f);break;
				case LuckDrawType.diamond:SingletonMonoBehaviour<HomeCameraMgr>.Instance.ChoukaAnimator.Play("Diamond",0,0f);break;
				case LuckDrawType.gold:SingletonMonoBehaviour<HomeCameraMgr>.Instance.ChoukaAnimator.Play("Gold",0,0f);break;
				}
			}
			else
			{
				SingletonMonoBehaviour<HomeCameraMgr>.Instance.ChoukaAnimator.Play("Ten",0,0f);
			}
		}
	}

	bool __waterPlaying = false;

	/// <summary>
	/// Colors the water for the draw type, using black when no case matches, then shows it and
	/// restarts its clip at waterNormalizeSpeed. Update freezes the clip near its end.
	/// </summary>
	private void PlayWater()
	{
		Color darkcolor = Color.black;
		Color bright = Color.black;

		if(waterRender != null)
		{
			switch(__type)
			{
			case LuckDrawType.Activity:
				darkcolor = __luckDrawEnvData.Activity_WaterColorDark;
				bright = __luckDrawEnvData.Activity_WaterColorBright;break;
			case LuckDrawType.diamond:
				darkcolor = __luckDrawEnvData.Diamond_WaterColorDark;
				bright = __luckDrawEnvData.Diamond_WaterColorBright;break;
			case LuckDrawType.gold:
				darkcolor = __luckDrawEnvData.Gold_WaterColorDark;
				bright = __luckDrawEnvData.Gold_WaterColorBright;break;
			}

			waterRender.material.SetColor("_ActiveColor0", darkcolor);
			waterRender.material.SetColor("_ActiveColor1", bright);
			waterRender.enabled = true;
		}
		if(waterAnimator != null)
		{
			waterAnimator.enabled = true;
			waterAnimator.speed = __luckDrawEnvData.waterNormalizeSpeed;
			waterAnimator.Play("TestAnim", 0, 0.0f);
			StartCoroutine(waitforSecond());
		}
	}

	/// <summary>
	/// Update only tests the water clip's progress once this flag is set, 0.1 s after Play, by
	/// which time the animator has applied the Play call.
	/// </summary>
	IEnumerator waitforSecond()
	{
		yield return new WaitForSeconds(0.1f);
		__waterPlaying = true;
	}

	/// <summary>
	/// Restores Material1 on all three god renderers, whichever type was drawn.
	/// </summary>
	private void GetBackGodMaterial()
	{
		MaterialController dark = ActivityRender.GetComponent<MaterialController>();
		if(dark != null)
		{
			ActivityRender.material = dark.Material1;
		}
		dark = DiamondRender.GetComponent<MaterialController>();
		if(dark != null)
		{
			DiamondRender.material = dark.Material1;
		}

		dark = GoldRender.GetComponent<MaterialController>();
		if(dark != null)
		{
			GoldRender.material = dark.Material1;
		}
	}

	/// <summary>
	/// Swaps the current god to Material2 and starts blend-in with _Blender at 0. curMaterial
	/// becomes that Material2, which Update then drives.
	/// </summary>
	private void ChangeGodMaterial()
	{
		MaterialController bright = null;
		switch(__type)
		{
		case LuckDrawType.Activity:
			if(ActivityRender != null)
			{
				bright = ActivityRender.GetComponent<MaterialController>();
				if(bright != null)
				{
					ActivityRender.material = bright.Material2;
				}
			}
			break;
		case LuckDrawType.diamond:
			if(DiamondRender != null)
			{
				bright = DiamondRender.GetComponent<MaterialController>();
				if(bright != null)
				{
					DiamondRender.material = bright.Material2;
				}
			}
			break;
		case LuckDrawType.gold:
			if(GoldRender != null)
			{
				bright = GoldRender.GetComponent<MaterialController>();
				if(bright != null)
				{
					GoldRender.material = bright.Material2;
				}
			}
			break;
		}

		blendMaterial_In = true;
		changeMaterialTime = Time.time;
		curMaterial = bright.Material2;
		curMaterial.SetFloat("_Blender", 0.0f);
		needBlendDuration = true;
		if(__luckDrawEnvData.blendDuration < 0.01f)
		{
			needBlendDuration = false;
		}
	}

	/// <summary>
	/// Called as the card state exits. It swaps the current god to Material2 again and starts
	/// blend-out from blendMaterial down to 0, after which Update restores Material1.
	/// </summary>
	public void BlendMaterialOut()
	{
		MaterialController bright = null;
		switch(__type)
		{
		case LuckDrawType.Activity:
			if(ActivityRender != null)
			{
				bright = ActivityRender.GetComponent<MaterialController>();
				if(bright != null)
				{
					ActivityRender.material = bright.Material2;
				}
			}
			break;
		case LuckDrawType.diamond:
			if(DiamondRender != null)
			{
				bright = DiamondRender.GetComponent<MaterialController>();
				if(bright != null)
				{
					DiamondRender.material = bright.Material2;
				}
			}
			break;
		case LuckDrawType.gold:
			if(GoldRender != null)
			{
				bright = GoldRender.GetComponent<MaterialController>();
				if(bright != null)
				{
					GoldRender.material = bright.Material2;
				}
			}
			break;
		}

		curMaterial = bright.Material2;

		blendMaterial_Out = true;
		changeMaterialTime = Time.time;
		needBlendDuration = true;
		if(__luckDrawEnvData.blendDuration < 0.01f)
		{
			needBlendDuration = false;
		}
	}

	/// <summary>
	/// Ends blend-in at once and sets _Blender to 1.0, a fixed value that does not depend on
	/// blendMaterial.
	/// </summary>
	public void SkipBlendMaterialIn()
	{
		blendMaterial_In = false;
		if(curMaterial != null)
		{
			curMaterial.SetFloat("_Blender", 1.0f);
		}
	}
	
	/// <summary>
	/// Restarts the Skill_1_S clip on the current god's animator. Update clears playGodSkill when
	/// that animator is back in Idle_1.
	/// </summary>
	private void PlayGodSkill()
	{
		playGodSkill = true;

		switch(__type)
		{
		case LuckDrawType.Activity:
			if(ActivityAnimator != null)
			{
				ActivityAnimator.Play("Skill_1_S", 0, 0.0f);
			}
			break;
		case LuckDrawType.diamond:
			if(DiamondAnimator != null)
			{
				DiamondAnimator.Play("Skill_1_S", 0, 0.0f);
			}
			break;
		case LuckDrawType.gold:
			if(GoldAnimator != null)
			{
				GoldAnimator.Play("Skill_1_S", 0, 0.0f);
			}
			break;
		}
	}

	private bool playGodSkill = false;

	private bool blendMaterial_In = false;

	private bool needBlendDuration = false;

	private float changeMaterialTime;

	private Material curMaterial;

	private bool blendMaterial_Out = false;
	
	/// <summary>
	/// Starts a round and is ignored while one is running. Setting __started is what lets the idle
	/// state move on. The home camera, the 3D UI camera and 3D UI raycasting are shut off, and the
	/// resource window is closed. Clearing blendMaterial_Out stops a blend-out left from the last
	/// round.
	/// </summary>
	public void BeginLuckDraw(LuckDrawType _type, bool _oneshot)
	{
		if(__started)
			return;

		__type = _type;
		__Oneshot = _oneshot;
		__started = true;
		__confirmed = false;
		__over = false;
		SingletonMonoBehaviour<HomeCameraMgr>.Instance.enabled = false;
		CameraManager.Shut3DUICamera();
		SingletonMonoBehaviour<UIRootThreeD>.Instance.ShutUpRaycaster();
		Singleton<UIWindowController>.Instance.CloseWindow("LuckDrawResourceWin", true);
		blendMaterial_Out = false;
	}
	
	/// <summary>
	/// Only sets the flag read through LuckDrawResultConfirmed.
	/// </summary>
	public void ConfirmResult()
	{
		__confirmed = true;
	}

	public GameObject God
	{
		get
		{
			return __god;
		}
	}

	public bool LuckDrawStarted
	{
		get
		{
			return __started;
		}
	}

	public bool LuckDrawResultConfirmed
	{
		get
		{
			return __confirmed;
		}
	}


	/// <summary>
	/// Ends a round. Clearing __started lets BeginLuckDraw run again, and __over halts the weather
	/// fades until the next round. It also hides the water and turns off the camera animator; a
	/// running blend-out is left to finish.
	/// </summary>
	public void LuckDrawOver()
	{
		__over = true;
		__started = false;
		__weatherFadeIn = false;
		__weatherFadeInTime = 0.0f;
		if(waterRender != null)
		{
			waterRender.enabled = false;
		}
		if(waterAnimator != null)
		{
		}
		if (SingletonMonoBehaviour<HomeCameraMgr>.Instance.ChoukaAnimator != null) 
		{
			SingletonMonoBehaviour<HomeCameraMgr>.Instance.ChoukaAnimator.enabled = false;
		}

		blendMaterial_In = false;
	}

	/// <summary>
	/// Read-only view of the same field as IsOneShot.
	/// </summary>
	public bool OneShot
	{
		get
		{
			return __Oneshot;
		}
	}

	/// <summary>
	/// Read-only view of the same field as LuckDrawType.
	/// </summary>
	public LuckDrawType Type
	{
		get
		{
			return __type;
		}
	}

	/// <summary>
	/// Only the first current state is examined. If it is the present state, its Skip is called;
	/// otherwise nothing happens.
	/// </summary>
	public void SkipPresent()
	{
		List<State> stateList = stateMachine.CurrentStates;
		if (stateList [0] is LuckDrawPresent)
		{
			LuckDrawPresent curState = (LuckDrawPresent)stateList [0];
			curState.Skip();
		}
	}

	/// <summary>
	/// Restarts the fade-in timer, so Weather_keep_duration counts from this call.
	/// </summary>
	public void WeatherFadeIn()
	{
		__weatherFadeIn = true;
		__weatherFadeOut = false;
		__weatherFadeInTime = Time.time;
	}

	/// <summary>
	/// Switches straight to fade-out without waiting for Weather_keep_duration.
	/// </summary>
	public void WeatherFadeOut()
	{
		__weatherFadeIn = false;
		__weatherFadeOut = true;
	}

	/// <summary>
	/// Builds the cycle default, present, card, confirm, exit and back to default, with the default
	/// state as the initial one. Each transition passes on its source state's Go or Completed, or
	/// on that state's trigger. An existing machine is reused rather than replaced.
	/// </summary>
	private void InitState()
	{
		if (this.stateMachine == null)
		{
			//state machine
			this.stateMachine = new Machine();
		}
		//初始化
		LuckDrawDefault defaultState = new LuckDrawDefault(this, 0, "默认", stateMachine);
		this.stateMachine.initState = defaultState;

		LuckDrawPresent presentState = new LuckDrawPresent(this, 1, "环境表现", stateMachine);
		defaultState.to(presentState).when(defaultState.Go);

		LuckDrawSpawnCard SpawnCard = new LuckDrawSpawnCard(this, 2, "弹出卡片", stateMachine);
		presentState.to(SpawnCard).when(presentState.Completed);

		LuckDrawResultConfirm resultConfirmState = new LuckDrawResultConfirm(this, 3, "结果确认", stateMachine);
		SpawnCard.to(resultConfirmState).when(SpawnCard.Completed);

		LuckDrawOver gameOverState = new LuckDrawOver(this, 4, "退出", stateMachine);
		resultConfirmState.to(gameOverState).when(resultConfirmState.Completed);
		
		gameOverState.to(defaultState).when(gameOverState.Completed);
	}
}
