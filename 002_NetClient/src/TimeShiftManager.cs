/*
 * Switches the scene between time-shift states, each a TimeShiftData found by its ID, and applies
 * the chosen state's global shader colors and fog, cube map, music and camera-attached weather.
 * TimeShift_Playing can play a UI screen effect and applies the state 0.3 s later, while
 * TimeShift_UnPlaying applies it at once; both end in DoTimeShift, which records the new ID.
 * Update uses the current state to time lightning flashes with thunder and camera roll shakes,
 * which run as coroutines. Hero-stage and captain messages re-apply weather for the current ID,
 * and every global color write uses property IDs cached in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using FMOD.Studio;

public class TimeShiftManager : MonoBehaviour
{
    [System.NonSerializedAttribute] [System.ObsoleteAttribute]
    public bool TimeShiftActive;
    [System.NonSerializedAttribute] [System.ObsoleteAttribute]
    public float TimeShiftRadius;
    [System.NonSerializedAttribute] [System.ObsoleteAttribute]
    public float TimeShiftVergeWidth;
    [System.NonSerializedAttribute] [System.ObsoleteAttribute]
    public float TimeShiftWobble;
    [System.NonSerializedAttribute] [System.ObsoleteAttribute]
    public float WorldBending;
    [System.NonSerializedAttribute] [System.ObsoleteAttribute]
    public float TimeShiftDuration;
    [System.NonSerializedAttribute] [System.ObsoleteAttribute]
    public TimeShiftData pastColor;
    [System.NonSerializedAttribute] [System.ObsoleteAttribute]
    public TimeShiftData presentColor;
    [System.NonSerializedAttribute] [System.ObsoleteAttribute]
    public TimeShiftData futureColor;

    private const string TIMESHIFT_EFFECTNAME = "E_SkillEnd_1";

    /// <summary>
    /// States are found by their ID field, not by list position; GetTimeShifData returns the first
    /// entry whose ID matches.
    /// </summary>
    public List<TimeShiftData> timeShiftData = new List<TimeShiftData>();
    public Camera mainCamera;
    [System.ObsoleteAttribute]
    public exTimebasedCurveInfo shiftCurveInfo;
    public List<Material> ShiftMaterial;

    //lightning
    private int currentSpaceTimeID;
    /// <summary>
    /// Read in both Awake and OnDestroy to decide message registration, so it must be set before
    /// Awake and left unchanged afterwards.
    /// </summary>
    public bool IsUI = false;
    /// <summary>
    /// Seconds until the next lightning flash; the first flash comes 3 s after a lightning state
    /// becomes current, later ones after a random gap between MinTime and MaxTime.
    /// </summary>
    private float Lingtning_time = 3;
    /// <summary>
    /// Holds the latest thunder sound; each new flash releases the previous instance, and
    /// LateUpdate keeps its 3D position on the main hero, or on the camera controller when there is
    /// no hero.
    /// </summary>
    private FMOD.Studio.EventInstance thunderSound;

    private int _FogColor;
    private int _FogClamp;
    private int _FogDistMin;
    private int _FogDistMax;

    int _Gbl_Lgt_ID;
    int _Gbl_Pnt_ID;
    int _Gbl_Amb_ID;
    int _Gbl_Spc_ID;
    int _Gbl_Rim_ID;
    int _Gbl_Wat_ID;
    int _Gbl_Sfx1_ID;
    int _Gbl_Sfx2_ID;

    /// <summary>
    /// Starts at 0, so the first shake begins on the first counted frame; after that it is reset to
    /// the shake curve's span, so shakes run back to back.
    /// </summary>
    private float Shake_time;
    /// <summary>
    /// Set once a shake curve turns out to have no keys; it is never cleared, so shakes stay off
    /// for the rest of this component's life.
    /// </summary>
    private bool isMisconfiguration = false;

    private TimeShiftData currenttimeShiftData;

	private bool isGblColorInit = false;

    protected void Awake()
    {
        // Without a valid game instance the audio banks are loaded here directly and the FMOD
        // manager is flagged as loaded.
        if (!CatGame.IsValid())
        {
            RuntimeManager.LoadBank("music.bank");
            RuntimeManager.LoadBank("ui.bank");
            RuntimeManager.LoadBank("victoryanimat.bank");
            RuntimeManager.LoadBank("ambience.bank");
            RuntimeManager.LoadBank("footsteps.bank");
            RuntimeManager.LoadBank("hit.bank");
            FMODManager.GetInstances().setIsLoadBankOK(true);
        }
        if (!IsUI)
        {
            MsgSender.RegisterMsg(SendType.HeroComeOnTheStage, OnHeroComeOnTheStage);
            MsgSender.RegisterMsg(SendType.AppointCaptain, OnAppointCaptain);
            
            GameObject sound = GameObject.Find("GameSound");
            if (sound == null)
            {
                GameObject.Instantiate(Resources.Load("Game/GameSound"));
            }

        }
		InitGblColor ();
    }

    // Use this for initialization
    void Start()
    {
        Init();
    }

    // Update is called once per frame
    void Update()
    {

        // The camera is taken from the orbit camera controller once it exists; until then Update
        // returns early, so the lightning and shake timers do not advance.
        if (mainCamera == null && OrbitFollowCameraCtrl.Instance != null)
        {
            mainCamera = OrbitFollowCameraCtrl.Instance.cam;
        }

        if (mainCamera == null)
        {
            return;
        }

        if (currenttimeShiftData != null)
        {
            if (currenttimeShiftData.isShowLight)
            {
                Lingtning_time -= Time.deltaTime;
                if (Lingtning_time < 0)
                {
                    // Random.Range on floats includes both ends; for MinTime 5 and MaxTime 10 the
                    // next flash comes 5 to 10 s later.
                    Lingtning_time = Random.Range(currenttimeShiftData.MinTime, currenttimeShiftData.MaxTime);
                    StartCoroutine("PlayLithtningAndSoundEffect", currenttimeShiftData);
                }
            }
            if (currenttimeShiftData.isMainCameraShake)
            {
                Shake_time -= Time.deltaTime;
                if (Shake_time < 0 && !isMisconfiguration)
                {

                    if (currenttimeShiftData.MainCameraShakeCurve.length >= 1)
                    {
                        // The countdown becomes the curve's span; for keys at 0.2 s and 0.7 s the
                        // next shake starts about 0.5 s later, as this one ends.
                        Shake_time = currenttimeShiftData.MainCameraShakeCurve.keys[currenttimeShiftData.MainCameraShakeCurve.length - 1].time - currenttimeShiftData.MainCameraShakeCurve.keys[0].time;
                        StartCoroutine("PlayMainCameraShake", currenttimeShiftData);
                    }
                    else
                    {
                        CatDebugger.LogError("TimeShiftManger  MainCameraShakeCurve 设置错误!!");
                        isMisconfiguration = true;
                    }
                }
            }
        }			
    }

    void OnDestroy()
    {
        if (!IsUI)
        {
            MsgSender.UnregisterMsg(SendType.HeroComeOnTheStage, OnHeroComeOnTheStage);
            MsgSender.UnregisterMsg(SendType.AppointCaptain, OnAppointCaptain);
        }
        if (ShiftMaterial != null)
        {
            ShiftMaterial.Clear();
        }
        if (thunderSound != null) thunderSound.release();
    }
   
	public void TimeShift_UnPlaying(int _id)
	{
		// Applies the state at once, with no delay and no same-ID check; a missing ID is logged
		// and leaves currenttimeShiftData null, which stops lightning and shakes in Update.
		currenttimeShiftData = GetTimeShifData(_id);
		if (currenttimeShiftData == null)
		{
			CatDebugger.LogError(string.Format("未找到TimeShiftData id:{0}", _id));
			return;
		}
		DoTimeShift(_id);
	}
	
    public void TimeShift_Playing(int _id, bool _playEffect = true)
    {
        // Asking for the state that is already current does nothing; since currentSpaceTimeID
        // starts at 0, a first request for ID 0 is ignored.
        if (_id == currentSpaceTimeID)
        {
            return;
		}

		// Stopping by name ends any running flash; the light color keeps its last multiplied value
		// until the delayed shift calls ChangeColor.
		StopCoroutine("PlayLithtningAndSoundEffect");

        if (_playEffect)
        {
			PlayScreenEffect();
        }
        // The state change itself is applied 0.3 s later by the coroutine, after the screen effect
        // has started.
        StartCoroutine(CO_SendTimeShiftMessageDelay(_id));
    }

    private void Init()
    {
        // currentSpaceTimeID is still 0 here unless a shift already ran, so the scene starts in
        // the state with ID 0 if one exists.
        TimeShiftData _data = GetTimeShifData(currentSpaceTimeID);
        if (_data != null)
        {
            currenttimeShiftData = _data;
            AlterWeatherEffect(currentSpaceTimeID);
            SetColorTextureMuisc(_data);
        }
    }
    /// <summary>
    /// 刷新天气效果
    /// </summary>
    /// <param name="_objs"></param>
    void OnHeroComeOnTheStage(params object[] _objs)
    {
        AlterWeatherEffect(currentSpaceTimeID);
    }
    /// <summary>
    /// 刷新天气效果
    /// </summary>
    /// <param name="_objs"></param>
    void OnAppointCaptain(params object[] _objs)
    {
        // The first argument must be an ActorInfo; weather is re-applied only when that actor's
        // object is active in the hierarchy.
        ActorInfo _info = (ActorInfo)_objs[0];
        if (_info.Actor.gameObject.activeInHierarchy)
        {
            AlterWeatherEffect(currentSpaceTimeID);
        }
    }

    private void PlayScreenEffect()
    {
        // Without a valid game instance or a UI root this returns quietly, so the shift still
        // applies but with no screen effect.
        if (!CatGame.IsValid())
        {
			return;
		}

        if (UIRootTwoD.Instance == null)
        {
            return;
        }

        Singleton<SFXPlay>.Instance.PlayUIEffect(UIRootTwoD.Instance.gameObject, TIMESHIFT_EFFECTNAME, 1.0f, false, WindowType.System);
    }

    IEnumerator CO_SendTimeShiftMessageDelay(int _id)
    {
        yield return new WaitForSeconds(0.3f);
        DoTimeShift(_id);
    }

    private void DoTimeShift(int _id)
    {
        // An unknown ID clears currenttimeShiftData and changes nothing else; the current ID is
        // recorded only after colors, textures, music and weather are applied.
        currenttimeShiftData = GetTimeShifData(_id);
        if (currenttimeShiftData == null)
        {
            return;
        }

        SetColorTextureMuisc(currenttimeShiftData);
        AlterWeatherEffect(_id);

        currentSpaceTimeID = _id;
    }
    /// <summary>
    /// 设置时空场景内部分颜色、贴图、BGM
    /// </summary>
    /// <param name="_data"></param>
    private void SetColorTextureMuisc(TimeShiftData _data)
    {
		if(_data ==null)
		{
			return;
		}

		Shader.globalMaximumLOD = 100;

        // ChangeColor looks the data up again by ID instead of using _data, so _data.ID must match
        // an entry in timeShiftData.
        ChangeColor(_data.ID);

        for (int i = 0; i < ShiftMaterial.Count; i++)
        {
            if (ShiftMaterial[i] != null)
            {
                ShiftMaterial[i].SetTexture("_CubeMap", _data.CubeMap);
            }
        }


        // In level challenge dungeons only the music step is skipped; colors and cube maps have
        // already been applied.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge)
        {
            return;
        }
        //播放背景音乐
        if (SoundManager.Instance != null && !string.IsNullOrEmpty(_data.ClipName))
        {
            SoundManager.Instance.PlayMusic(_data.ClipName, true);
        }

    }

    void AlterWeatherEffect(int _id)
    {
        if (OrbitFollowCameraCtrl.Instance == null)
        {
            return;
        }

        Transform _trans = null;
        _trans = OrbitFollowCameraCtrl.Instance.cam.transform;

        if (OrbitFollowCameraCtrl.Instance.enabled && _trans != null)
        {
            TimeShiftData _data = GetTimeShifData(_id);

            // Every state's effects are stopped before the chosen ones start, so only one state's
            // weather is visible at a time.
            StopAllWeatherEffect();

            PlayWeatherEffect(_trans, _data);
        }
    }

    private void PlayWeatherEffect(Transform _target, TimeShiftData _data)
    {
        for (int i = 0; i < _data.WeatherEffect.Count; i++)
        {
            if (_data.WeatherEffect[i] == null)
            {
                continue;
            }

            _data.WeatherEffect[i].gameObject.SetActive(true);
            UGUITool.SetParentEx(_target, _data.WeatherEffect[i]);
        }
        if (_data.WeatherEffectGroundRain != null)
        {
            _data.WeatherEffectGroundRain.gameObject.SetActive(true);
        }
    }

    private void StopAllWeatherEffect()
    {
        for (int x = 0; x < timeShiftData.Count; x++)
        {
            for (int y = 0; y < timeShiftData[x].WeatherEffect.Count; y++)
            {
                if (timeShiftData[x].WeatherEffect[y] != null)
                {
                    timeShiftData[x].WeatherEffect[y].SetParent(null, false);
                    timeShiftData[x].WeatherEffect[y].gameObject.SetActive(false);
                }
            }
            if (timeShiftData[x].WeatherEffectGroundRain != null)
            {
                timeShiftData[x].WeatherEffectGroundRain.gameObject.SetActive(false);
            }
        }
    }

    //增删时空数据
    public void AddTimeShiftData(TimeShiftData _data = null)
    {
        if (_data == null)
        {
            _data = new TimeShiftData();
        }
        if (timeShiftData.Contains(_data))
        {
            return;
        }
        // The new ID is the list count before adding, so entries added one by one get IDs 0, 1, 2;
        // an entry already in the list is ignored.
        _data.ID = timeShiftData.Count;
        timeShiftData.Add(_data);
    }
    public void RemoveTimeShiftData(TimeShiftData _data)
    {
        timeShiftData.Remove(_data);
    }

    private void ChangeColor(int _id)
    {
        TimeShiftData _data = GetTimeShifData(_id);
        Shader.SetGlobalColor(_Gbl_Lgt_ID, _data.LightColor);
        Shader.SetGlobalColor(_Gbl_Pnt_ID, _data.PointColor);
        Shader.SetGlobalColor(_Gbl_Amb_ID, _data.AmbientColor);
        // Specular is scaled by 10 and rim by 2 across all four channels, alpha included: (0.1,
        // 0.05, 0, 1) × 10 gives (1, 0.5, 0, 10).
        Shader.SetGlobalColor(_Gbl_Spc_ID, _data.SpecularColor * 10.0f);
        Shader.SetGlobalColor(_Gbl_Rim_ID, _data.RimColor * 2.0f);
        Shader.SetGlobalColor(_Gbl_Wat_ID, _data.WaterColor);
        Shader.SetGlobalColor(_Gbl_Sfx1_ID, _data.SfxColor1);
        Shader.SetGlobalColor(_Gbl_Sfx2_ID, _data.SfxColor2);
        Shader.SetGlobalColor(_FogColor, _data.FogColor);
        Shader.SetGlobalFloat(_FogDistMax, _data.FogDistMax);
        Shader.SetGlobalFloat(_FogDistMin, _data.FogDistMin);
        Shader.SetGlobalFloat(_FogClamp, _data.FogClamp);

    }
    private TimeShiftData GetTimeShifData(int _id)
    {

        for (int i = 0; i < timeShiftData.Count; i++)
        {
            if (timeShiftData[i].ID == _id)
            {
                return timeShiftData[i];
            }
        }
        return null;
    }


    IEnumerator PlayLithtningAndSoundEffect(TimeShiftData _data)
    {
        if (_data.LightMultiplier.Count > 0)
        {
            // Picks a flash index from 0 to Count-1; SoundEffect is read with the same index, so
            // it needs at least as many entries as LightMultiplier.
            int i = Random.Range(0, _data.LightMultiplier.Count);
            if (_data.SoundEffect[i] != string.Empty)
            {
                if (thunderSound != null) thunderSound.release();
                thunderSound = RuntimeManager.CreateInstance(_data.SoundEffect[i]);
                thunderSound.start();
            }

            //亮度控制
            if (_data.LightMultiplier.Count > i)
            {
                // The flash lasts the curve's key span and the curve is evaluated at seconds
                // elapsed from 0; once elapsed passes the span, the base light color is restored.
                float _time = _data.LightMultiplier[i].keys[_data.LightMultiplier[i].length - 1].time - _data.LightMultiplier[i].keys[0].time;
                float _count = 0;
                while (_count <= _time)
                {
                    _count += Time.deltaTime;

                    Shader.SetGlobalColor(_Gbl_Lgt_ID, _data.LightColor * _data.LightMultiplier[i].Evaluate(_count));
                    yield return null;
                }
                Shader.SetGlobalColor(_Gbl_Lgt_ID, _data.LightColor);
            }
        }
    }

    /// <summary>
    /// 主摄像机震动协程
    /// </summary>
    /// <param name="_data"></param>
    /// <returns></returns>
    IEnumerator PlayMainCameraShake(TimeShiftData _data)
    {
        GameObject _mainCamera = null;

        if (OrbitFollowCameraCtrl.Instance != null)
        {
            // The rolled object is the child named Main Camera under the follow rig; without a
            // controller the coroutine still waits out the curve but rotates nothing.
            _mainCamera = OrbitFollowCameraCtrl.Instance.smoothFollow.gameObject.transform.Find("Main Camera").gameObject;
        }

        float _time = _data.MainCameraShakeCurve.keys[_data.MainCameraShakeCurve.length - 1].time - _data.MainCameraShakeCurve.keys[0].time; 
        float _count = 0;
        while (_count <= _time)
        {
            _count += Time.deltaTime;
            if (_mainCamera != null)
            {
                // Only roll (Z) is driven; the X and Y local angles are set to 0 every frame, and
                // all three are reset to 0 at the end.
                _mainCamera.transform.localEulerAngles =new Vector3(0,0, _data.MainCameraShakeCurve.Evaluate(_count));
            }
            yield return null;
        }
        if (_mainCamera != null)
        {
            _mainCamera.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
    }

    void LateUpdate()
    {
        if (thunderSound == null) {
            return;
        }

        Actor _actor = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (_actor == null)
        {
            thunderSound.set3DAttributes(OrbitFollowCameraCtrl.Instance.transform.position.To3DAttributes());
        }
        else
        {
            thunderSound.set3DAttributes(_actor.Position.To3DAttributes());
        }
    }

    public void InitGblColor()
    {
		if (isGblColorInit) {
			return;
		}

        _Gbl_Lgt_ID = Shader.PropertyToID("_Gbl_Lgt");
        _Gbl_Pnt_ID = Shader.PropertyToID("_Gbl_Pnt");
        _Gbl_Amb_ID = Shader.PropertyToID("_Gbl_Amb");
        _Gbl_Spc_ID = Shader.PropertyToID("_Gbl_Spc");
        _Gbl_Rim_ID = Shader.PropertyToID("_Gbl_Rim");
        _Gbl_Wat_ID = Shader.PropertyToID("_Gbl_Wat");
        _Gbl_Sfx1_ID = Shader.PropertyToID("_Gbl_Sfx1");
        _Gbl_Sfx2_ID = Shader.PropertyToID("_Gbl_Sfx2");
        _FogColor = Shader.PropertyToID("_FogColor");
        _FogDistMin = Shader.PropertyToID("_FogDistMin");
        _FogDistMax = Shader.PropertyToID("_FogDistMax");
        _FogClamp = Shader.PropertyToID("_FogClamp");

		isGblColorInit = true;
    }
}
