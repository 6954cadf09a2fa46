/*
 * Drives the world map scene: it loads and attaches the map's building and fog-label objects under
 * "new_world_static", and hands each building or island object its controller component. It also
 * runs the fog-of-war splats, which a dedicated camera renders. Awake must run first, because it
 * caches FOW_SPLATS and the other scene objects that most later calls use. Update is a per-frame
 * state machine that fires the enter, stay and leave events while the main stage area is the world
 * map. While that area is active it also advances any splat scale animation started by SetAction.
 * The fog camera is switched on to render splats and switched off again by the CloseFowCamera
 * coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WorldMap : MonoBehaviour
{
    /// <summary>
    /// Update moves the state forward each frame in the order None, IntoWorldMap, OnWorldMap, and
    /// resets it to None whenever the current area is not the world map.
    /// </summary>
    public enum WorldMapState
    {
        None,
        IntoWorldMap,
        OnWorldMap
    }

    /// <summary>
    /// Set through SetAction and advanced in Update: Unlock grows the active splat, Lock shrinks
    /// it, and UnlockEnd makes the next frame finish the action.
    /// </summary>
    public enum WorldMapActionState
    {
        None,
        Lock,
        Unlock,
        UnlockEnd
    }

    private GameObject worldMapBuilds;
	private GameObject FOW_CAMERA;
	private GameObject FOW_SPLATS;

	/// <summary>
	/// Caches splat GameObjects under FOW_SPLATS by fog id, filled lazily by GetFogObOnFogId; the
	/// animation methods read it directly by actionID.
	/// </summary>
	private Dictionary<int, GameObject> fogGoDict = new Dictionary<int, GameObject> ();


	private GameObject worldCloudShader;
	private GameObject airShipCloudShader;

	GameObject new_world_static;

	GameObject FogName;

	/// <summary>
	/// Label controllers keyed by fog id, shared by AddWorldMapFog and GetWorldMapFogOnFogId so
	/// each label gets CreateFog only once.
	/// </summary>
	private Dictionary<int, WorldMapFog> worldMapFogDict = new Dictionary<int, WorldMapFog> ();

	/// <summary>
	/// Ornament instances keyed by UGC base id; an entry is kept when an island build hides the
	/// ornament, so a later CreateBaseBuild can reactivate it instead of creating another one.
	/// </summary>
	private Dictionary<int, GameObject> ugcOrnamentDict = new Dictionary<int, GameObject>();

	private Dictionary<int, ChapterBuild> chapterBuildDict = new Dictionary<int, ChapterBuild>();

	private List<GamePlayBuild> gamePlayList = new List<GamePlayBuild>();

    private float actionScale;		//动画时的圆范围
	private float maxScale;			//圆真实范围

    private int actionID;			//正在播放动画的ID

	public WorldMapState mState = WorldMapState.None;

    public WorldMapActionState mActionState = WorldMapActionState.None;		//战役地图进入的状态

    public System.Action actionEnd;

    public System.Action IntoWorldMapEvent;

    public System.Action OnWorldMapEvent;

    public System.Action OutWorldMapEvent;

    /// <summary>
    /// Tracks whether the last frame was inside the world map area, so OutWorldMapEvent fires once
    /// per exit rather than every frame outside.
    /// </summary>
    private bool inWorldMap = false;

	void Awake()
	{
		// new_world_static must be found before SetAllFowSplats and the Find calls below, because
		// they all search beneath it.
		new_world_static = GameObject.Find ("new_world_static");

		GameObject hudRoot = null;
		// Creates the HUD root from its prefab only when no valid instance exists yet, so the
		// Instance calls below always have one to configure.
		if (!SingletonMonoBehaviour <HUDRoot>.IsValid ()) {
			hudRoot = UnityEngine.Object.Instantiate (Singleton <LocalAssetMgr>.Instance.Load_UIPrefab ("HUDRoot"));
			hudRoot.name = "HUDRoot";
		}
        SingletonMonoBehaviour <HUDRoot>.Instance.SetCamera (CameraManager.MainWorldCamera);
		UGUITool.AddMissingComponent <UnityEngine.UI.GraphicRaycaster>(SingletonMonoBehaviour <HUDRoot>.Instance.canvas01);
		SingletonMonoBehaviour <HUDRoot>.Instance.SetGraphicRaycasterActive (false);
		// Also caches FOW_SPLATS, which GetFogObOnFogId reads without checking for null.
		SetAllFowSplats (false, false);
		GameObject worldMapGo = Singleton <LocalAssetMgr>.Instance.Load_DungeonStatic ("WorldMapBuild");
		this.worldMapBuilds = GameObject.Instantiate (worldMapGo);
		worldMapBuilds.transform.SetParent (new_world_static.transform);
		GameObject fogNameGo = Singleton <LocalAssetMgr>.Instance.Load_DungeonStatic ("FogName");
		FogName = UnityEngine.Object.Instantiate (fogNameGo);
		FogName.transform.SetParent (new_world_static.transform);
		worldCloudShader = new_world_static.transform.Find ("BACKGROUND/quad_cloud_center").gameObject;
		airShipCloudShader = GameObject.Find ("City_Static/Background_Airship/Clouds").gameObject;
		// Applies the current quality level once before subscribing, so the clouds already match
		// the setting before any change event arrives.
		OnChangeQualityLevelEvent (Singleton < CatQualitySetting >.Instance.GetQualityLevel ());
		Singleton < CatQualitySetting >.Instance.ChangeQualityLevelEvent += OnChangeQualityLevelEvent;
	}

	public void SetAllFowSplats(bool isVisible, bool isNeedRender = false) {
		FOW_SPLATS = new_world_static.transform.Find ("FOW_SPLATS").gameObject;
		for (int i = 0; i < FOW_SPLATS.transform.childCount; i++) {
			if(FOW_SPLATS.transform.GetChild (i).gameObject.activeSelf != isVisible) {
				FOW_SPLATS.transform.GetChild (i).gameObject.SetActive (isVisible);
			}
		}
		if (isNeedRender) {
			SetCameraRender (isVisible);
		}
	}

	/// <summary>
	/// Turns the fog camera and splats on at once, then CloseFowCamera turns both off 0.5 seconds
	/// later.
	/// </summary>
	public void SetCameraRender(bool isVisible) {
		OpenOrCloseCamera (isVisible);
		// The coroutine is started by its method name, so renaming CloseFowCamera breaks this call
		// and the one in StarGetTexture at run time, not at compile time.
		StartCoroutine ("CloseFowCamera");
	}

	private void OnChangeQualityLevelEvent(QualityLevel level) {
		// Only the Low level hides both cloud objects; every other level shows them. The
		// activeSelf checks skip SetActive when nothing would change.
		if (level == QualityLevel.Low) {
			if (worldCloudShader.activeSelf) {
				worldCloudShader.SetActive (false);
			}
			if (airShipCloudShader.activeSelf) {
				airShipCloudShader.SetActive (false);
			}
		} else {
			if (!worldCloudShader.activeSelf) {
				worldCloudShader.SetActive (true);
			}
			if (!airShipCloudShader.activeSelf) {
				airShipCloudShader.SetActive (true);
			}
		}
	}

	private void OnDestroy()
	{
		// Unsubscribes from the quality singleton and clears the event delegates, so neither side
		// keeps references to this destroyed component.
		Singleton < CatQualitySetting >.Instance.ChangeQualityLevelEvent -= OnChangeQualityLevelEvent;
		actionEnd = null;
        IntoWorldMapEvent = null;
        OnWorldMapEvent = null;
        OutWorldMapEvent = null;
		mState = WorldMapState.None;
        inWorldMap = false;
	}

	public void StarGetTexture() {
		StartCoroutine ("CloseFowCamera");
	}

    /// <summary>
    /// 初始化战役界面信息
    /// </summary>
    /// <param name="id"></param>
    /// <param name="isAction"></param>
    /// <param name="builds"></param>
	public void InitFog(int id, bool isAction, List<WorldMapModel.BuildInfo> builds) {
		// When isAction is false, neither the splat nor the buildings are touched.
		if (isAction) {
			SetFogOb (id, isAction);
			CreateBaseBuild (builds);
		}
	}

    /// <summary>
    /// 设置指定ID云层显隐
    /// </summary>
    /// <param name="id"></param>
    /// <param name="isAction"></param>
	public void SetFogOb(int id, bool isAction) {
		GameObject go = GetFogObOnFogId (id);
		if (go.activeSelf != isAction) {
			go.SetActive (isAction);
		}
	}

    /// <summary>
    /// 创建云层解锁文字
    /// </summary>
    /// <param name="id"></param>
    /// <param name="unlockDict"></param>
    /// <param name="_event"></param>
	public void AddWorldMapFog(int id, Dictionary<int, WorldMapModel.FogUnlockInfo> unlockDict, System.Action<WorldMapFog> _event = null) {
		// The ids in this fog's unlockTxtView are neighbouring fogs whose name labels may appear.
		// Both id and each listed id must be keys in unlockDict, or the indexer throws.
		RefWorldFog fogRef = RefWorldFog.GetRefData (id);
		List<int> unlockList = fogRef.unlockTxtView;
		for (int i = 0; i < unlockList.Count; ++i) {
			int fogId = unlockList [i];
			if (!worldMapFogDict.ContainsKey (fogId)) {
				// A label is created only if that neighbour is still inactive while this fog is
				// active. A neighbour that already has a label is skipped, so repeated calls add
				// none twice.
				if (!unlockDict [fogId].isAction && unlockDict [id].isAction) {
					GameObject fog = FogName.transform.Find ("fogName_" + fogId).gameObject;
					WorldMapFog worldFog = UGUITool.AddMissingComponent<WorldMapFog> (fog);
					worldFog.CreateFog (fogId, fog, this);
					worldFog.SetClearEndEvent (_event);
					worldMapFogDict.Add (fogId, worldFog);
				}
			}
		}
	}

    /// <summary>
    /// 创建章节间通路
    /// </summary>
    /// <param name="id"></param>
	public void AddWorldMapChapterRoad(int id) {
		// Ids of 1 or lower get no road; for any other id a road is requested only when none
		// exists yet.
		if (id <= 1) {					//序章不需要加通路
			return;
		}
		Transform chapterRoadGo = WorldMapBuildingNameCtrlMgr.GetWorldMapChapterRoadPrefab (id);
		if (chapterRoadGo == null) {
			RefWorldBuilds buildRef = RefWorldBuilds.GetRefData (id);
			GameObject buildGo = worldMapBuilds.transform.Find (buildRef.fixGoName).gameObject;
			WorldMapChapterRoad worldRoad = WorldMapBuildingNameCtrlMgr.RequireChapterRold (id);
			worldRoad.Init (buildGo.transform);
		}
	}

    /// <summary>
    /// 获取指定云层控制对象
    /// </summary>
    /// <param name="fogId"></param>
    /// <returns></returns>
	public WorldMapFog GetWorldMapFogOnFogId(int fogId) {
		WorldMapFog worldMapFog = null;
		// On a cache miss, looks for the "fogName_" child and sets up its controller, then caches
		// it. When no such child exists, it logs and returns null, caching nothing.
		if (!worldMapFogDict.ContainsKey (fogId)) {
			Transform fogTransform = FogName.transform.Find ("fogName_" + fogId);
			if (fogTransform != null) {
				worldMapFog = UGUITool.AddMissingComponent<WorldMapFog>(fogTransform);
				worldMapFog.CreateFog(fogId, fogTransform.gameObject, this);
				worldMapFogDict.Add (fogId, worldMapFog);
			} else {
				CatDebugger.LogError ("查询不到云层：" + fogId);
			}
		} else {
			worldMapFog = worldMapFogDict [fogId];
		}
		return worldMapFog;
	}

    /// <summary>
    /// 获取解放对象
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
	public WorldMapFog GetWorldMapFog(int id) {
		// Unlike GetWorldMapFogOnFogId, this neither adds nor caches a controller. It returns null
		// until one has been attached, and Find(...).gameObject throws if the label child is
		// absent.
		GameObject fog = FogName.transform.Find ("fogName_" + id).gameObject;
		return fog.GetComponent<WorldMapFog> ();
	}

	public void CreateBaseBuild(List<WorldMapModel.BuildInfo> builds)
	{
		for (int i = 0; i < builds.Count; ++i)
		{
			CreateBaseBuild(builds [i]);
		}
	}

    /// <summary>
    /// 创建建筑
    /// </summary>
    /// <param name="info"></param>
	public void CreateBaseBuild(WorldMapModel.BuildInfo info)
	{
		switch (info.type)
		{
			case WorldBuildType.Chapter:
				// A chapter needs two children, fixGoName and fixGoName + "_ui", the second for
				// its UI part.
				RefWorldBuilds chapterBuildsRef = RefWorldBuilds.GetRefData(info.id);
				GameObject chapterGo = worldMapBuilds.transform.Find(chapterBuildsRef.fixGoName).gameObject;
				GameObject chapterUiBuild = worldMapBuilds.transform.Find (chapterBuildsRef.fixGoName + "_ui").gameObject;
				ChapterBuild chapterBuild = UGUITool.AddMissingComponent<ChapterBuild>(chapterGo);
				chapterBuild.Init(chapterBuildsRef, chapterGo, chapterUiBuild);
				// Indexer assignment, so building the same chapter twice replaces its entry rather
				// than throwing.
				chapterBuildDict[info.id] = chapterBuild;
			AddWorldMapChapterRoad (info.id);
				break;
			case WorldBuildType.GamePlay:
				RefWorldBuilds gamePlayBuildRef = RefWorldBuilds.GetRefData(info.id);
				GameObject gamePlayGo = worldMapBuilds.transform.Find(gamePlayBuildRef.fixGoName).gameObject;
				GamePlayBuild gamePlayBuild = UGUITool.AddMissingComponent<GamePlayBuild>(gamePlayGo);
				gamePlayBuild.Init(gamePlayBuildRef, gamePlayGo);
				// Appended with no duplicate check, so calling this twice for the same id puts two
				// entries in the list.
				gamePlayList.Add(gamePlayBuild);
				break;
			case WorldBuildType.UGC:
				RefUGCBaseIds ugcBaseIdsRef = RefUGCBaseIds.GetRefData(info.id);
				// Bases with an empty adornPrefabName get no ornament at all.
				if (!string.IsNullOrEmpty (ugcBaseIdsRef.adornPrefabName)) {
					GameObject ornamentGo = GetUgcUgcOrnament (ugcBaseIdsRef.id);
					if (ornamentGo != null) {
						if(!ornamentGo.activeSelf) {
							ornamentGo.SetActive (true);
						}
					} else {
						// Any failure while creating the ornament is only logged. Nothing is
						// cached then, so the next call for this base tries again.
						try {
							GameObject fixGo = worldMapBuilds.transform.Find (ugcBaseIdsRef.fixGoName).gameObject;
							GameObject prefab = Singleton < LocalAssetMgr >.Instance.Load_Map (ugcBaseIdsRef.adornPrefabName);	//养殖粒子效果
							ornamentGo = GameObject.Instantiate (prefab);
							if (fixGo) {
								ornamentGo.transform.SetParentEx (fixGo.transform, Vector3.zero, Quaternion.identity, Vector3.one);
							}
							AddUgcOrnamentDict (ugcBaseIdsRef.id, ornamentGo);
						}catch(Exception e) {
							CatDebugger.Log ("异常异常异常：" + e);
						}
					}
				}
				break;
		}
	}

	public Dictionary<int, ChapterBuild> GetChapterBuildDict() {
		return chapterBuildDict;
	}

	private void AddUgcOrnamentDict(int baseId, GameObject go) {
		// Adds or overwrites, so a base id always maps to its latest ornament.
		if (!ugcOrnamentDict.ContainsKey (baseId)) {
			ugcOrnamentDict.Add (baseId, go);
		} else {
			ugcOrnamentDict [baseId] = go;
		}
	}

	/// <summary>
	/// 根据基地ID查找基地粒子效果GameOb
	/// </summary>
	/// <returns>返回null查询不到</returns>
	/// <param name="baseId">Base identifier.</param>
	private GameObject GetUgcUgcOrnament(int baseId) {
		if (ugcOrnamentDict.ContainsKey (baseId)) {
			return ugcOrnamentDict [baseId];
		}
		return null;
	}

	/// <summary>
	/// 设置基地装饰粒子可见性
	/// </summary>
	/// <param name="baseId">Base identifier.</param>
	/// <param name="isVisible">If set to <c>true</c> is visible.</param>
	private void SetUgcOrnamentIsVisible(int baseId, bool isVisible) {
		GameObject ornamentGo = GetUgcUgcOrnament (baseId);
		if (ornamentGo != null	) {
			if (ornamentGo.activeSelf != isVisible) {
				ornamentGo.SetActive (isVisible);
			}
		}
	}

    /// <summary>
    /// 创建UGC发布岛屿
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
	public WorldMapBuild CreateUgcResPrefabIsland(WorldMapModel.UgcResIslandInfo info) {
		RefUGCBaseIds ugcBaseRef = RefUGCBaseIds.GetRefData (info.baseId);
		Transform resTransform = worldMapBuilds.transform.Find (ugcBaseRef.fixGoName);
		if (resTransform != null) {
			// The island build takes the place of the base's ornament, so the ornament is hidden;
			// this is the same pattern as in the three creators below.
			SetUgcOrnamentIsVisible (ugcBaseRef.id, false);
			UgcResPrefabBuild ugcResIsland = UGUITool.AddMissingComponent<UgcResPrefabBuild>(resTransform);
			return ugcResIsland.Init (info, resTransform.gameObject);
		}
		CatDebugger.LogError ("查询不到：" + ugcBaseRef.fixGoName);
		return null;
	}

    /// <summary>
    /// 创建UGC资源岛屿
    /// </summary>
    /// <param name="info"></param>
    /// <param name="ugcRes"></param>
    /// <returns></returns>
	public WorldMapBuild CreateUgcResIsland(WorldMapModel.UgcResIslandInfo info, RefUGCResIslands ugcRes) {
		
		RefUGCBaseIds ugcBaseRef = RefUGCBaseIds.GetRefData (info.baseId);
		Transform resTransform = worldMapBuilds.transform.Find (ugcBaseRef.fixGoName);
		if (resTransform != null) {
			SetUgcOrnamentIsVisible (ugcBaseRef.id, false);
			UgcResBuild ugcResIsland = UGUITool.AddMissingComponent<UgcResBuild>(resTransform);
			return ugcResIsland.Init (info, ugcRes, resTransform.gameObject);
		}
		CatDebugger.LogError ("查询不到：" + ugcBaseRef.fixGoName);
		return null;
	}

    /// <summary>
    /// 创建UGC基地岛屿
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
	public WorldMapBuild CreateUgcBaseIsland(WorldMapModel.UgcBaseIslandInfo info) {
		RefUGCBaseIds ugcBaseRef = RefUGCBaseIds.GetRefData (info.baseId);
		Transform resPlayerTransform = worldMapBuilds.transform.Find (ugcBaseRef.fixGoName);
		if (resPlayerTransform) {
			SetUgcOrnamentIsVisible (ugcBaseRef.id, false);
			int prefabId = info.prefabId;
			// A nonzero prefabId selects UgcBasePrefabBuild, and zero selects UgcPlayerBuild, on
			// the same transform.
			if(prefabId !=0) {
				UgcBasePrefabBuild basePlayerBuild = UGUITool.AddMissingComponent<UgcBasePrefabBuild>(resPlayerTransform);
				return basePlayerBuild.Init (info, resPlayerTransform.gameObject);
			} else {
				UgcPlayerBuild basePlayerBuild = UGUITool.AddMissingComponent<UgcPlayerBuild>(resPlayerTransform);
				return basePlayerBuild.Init (info, resPlayerTransform.gameObject);
			}
		}
		CatDebugger.LogError ("查询不到：" + ugcBaseRef.fixGoName);
		return null;
	}

    /// <summary>
    /// 创建我自己的基地UGC
    /// </summary>
    /// <param name="baseId"></param>
    /// <param name="level"></param>
    /// <returns></returns>
	public WorldMapBuild CreateUgcMyselfBaseIsland(int baseId, int level) {
		RefUGCBaseIds ugcBaseRef = RefUGCBaseIds.GetRefData (baseId);
		Transform playerTransform = worldMapBuilds.transform.Find (ugcBaseRef.fixGoName);
		if (playerTransform) {
			SetUgcOrnamentIsVisible (ugcBaseRef.id, false);
			UgcMyselfBaseBuild ugcMyselfBase = UGUITool.AddMissingComponent<UgcMyselfBaseBuild> (playerTransform);
			return ugcMyselfBase.Init (baseId, level, playerTransform.gameObject);
		}
		CatDebugger.LogError ("查询不到：" + ugcBaseRef.fixGoName);
		return null;
	}

    /// <summary>
    /// 获取剧情列表
    /// </summary>
    /// <returns></returns>
	public List<GamePlayBuild> GetGamePlayList() {
		return gamePlayList;
	}

	/// <summary>
	/// 获取BOSS侵袭对象
	/// </summary>
	/// <returns>The boss invade go.</returns>
	public GameObject GetBossInvadeGo() {
		// Looks up the RefWorldBuilds row with id 14 and returns the child named by its fixGoName.
		int bossId = 14;
		RefWorldBuilds build = RefWorldBuilds.GetRefData (bossId);
		return worldMapBuilds.transform.Find (build.fixGoName).gameObject;
	}

    /// <summary>
    /// 延迟关闭迷雾消除摄像机
    /// </summary>
    /// <returns></returns>
	private IEnumerator CloseFowCamera() {
		// The delay gives the splats time to be rendered before the camera and splats are
		// deactivated.
		yield return new WaitForSeconds (0.5f);
		OpenOrCloseCamera (false);
	}

    /// <summary>
    /// 获取指定云朵单节对象
    /// </summary>
    /// <param name="fogId"></param>
    /// <returns></returns>
	public GameObject GetFogObOnFogId(int fogId) {
		Transform objTrans = null;
		// Resolves the splat name through the RefWorldFog table and caches the found object. When
		// the name is not found it logs the fog id and the name, and caches nothing.
		if (!fogGoDict.ContainsKey (fogId)) {
			RefWorldFog fogRef = RefWorldFog.GetRefData (fogId);
			objTrans = FOW_SPLATS.transform.Find (fogRef.fogGoName);
			if (objTrans != null) {
				fogGoDict [fogId] = objTrans.gameObject;
			} else {
				CatDebugger.LogError ("查询不到云层控件名为：" + fogRef.fogGoName + "或者查询下WorldFog表下的Id：" + fogId);
			}
		} else {
			objTrans = fogGoDict [fogId].transform;
		}
		return objTrans.gameObject;
	}

    /// <summary>
    /// 开启或关闭迷雾消除摄像机
    /// </summary>
    /// <param name="isVisible"></param>
	public void OpenOrCloseCamera(bool isVisible) {
        
        // Both objects are looked up lazily, so this works even if it runs before SetAllFowSplats.
        if (FOW_CAMERA == null)
        {
			FOW_CAMERA = new_world_static.transform.Find ("FOW_CAMERA").gameObject;
		}
		if (FOW_SPLATS == null) {
			FOW_SPLATS = new_world_static.transform.Find ("FOW_SPLATS").gameObject;
		}
		if (FOW_CAMERA.activeSelf != isVisible) {
			FOW_CAMERA.SetActive (isVisible);
		}
		if (FOW_SPLATS.activeSelf != isVisible) {
			FOW_SPLATS.SetActive (isVisible);
		}
	}

	public Vector3 WorldToViewportPoint(Vector3 _position) {
		// Returns Vector3.zero when no camera exists, and callers cannot tell that apart from a
		// real bottom-left viewport point.
		if (CameraManager.MainWorldCamera != null) {
			return CameraManager.MainWorldCamera.WorldToViewportPoint (_position);
		}
		return Vector3.zero;
	}

    /// <summary>
    /// 设置动画状态
    /// </summary>
    /// <param name="id"></param>
    /// <param name="state"></param>
    public void SetAction(int id, WorldMapActionState state) {
		
		// Records the fog the animation methods will scale; they read fogGoDict[actionID], which
		// GetFogObOnFogId below fills.
		actionID = id;
		OpenOrCloseCamera (true);
		GameObject go = GetFogObOnFogId (id);
		if (!go.activeSelf) {
			go.SetActive (true);
		}
        mActionState = state;
        RefWorldFog fogRef = RefWorldFog.GetRefData(id);
        maxScale = fogRef.fogScale;
        // Unlock starts at scale 0 and grows, and Lock starts at fogScale and shrinks. For any
        // other state actionScale keeps its previous value, and that value is applied at once.
        if (state == WorldMapActionState.Unlock) {
			actionScale = 0;
		} else if (state == WorldMapActionState.Lock) {
			actionScale = maxScale;
		}
        go.transform.localScale = new Vector3(actionScale, actionScale, actionScale);
    }

    /// <summary>
    /// 操控迷雾解放动画
    /// </summary>
    private void FogUnlockAction() {
		GameObject go = fogGoDict [actionID];
		// Grows by 5 per Update frame. With fogScale 20 the scale runs 0, 5, 10, 15, 20; on the
		// next frame 20 >= 20 sets UnlockEnd, and the frame after that runs FogActionEnd.
		if (go == null || actionScale >= maxScale) {
			mActionState = WorldMapActionState.UnlockEnd;
            actionScale = maxScale;
            return;
		}
		actionScale += 5.0f;
		go.transform.localScale = new Vector3 (actionScale, actionScale, actionScale);
	}

    /// <summary>
    /// 操控迷雾侵蚀动画
    /// </summary>
    private void FogLockAction() {
		GameObject go = fogGoDict [actionID];
		// Shrinks by 5 per frame. On reaching 0 the state becomes Unlock, not UnlockEnd, so
		// following frames grow the same splat again from 0 up to maxScale.
		if (go == null || actionScale <= 0) {
			mActionState = WorldMapActionState.Unlock;
			actionScale = 0;
            return;
        }
        actionScale -= 5.0f;
		go.transform.localScale = new Vector3 (actionScale, actionScale, actionScale);
    }

    /// <summary>
    /// Runs one frame after UnlockEnd is set. It resets the state and turns the fog camera off
    /// before invoking actionEnd, so the callback may start a new SetAction without it being
    /// overwritten or hidden.
    /// </summary>
    private void FogActionEnd()
    {
        mActionState = WorldMapActionState.None;
        OpenOrCloseCamera(false);
        if (actionEnd != null) {
			actionEnd ();
		}
    }

    private void Update()
    {
        // Pressing F5 at any time opens WorldCruiseWin and plays its effect, whatever the map
        // state.
        if (Input.GetKeyDown(KeyCode.F5))
        {
            WorldCruiseWin win = (WorldCruiseWin)Singleton<UIWindowController>.Instance.OpenWindowSync("WorldCruiseWin");
            win.PlayEffect();
        }

		if (MainStageAreaConverter.CurrentMainStageArea != MainStageAreaType.WorldMap) {
			mState = WorldMapState.None;
            // inWorldMap is cleared only when a leave handler exists. If none is subscribed, the
            // flag stays true until a handler is added.
            if (OutWorldMapEvent != null && inWorldMap == true) {
                OutWorldMapEvent();
                inWorldMap = false;

            }
            return;
		}

        inWorldMap = true;

        switch (mState)
        {
            case WorldMapState.None:
                mState = WorldMapState.IntoWorldMap;
                break;
            // The state waits here until IntoWorldMapEvent has a subscriber, so that handler is
            // not skipped when it is subscribed after entry. It fires once per entry.
            case WorldMapState.IntoWorldMap:
                if (IntoWorldMapEvent != null)
                {
                    IntoWorldMapEvent();
                    mState = WorldMapState.OnWorldMap;
                }
                break;
            case WorldMapState.OnWorldMap:
                // The fog animation advances only in this state, so SetAction makes no progress
                // while the area is not the world map.
                switch (mActionState) {
                    case WorldMapActionState.Lock:

                        FogLockAction();
                        break;
                    case WorldMapActionState.Unlock:
                        FogUnlockAction();
                        break;
                    case WorldMapActionState.UnlockEnd:
                        FogActionEnd();

                        break;
                }
                    
                // Runs every frame while on the map, after that frame's fog step.
                if (OnWorldMapEvent != null)
                {
                    OnWorldMapEvent();
                }
                break;
            default:
                break;
        }
    }

	private void OnApplicationFocus(bool focusStatus) {
		// Losing focus leaves the fog camera and splats on. Regaining focus turns them on, then
		// schedules them off after 0.5 seconds, as SetCameraRender does.
		if (!focusStatus) {
			OpenOrCloseCamera (true);
		} else {
			SetCameraRender (true);
		}
	}
}
