//关卡Scene中的一个实例 为Scene相当于Unity的一个控制器 管理分配各Actor 处理关卡各逻辑
using System;
using System.Collections;
using UnityEngine;
using FMODUnity;
using System.Collections.Generic;

public class Stage : MonoBehaviour
{
    protected System.Action OnStart;
    protected System.Action OnPaused;
    protected System.Action OnResume;

    private bool paused_;
    private bool running_;
    private UniRx.ReactiveProperty<bool> inShowTime_;

    public bool paused
    {
        get
        {
            return paused_;
        }
    }

    public bool running
    {
        get
        {
            return running_;
        }
    }

    public UniRx.ReactiveProperty<bool> InShowTime
    {
        get
        {
            return inShowTime_;
        }
        private set
        {
            inShowTime_ = value;
        }
    }

    /// <summary>
    /// Ids are pre-incremented, so the first call returns 100001 and the next 100002; Reset does
    /// not rewind this counter.
    /// </summary>
    int actorInstId = 100000;
    public int GenerateActorInstId()
    {

        return ++actorInstId;
    }

    public delegate void OnProgress(int progress);

    /// <summary>
    /// Must run as a coroutine: it runs DoPreLoad synchronously, reports 70, waits for DoLogicLoad,
    /// does the dungeon-only cleanup, and only then fires OnStart.
    /// </summary>
    public IEnumerator StageLoad(OnProgress onProgress)
    {
        running_ = true;
        // Effect preloads are deferred during a dungeon load and flushed by
        // PreLoadEffectInDelayList once logic loading finishes.
        if (this is DungeonStage)
        {
            Singleton<LocalAssetMgr>.Instance.effect_delay_preload = true;
        }

        DoPreLoad(onProgress);

        onProgress(70);

        var cam = GameObject.Find("OrbitCameraCtrl");
        if (cam != null)
        {
            // DestroyImmediate removes the camera object at once, so it is already gone before
            // DoLogicLoad runs.
            DestroyImmediate(cam);
        }
        yield return StartCoroutine(DoLogicLoad(onProgress));

        if (this is DungeonStage)
        {
            if (!SingletonMonoBehaviour<GameBase>.Instance.plentifulMem)
            {
                Singleton<UnLoadAssetBundle>.Instance.UnloadAssetBundleByFalse();
            }

            Singleton<LocalAssetMgr>.Instance.effect_delay_preload = false;
            Singleton<LocalAssetMgr>.Instance.PreLoadEffectInDelayList();
        }
        if (OnStart != null)
        {
            OnStart();
        }
    }

	/// <summary>
	/// StopAllCoroutines also stops an unfinished StageLoad on this behaviour, in which case
	/// OnStart is never raised.
	/// </summary>
	public void Reset()
	{
		paused_ = false;
		running_ = false;

		StopAllCoroutines();
	}

	#region 暂停/恢复

	public void Pause()
	{
		// The flag is set before the hook and callback, so both already see paused as true.
		paused_ = true;
		OnPrePause();
		if (OnPaused != null)
		{
			OnPaused();
		}
	}

	protected virtual void OnPrePause()
	{
	}

	public void Resume()
	{
		paused_ = false;
		OnPreResume();
		if (OnResume != null)
		{
			OnResume();
		}
	}

	protected virtual void OnPreResume()
	{
	}

	#endregion	

	/// <summary>
	/// Registration and the SceneLoadEnd subscription happen before OnInit, and InShowTime is
	/// created first, so subclass init can use it.
	/// </summary>
	private void Awake()
	{
		running_ = false;
		InShowTime = new UniRx.ReactiveProperty<bool>(false);

		Singleton<StageMgr>.Instance.RegistInst (this);
		Singleton<StageMgr>.Instance.SceneLoadEnd += OnSceneLoadEnd;

		OnInit();
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}

	protected virtual void OnInit()
	{
	}

	/// <summary>
	/// Overrides must call this base version, or the StageMgr registration and SceneLoadEnd handler
	/// stay attached and the shared caches are not cleared.
	/// </summary>
	protected virtual void OnDestroy()
	{
        Singleton<StageMgr>.Instance.UnRegistInst();
        Singleton<StageMgr>.Instance.SceneLoadEnd -= OnSceneLoadEnd;
        
        FMODBankManager.GetInstances().UnLoadBank(string.Empty, true, true);

		Singleton<ActorGoFactory>.Instance.Destroy();
		Singleton<MaterialFactory>.Instance.Clear();

		Singleton<SFXMotionFrameMgr>.Instance.Clear();
        Singleton<LocalAssetMgr>.Instance.ClearAssetCacheDic();
        
        if (SingletonMonoBehaviour<GrassManager>.IsValid())
        {
            SingletonMonoBehaviour<GrassManager>.Instance.Clear();
        }

        FuncGuideMessageBox.Clear();
        Singleton<NewGuideMgr>.Instance.UnInt();
        Singleton<SFXPlay>.Instance.Clear();
	}

	protected virtual void DoPreLoad(OnProgress onProgress)
	{
	}

	protected virtual IEnumerator DoLogicLoad(OnProgress onProgress)
	{
		yield return null;
	}

	void OnSceneLoadEnd(){

		// Bundles are unloaded when memory is not marked plentiful or while a language switch is
		// in progress; the subclass hook runs in either case.
		if(!SingletonMonoBehaviour<GameBase>.Instance.plentifulMem || LanguageSelectedWin.isSwitchLanguageing){
			Singleton<UnLoadAssetBundle>.Instance.UnloadAssetBundleByFalse();
		}

		DoOnSceneLoadEnd ();
	}

	protected virtual void DoOnSceneLoadEnd()
	{
	}
}
