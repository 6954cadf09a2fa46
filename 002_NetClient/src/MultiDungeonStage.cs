/*
 * Runs a networked multi-player dungeon. Per-frame work goes to NetBattleMgr instead of the base
 * stage. DoLogicLoad loads navigation data (two sets for the 5v5 guild war), ground materials and
 * the environment area, then runs the base load. After that it centres the orbit camera on the
 * configured scene centre and preloads battle data. The victory show focuses the camera on the
 * invading boss, with time slow and zoom, only if GetBossTransform has found that boss. It then
 * sends Victory and reopens the UI camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LuaFramework;
using PF;

public class MultiDungeonStage : DungeonStage
{
    //控制入侵boss镜头跟随
    private Transform invadeBossTransform = null;

    /// <summary>
    /// Battle-field nav data name's loaded content; GuildWar5V5ChgGuideData swaps pathfinders only
    /// when it is non-null.
    /// </summary>
    private string navData;

    //行会战准备场景
    private string navDataPrepare;

    //行会战新寻路
    private PF.PathFinder pathFinder = new PF.PathFinder();

    public List<int> ActiveButtonList = new List<int>() { 1, 2, 3, 4, 5, 6 };

    #region Override
    /// <summary>
    /// Replaces the base update entirely; base.Update is not called.
    /// </summary>
    protected override void Update()
    {
        Singleton<NetBattleMgr>.Instance.DoFrameUpdate();
    }

    protected override IEnumerator DoLogicLoad(Stage.OnProgress onProgress)
    {
        // Removing a handler that is not subscribed does nothing, so this is harmless on a first
        // load.
        Singleton<NetBattleMgr>.Instance.setReadyEvent -= this.GetBossTransform;

        // Uses guideDataName when it is non-empty, otherwise the scene name.
        string NAVDATA = stageData.guideDataName == null || stageData.guideDataName.Length == 0 ? stageData.sceneName : stageData.guideDataName;
        
		// 行会战需要载入准备和战场的寻路数据
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.GuildWar5V5)
        {
            // The guild war loads its preparation nav data into the shared PathFinder.Instance.
            // Battle-field data goes into this stage's own pathFinder, which
            // GuildWar5V5ChgGuideData installs later.
            navDataPrepare = Singleton<LocalAssetMgr>.Instance.Load_DungeonNavDataJson("sociaty_5V5_prepare");
            if (navDataPrepare != null)
            {
                PathFinder.Instance.Load(navDataPrepare);
            }
            else
            {
                CatDebugger.LogWarning("寻路数据不存在！");
            }

            navData = Singleton<LocalAssetMgr>.Instance.Load_DungeonNavDataJson(NAVDATA);
            if (navData == null)
            {
                CatDebugger.LogWarning(string.Format("{0} 寻路数据不存在！", NAVDATA));
            }
            pathFinder.Load(navData);
        }

        // 载入对应的寻路数据
        else
        {
            navData = Singleton<LocalAssetMgr>.Instance.Load_DungeonNavDataJson(NAVDATA);
            if (navData != null)
            {
                PathFinder.Instance.Load(navData);
            }
            else
            {
                CatDebugger.LogWarning(string.Format("{0} 寻路数据不存在！", NAVDATA));
            }
        }
		
		// 加载地表材质信息
		_material_graph = UGUITool.AddMissingComponent<MaterialGraph>(this.transform);
		// Ground material data is looked up by the scene name plus "_material"; when it is missing
		// only a warning is logged.
		MaterialData groundMaterialData = Singleton<LocalAssetMgr>.Instance.Load_DungeonGroundMeterialData(stageData.sceneName + "_material");
		if(groundMaterialData != null)
		{
			_material_graph.LoadSTO(groundMaterialData);
			groundMaterialData = null;
		}
		else
		{
			CatDebugger.LogWarning("地表材质数据不存在！");
		}

		
        if (!string.IsNullOrEmpty(stageData.EnvironmentAreaName))
        {
            // The environment prefab is placed at the origin with identity rotation and unit
            // scale.
            GameObject environmentArea = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_EnvironmentArea(stageData.EnvironmentAreaName));
            if (environmentArea != null)
            {
                environmentArea.name = stageData.EnvironmentAreaName;
                environmentArea.transform.localPosition = Vector3.zero;
                environmentArea.transform.localScale = Vector3.one;
                environmentArea.transform.localEulerAngles = Vector3.zero;
            }
            else
            {
                CatDebugger.LogWarning("环境盒子预制体不存在！");
            }
        }
        // Environment and bullet managers are initialised before the base load runs.
        Singleton<EnvironmentMgr>.Instance.Init();
        Singleton<BulletObjectManager>.Instance.Initialize();

        yield return CoDelegator.Coroutine(base.DoLogicLoad(onProgress));
        Vector3 CameraOffset = Vector3.zero;
        // The camera goes to the configured scene centre, or to the origin when no setting exists.
        // It is positioned before the battle preload starts.
        RefNetBattleSeting reSetting = Singleton<NetBattleMgr>.Instance.GetRefNetBattleSeting();
        if (reSetting != null)
        {
            CameraOffset = new Vector3(reSetting.tpsSceneCenterPosX, reSetting.tpsSceneCenterPosY, reSetting.tpsSceneCenterPosZ);
        }
        OrbitFollowCameraCtrl.Instance.transform.position = CameraOffset;
        OrbitFollowCameraCtrl.Instance.backupTargetPos = CameraOffset;
        yield return CoDelegator.Coroutine(Singleton<NetBattleMgr>.Instance.PreLoad(onProgress));
        Singleton<MobaSkillManager>.Instance.Init();
    }

    public void ProcessVictoryShow(System.Action _callBack)
    {
        StartCoroutine(CO_VictoryShow(_callBack));
    }

    /// <summary>
    /// The UI camera stays shut for the whole show and is reopened just before the callback.
    /// </summary>
    IEnumerator CO_VictoryShow(System.Action _callBack)
    {
        CameraManager.ShutUICamera();
        Transform targetTrans = null;
        if (invadeBossTransform != null)
        {
            // The previous trace target is saved so it can be restored after the boss focus.
            targetTrans = OrbitFollowCameraCtrl.Instance.traceTarget;

            OrbitFollowCameraCtrl.Instance.traceTarget = invadeBossTransform;

            SingletonMonoBehaviour<PostEffect>.Instance.DO_TimeSlow(RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration"), RefGeneral.GetFloatValue("MonsterDeadTimeSlowAmount"));
            SingletonMonoBehaviour<PostEffect>.Instance.DO_RadialBlur(RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration"), RefGeneral.GetFloatValue("LastHitCamEffectAmount"));

            float timer = 0.0f;
            float oldDestDistance = OrbitFollowCameraCtrl.Instance.destDistance;
            // Zooms in by LastHitBossZoom, but never past LastHitBossZoomLimit or outward. For
            // example, old 10, zoom 4 and limit 7 gives 7.
            float newDestDistance = Mathf.Clamp(oldDestDistance - RefGeneral.GetFloatValue("LastHitBossZoom"),
                                          RefGeneral.GetFloatValue("LastHitBossZoomLimit"), oldDestDistance);
            FMODBankManager.GetInstances().PlayBank("event:/ui/vfx/E_lasthit", false, -1.0f);
            // The loop lasts the slow-motion duration. The distance lerps during the first
            // LastHitBossZoomTime seconds and then holds.
            while (timer <= RefGeneral.GetFloatValue("MonsterDeadTimeSlowDuration"))
            {
                timer += Time.deltaTime;
                if (timer <= RefGeneral.GetFloatValue("LastHitBossZoomTime"))
                {
                    OrbitFollowCameraCtrl.Instance.destDistance = Mathf.Lerp(oldDestDistance, newDestDistance,
                        timer / RefGeneral.GetFloatValue("LastHitBossZoomTime"));
                }
                yield return null;
            }
            OrbitFollowCameraCtrl.Instance.traceTarget = targetTrans;
        }
        yield return new WaitForSeconds(RefGeneral.GetFloatValue("CompletedtoVictory"));
        MsgSender.SendMsg(SendType.Victory);
        yield return new WaitForSeconds(RefGeneral.GetFloatValue("VictorytoOpenUI"));
        CameraManager.OpenUICamera();
        if (_callBack != null) _callBack();
    }

    /// <summary>
    /// Keeps the first enemy whose ref id matches the boss id. If none matches, the previous value
    /// stays.
    /// </summary>
    private void GetBossTransform()
    {
        int bossId = 0;
        Singleton<NetBattleMgr>.Instance.GetBossId(out bossId);
        List<Actor> actorList = Singleton<NetBattleMgr>.Instance.EnemyActors();
        for (int i = 0; i < actorList.Count; i++)
        {
            if (actorList[i].ActorData.Refdata.Id == bossId)
            {
                invadeBossTransform = actorList[i].transform;
                break;
            }
        }
    }

    protected override void OnDestroy()
    {
        // MeleeBattle keeps NetBattleMgr's state on destroy; every other type clears it.
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.MeleeBattle)
        {
            Singleton<NetBattleMgr>.Instance.Clear();
        }
        Singleton<NetBattleMgr>.Instance.setReadyEvent -= this.GetBossTransform;
        base.OnDestroy();
    }

    #endregion Override

    //行会战5V5切换导航数据
    public PF.PathFinder GuildWar5V5ChgGuideData()
    {
        if (navData != null)
        {
            // Replaces the shared pathfinder with the battle-field one loaded in DoLogicLoad. The
            // stage's own instance is returned either way.
            PathFinder.Instance = this.pathFinder;
        }
        else
        {
            CatDebugger.LogWarning("寻路数据不存在！");
        }
        return pathFinder;
    }
}
